using System.Collections.Generic;
using UnityEngine;
using LeanplumSDK;

public class TransactionInfoGoogle : TransactionInfo
{
	public GoogleSkuInfo SKUInfo { get; set; }
}

/// <summary>
/// Initializes IAP interactions for the Google Play Store
/// </summary>
public class IAPPlatformGoogle : IAPPlatformImpl<TransactionInfoGoogle>
{
	private const string PURCHASE_TOKEN = "purchase_token";
	private const string BUNDLE_ID = "bundle_id";

	private List<GoogleSkuInfo> m_skus;

	override public void init()
	{
		GoogleIABManager.billingSupportedEvent += billing_supported_event;
		GoogleIABManager.billingNotSupportedEvent += billing_not_supported_event;
		GoogleIABManager.queryInventorySucceededEvent += query_inventory_succeeded_event;
		GoogleIABManager.queryInventoryFailedEvent += query_inventory_failed_event;
		GoogleIABManager.purchaseSucceededEvent += purchase_succeeded_event;
		GoogleIABManager.purchaseFailedEvent += purchase_failed_event;
		GoogleIABManager.consumePurchaseSucceededEvent += consume_succeeded_event;
		GoogleIABManager.consumePurchaseFailedEvent += consume_failed_event;
		
		GoogleIAB.init( AppIDs.get_string_id(ValidAppIDs.AndroidPublicKey) );
	}

	override protected void make_purchase_internal(TransactionInfoGoogle info)
	{
		//get the GoogleSkuInfo that corresponds to this purchase
		info.SKUInfo = m_skus.Find(item => item.productId == info.Offer.OfferID);

		GoogleIAB.purchaseProduct(info.Offer.OfferID);
	}

	#region callbacks

	/// <summary>
	/// Callback for when the device can access IAP; attempts to query Google for the active inventory of IAPOffers
	/// </summary>
	private void billing_supported_event()
	{
		string[] item_skus = IAPManager.Instance.get_all_offer_ids();
		GoogleIAB.queryInventory( item_skus);
	}

	/// <summary>
	/// Callback for when the device cannot access IAP due to region locks/app settings/etc
	/// </summary>
	/// <param name="reason">the reason the app cannot access IAP at this time.</param>
	private void billing_not_supported_event(string reason)
	{
		invoke_initialized_event(false);
	}


	/// <summary>
	/// Callback for when the persistent inventory query succeeds. Initializes all fo their offers
	/// </summary>
	/// <param name="purchases">List of GooglePurchase objects that the user has purchased in the past.</param>
	/// <param name="skus">List of GoogleSkuInfo objects from their server that correspond to the user's IAP inventory.</param>
	private void query_inventory_succeeded_event( List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		List<string> purchases_to_remove = new List<string>();

		bool update_occured = false;

		//purchases represent persistent purchases (ie entitlements) and user cache data updates; i.e., device purchased before, or user reinstalled game but hit query inventory after
		foreach (GooglePurchase temp_purchase in purchases)
		{
			IAPOffer temp_offer = IAPManager.Instance.get_offer_by_offer_id(temp_purchase.productId);
			if (temp_offer != null)
			{
				if ( temp_offer.has_entitlements() )
				{
					temp_offer.unlock_entitlements();
					update_occured = true;
				}
				else
				{
					purchases_to_remove.Add(temp_purchase.productId);
				}
			}
		}

		if (update_occured)
		{
			IAPManager.Instance.SendMessage("set_made_purchase_ever_true");
		}


		// keep track of this for future purchases
		m_skus = skus;
		
		foreach (GoogleSkuInfo temp_sku in skus)
		{
			IAPOffer temp_offer = IAPManager.Instance.get_offer_by_offer_id(temp_sku.productId);
			if (temp_offer != null)
			{
				temp_offer.Price = temp_sku.price;
			}
		}
		
		//consume any "stuck" consumables; this could happen if a consumable was purchased and the client crashed before sending it to the API
		if (purchases_to_remove.Count > 0)
		{
			GoogleIAB.consumeProducts(purchases_to_remove.ToArray());
		}

		//finally, invoke our IAP initialized event so that Unity knows we are ready for global purchases
		invoke_initialized_event(true);
	}

	/// <summary>
	/// Callback if the persistent inventory query failes; not much we can do other than inform Unity the plat form is not available
	/// </summary>
	/// <param name="reason">the reason the app cannot access IAP at this time.</param>
	private void query_inventory_failed_event(string reason)
	{
		invoke_initialized_event(false);
	}

	/// <summary>
	/// Callback if a non-persistent IAP inventory purchase succeeds.
	/// </summary>
	/// <param name="purchase">The GooglePurchase object that characterizes the completed purchase.</param>
	private void purchase_succeeded_event(GooglePurchase purchase)
	{
		IAPOffer temp_offer = IAPManager.Instance.get_offer_by_offer_id(purchase.productId);
		
		if ( temp_offer != null )
		{
			if (temp_offer.has_entitlements())
			{
				validate_purchase(purchase);
			}
			else
			{
				GoogleIAB.consumeProduct(purchase.productId);
			}
		}
		else
		{
			string error = "IAPPlatformGoogle received a purchase_succeeded_event for " + purchase.productId + " but it did not exist!";
			invoke_purchase_failed_event(m_active_transaction, error);
		}
	}

	/// <summary>
	/// Callback if a non-persistent IAP inventory purchase fails; simply pass the error reason up the Unity
	/// </summary>
	/// <param name="error">Error.</param>
	private void purchase_failed_event(string error)
	{
		invoke_purchase_failed_event(m_active_transaction, error);
	}


	private void consume_succeeded_event( GooglePurchase purchase )
	{
		if (m_active_transaction != null)
		{
			validate_purchase(purchase);
		}
	}

	private void consume_failed_event( string error )
	{
		if (m_active_transaction != null)
		{
			invoke_purchase_failed_event(m_active_transaction, error);
		}
	}

	private void validate_purchase(GooglePurchase purchase)
	{
		string json_data = "{\"bundle_id\":\"" + AppIDs.PackageBundleID + "\",\"purchase_token\":\"" + purchase.purchaseToken + "\"}";
		
		long price_micros = 0;
        try
		{
			price_micros = System.Convert.ToInt64(m_active_transaction.SKUInfo.priceAmountMicros);
		
		Leanplum.TrackGooglePlayPurchase(m_active_transaction.Offer.Name, price_micros, m_active_transaction.SKUInfo.priceCurrencyCode, json_data, purchase.signature, null);
		} catch (System.Exception) {}
		
		add_receipt_metrics_to_active_transaction(purchase);
		
		json_data = CryptoUtilities.gc_rc4_encrypt(purchase.productId, json_data);
		
		validate_receipt(json_data, purchase.productId, IAPReceiptValidator.Platforms.Google);
	}

	private void add_receipt_metrics_to_active_transaction(GooglePurchase purchase)
	{
		if (m_active_transaction == null)
			return;
		
		Dictionary<string, string> receipt_metrics = new Dictionary<string, string> {
			{"orderId", purchase.orderId},
			{"packageName", purchase.packageName},
			{"productId", purchase.productId},
			{"purchaseTime", purchase.purchaseTime.ToString()}
		};
		
		//This is what happens when we don't have C# dictionary extension merge functions :(
		if (m_active_transaction.AdditionalMetrics == null)
		{
			m_active_transaction.AdditionalMetrics = receipt_metrics;
		}
		else
		{
			foreach (KeyValuePair<string,string> temp_metric in receipt_metrics)
			{
				//overwrite any duplicates
				m_active_transaction.AdditionalMetrics[temp_metric.Key] = temp_metric.Value;
			}
		}
	}

	#endregion
}
