using System;
using System.Linq;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Abstract class for any monetization sale implementation; inherit from this to make custom sales with code customizations (primarily via prefabs). Each one of these
/// only contains an enable/disable option; what is enabled/disabled is left up to the user. 
/// </summary>
public abstract class IAPSale : MonoBehaviour, IIAPSale
{
	#region abstract methods

	/// <summary>
	/// Whether or not a given sale should activate; this should usually include checks on the resources of the player to see if it is
	/// applicable; i.e. limit it to first-time buyers.
	/// </summary>
	/// <returns><c>true</c>, if the sale should activate, <c>false</c> otherwise.</returns>
	public abstract bool should_activate();

	/// <summary>
	/// Activates the sale GameObject after IAPOffers have been enabled for it, do any other misc functionality in here that you want, such as adding additional sale objects to the foreground, :whatever: etc
	/// </summary>
	protected abstract void activate_internal();
	
	/// <summary>
	/// Deactivates the sale gameobject after the IAPOffers have been disabled for it.
	/// </summary>
	protected abstract void deactivate_internal();

	#endregion
	#region privates

	[SerializeField] private string m_sale_name = null;
	[SerializeField] private List<string> m_sales_to_disable = new List<string>();
	[SerializeField] private List<string> m_sales_to_enable = new List<string>();
	#endregion
	#region property
	
	public string SaleName { get { return(m_sale_name); } }
	#endregion
	#region public methods

	/// <summary>
	/// Tells any IAPOffers that this sale enables to enable themselves and tells any IAPOffers that this sale disables to disable themselves.
	/// Also calls 'activate_internal' on itself, which you should handle in the overridden method.
	/// Generally, whichever IAPOffers to activate with a given sale activate_sale_call should be completed before the sale is activated.
	/// </summary>
	public void activate()
	{
		List<IAPOffer> enabled_offers = null;
		List<IAPOffer> disabled_offers = null;
		if ( !names_to_offers(out disabled_offers, out enabled_offers) )
		{
			return;
		}
		
		foreach (IAPOffer temp_offer in disabled_offers)
		{
			temp_offer.OfferEnabled = false;
		}
		
		foreach (IAPOffer temp_offer in enabled_offers)
		{
			temp_offer.OfferEnabled = true;
		}

		//... and then activate the sale internally!
		activate_internal();
	}

	/// <summary>
	/// Tells any IAPOffers that this sale enables to disable themselves and tells any IAPOffers that this sale disables to enable themselves.
	/// Also calls 'deactivate_internal' on itself, which you should handle in the overridden method.
	/// Generally, whichever IAPOffers to activate with a given sale activate_sale_call should be completed before the sale is activated.
	/// </summary>
	public void deactivate()
	{
		List<IAPOffer> enabled_offers = null;
		List<IAPOffer> disabled_offers = null;
		if ( !names_to_offers(out disabled_offers, out enabled_offers) )
		{
			return;
		}
		
		foreach (IAPOffer temp_offer in disabled_offers)
		{
			temp_offer.OfferEnabled = true;
		}
		
		foreach (IAPOffer temp_offer in enabled_offers)
		{
			temp_offer.OfferEnabled = false;
		}
		  
		deactivate_internal();
	}

	#endregion
	#region private methods

	/// <summary>
	/// Stores off the serialized values from names to IAPOffers by way of the IAPManager
	/// </summary>
	/// <returns><c>true</c>, if the names to offers produces valid values, <c>false</c> otherwise.</returns>
	/// <param name="offers_to_disable">Offers to disable; on successful execution with all valid IAPOffers, passes back the IAP Offers that relate to sales being disabled.</param>
	/// <param name="offers_to_enable">Offers to enable; on successful execution with all valid IAPOffers, passes back the IAP Offers that relate to sales being enabled.</param>
	/// <remarks>
	/// For example, the m_sales_to_disable might include "NoAdsBundle" and a similar value of "AdsBundle" could exist in m_sales_to_enable.
	/// 
	/// If either list fails to produce valid IAPOffers via the IAPManager (ie there is no 'ItemSet IAPOffer'), the method fails.
	/// Also, if there is an overlay between the disable and enable lists (a naming error) so that X offer will be both disabled and enabled, the method fails.
	/// 
	/// If it fails, it returns false.</remarks>
	private bool names_to_offers(out List<IAPOffer> offers_to_disable, out List<IAPOffer> offers_to_enable)
	{
		offers_to_enable = null;
		offers_to_disable = null;

		List<IAPOffer> off_list = m_sales_to_disable.Select( (x) => IAPManager.Instance.get_offer_by_name(x) ).ToList();
		if (off_list.Contains(null))
		{
			return false;
		}

		List<IAPOffer> on_list = m_sales_to_enable.Select( (x) => IAPManager.Instance.get_offer_by_name(x) ).ToList();
		if (on_list.Contains(null))
		{
			return false;
		}

		IEnumerable<IAPOffer> intersection = off_list.Intersect(on_list);
		if (intersection.Count() > 0)
		{
			return false;
		}

		offers_to_disable = off_list;
		offers_to_enable = on_list;

		return true;
	}
	#endregion
}
