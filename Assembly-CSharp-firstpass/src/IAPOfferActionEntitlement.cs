using System;
using UnityEngine;

/// <summary>
/// IAP Offer Action for entitlements; entitlements should inherit from this abstract class. Provides the pure entitlement values (all offers inheriting from here
/// are entitlements, and as such are single purchase)
/// </summary>
public abstract class IAPOfferActionEntitlement : IAPOfferAction
{
	/// <summary>
	/// The derived class should implement this method such that it knows whether it should allow purchases or not
	/// </summary>
	/// <returns><c>true</c>, if the entitlement is unlocked, <c>false</c> otherwise.</returns>
	protected abstract bool is_entitlement_unlocked();

	public sealed override bool can_purchase( )
	{
		return !is_entitlement_unlocked();
	}

	public sealed override int get_num_consumables()
	{
		return 0;
	}

}
