using System;
using UnityEngine;

/// <summary>
/// IAP Offer Action for types; types should inherit from this abstract class. Provides the pure consumable values (all offers inheriting from here
/// are consumable, and as such can never be updated, but do report the number of consumables).
/// </summary>
public abstract class IAPOfferActionConsumable : IAPOfferAction
{
	public sealed override bool unlock_from_update()
	{
		return false;
	}
	
	public sealed override string get_entitlement_description()
	{
		return string.Empty;
	}
}
