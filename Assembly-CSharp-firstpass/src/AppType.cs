/*
 * Lists the apps and documents the shared code can be set up for; NONE comes first, so it is the
 * enum's default value.
 */
using UnityEngine;

public enum AppType
{
    NONE,
    DogRacer,
    HorseFrenzy,
    CoinDozer,
    CoinDozerPro,
    CoinDozerHalloween,
    CoinDozerHalloweenPro,
    CoinDozerSeasons,
    CoinDozerSeasonsPro,
    CoinDozerWorldTour,
    CoinDozerWorldTourPro,
    CookieDozer,
    CookieDozerPro,
    CookieDozerThanksgiving,
    FrogToss,
    Paplinko,
    PrizeClaw,
    PrizeClawSeasons,
    Songz,
    Moviez,
    Slotz,
    TermsOfService,
    PrivacyPolicy,
    PrizeClawTwo
}
