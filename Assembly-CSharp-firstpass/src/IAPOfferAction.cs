using System;
using UnityEngine;

/// <summary>
/// IAP Offers can provide additional functionality upon offer completion with an 'IAPOfferAction'; this class should be extended and used with 
/// IAPOffer to provide your custom functionality
/// </summary>
/// <remarks>
/// To create more custom actions, take the following steps:
/// 1. override this class with additional functionality
/// 2. add the attribute (IAPOfferActionName) to your override
/// 3. have the attribute point to the custom action's name in the IAPOffer CSV Data file
/// </remarks>
public abstract class IAPOfferAction : ScriptableObject
{
	/// <summary>
	/// This method fires when an IAPOffer is initialized.
	/// </summary>
	/// <param name="val">Val.</param>
	public abstract bool initialize(string val);
	
	/// <summary>
	/// This method fires when an IAPOffer is unlocked from purchase
	/// </summary>
	public abstract void unlock_from_purchase();
	
	/// <summary>
	/// This method is called from the IAP shop menus to determine how many goodies this purchase is worth
	/// </summary>
	/// <returns>The num consumables.</returns>
	public abstract int get_num_consumables();
	
	/// <summary>
	/// This method is called from the IAP shop menus to determine if anything is already unlocked
	/// this is useful for when the user purchases an ability; it should say 'Permanently Unlocked' rather than
	/// the number of consumables that they have left
	/// </summary>
	public abstract string get_entitlement_description();
	
	/// <summary>
	/// This method fires when an IAPOffer is unlocked from update; a change in the user's cache.
	/// </summary>
	/// <returns><c>true</c>, if unlock_from_update was acted upon, <c>false</c> otherwise.</returns>
	/// <remarks>
	/// For example: If the user has previously purchased an IAPOffer that unlocks the SlotsUpgrade1, but then
	/// looses app data and needs to reinstall the app, this method provides the opportunity to recognize
	/// that their purchases are valid and re-unlock any purchases they have already bought.
	/// </remarks>
	public abstract bool unlock_from_update();
	
	/// <summary>
	/// Not strictly a part of the Action abstraction, but is a helper method to determine on instantiation whether or not a user can purchase it.
	/// If the user has already purchased this IAPOfferActions-based Offer, they will not be able to purchase it again (if can_purchase returns false)
	/// </summary>
	/// <returns><c>true</c>, if the offer can be purchased, <c>false</c> otherwise.</returns>
	public virtual bool can_purchase()
	{
		return true;
	}
	
	/// <summary>
	/// Gets the attribute name of the IAPOfferActionName-marked class.
	/// </summary>
	/// <returns>The offer name.</returns>
	public string get_attribute_name()
	{
		Type custom_type = this.GetType();

		object[] attributes = custom_type.GetCustomAttributes(typeof (IAPOfferActionNameAttribute), false);
		if (attributes.Length != 1)
		{
			return string.Empty;
		}

		IAPOfferActionNameAttribute temp_attribute = attributes[0] as IAPOfferActionNameAttribute;
		return (temp_attribute.OfferName);
	}

}
