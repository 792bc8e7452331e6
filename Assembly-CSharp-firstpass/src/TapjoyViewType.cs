using UnityEngine;

/**
* class in charge of encapsulating the view Types.
*/
public enum TapjoyViewType
{
    OFFERWALL,
    FULL_SCREEN_AD,
    VIDEO_AD
}
