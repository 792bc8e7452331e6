using System.Collections.Generic;

public class TransactionInfoAmazon : TransactionInfo
{
}

/// <summary>
/// Initializes IAP interactions for the Amazon Store; main entry point for IAP code
/// </summary>
public class IAPPlatformAmazon : IAPPlatformImpl<TransactionInfoAmazon>
{
	private const string USER_ID = "user_id";
	private const string PURCHASE_TOKEN = "purchase_token";

	private bool m_sdk_inited = false;
	private bool m_data_request_received = false;

	private string m_user_id = string.Empty;

	override public void init()
	{
		AmazonIAPManager.onSdkAvailableEvent += purchase_enabled_event;
		AmazonIAPManager.purchaseSuccessfulEvent += purchase_successful_event;
		AmazonIAPManager.purchaseFailedEvent += purchase_failed_event;
		AmazonIAPManager.itemDataRequestFinishedEvent += data_request_finished;
		AmazonIAPManager.itemDataRequestFailedEvent += data_request_failed;
		AmazonIAPManager.purchaseUpdatesRequestSuccessfulEvent += purchase_updates_request_successful_event;
		AmazonIAPManager.onGetUserIdResponseEvent += user_id_request_completed_event;
		
		//get item data from amazon
		string[] all_ids = IAPManager.Instance.get_all_offer_ids();
		AmazonIAP.initiateItemDataRequest( all_ids );
		AmazonIAP.initiateGetUserIdRequest();
	}

	override protected void make_purchase_internal(TransactionInfoAmazon info)
	{
		AmazonIAP.initiatePurchaseRequest(info.Offer.OfferID);
	}

	#region callbacks
	/// <summary>
	/// Callback for when the device can make IAP purchases
	/// </summary>
	/// <param name="sandbox_mode">parameter that returns whether or not we are purchases in sandbox mode</param>
	/// <remarks>
	/// Due to the programming architecture of the Unity Amazon IAP SDK, this function can trigger multiple times.
	/// To compensate for this, we use the m_sdk_inited flag and encompass all functionality here behind it.
	/// </remarks>
	private void purchase_enabled_event(bool sandbox_mode)
	{
		m_sdk_inited = true;
		try_init_platform();
	}

	private void purchase_successful_event( AmazonReceipt obj )
	{
		add_receipt_metrics_to_active_transaction(obj);

		string temp = "{\"user_id\":\"" + m_user_id + "\", \"purchase_token\":\"" + obj.token + "\"}";
		temp = CryptoUtilities.gc_rc4_encrypt(obj.sku, temp);
		
		validate_receipt( temp, obj.sku, IAPReceiptValidator.Platforms.Amazon );
	}

	private void purchase_failed_event( string reason )
	{
		invoke_purchase_failed_event(m_active_transaction, reason);
	}

	/// <summary>
	/// Reports the IAP initialization info back to the game
	/// </summary>
	private void data_request_finished(List<string> skus,List<AmazonItem> amazon_items )
	{
		foreach (AmazonItem temp_item in amazon_items)
		{
			IAPOffer temp_offer = IAPManager.Instance.get_offer_by_offer_id(temp_item.sku);
			if (temp_offer != null)
			{
				temp_offer.Price = temp_item.price;
			}
		}

		m_data_request_received = true;
		try_init_platform();
	}

	private void data_request_failed()
	{
		invoke_initialized_event(false);
	}


	private void purchase_updates_request_successful_event( List<string> revoked_skus,List<AmazonReceipt> receipts )
	{
		foreach (AmazonReceipt temp_receipt in receipts)
		{
			IAPOffer temp_offer = IAPManager.Instance.get_offer_by_offer_id(temp_receipt.sku);
			if (temp_offer != null)
			{
				temp_offer.unlock_entitlements();
			}
		}
	}

	private void try_init_platform()
	{
		if (m_sdk_inited && m_data_request_received && !string.IsNullOrEmpty(m_user_id))
		{
			invoke_initialized_event(true);
		}
	}

	private void user_id_request_completed_event(string user_id)
	{
		// there's a bug in the Amazon IAP SDK where it doesn't clear this event when we are done using it
		AmazonIAPManager.onGetUserIdResponseEvent -= user_id_request_completed_event;

		m_user_id = user_id;
		try_init_platform();
	}
	
	#endregion

	private void add_receipt_metrics_to_active_transaction( AmazonReceipt receipt)
	{
		if (m_active_transaction == null)
			return;

		Dictionary<string, string> receipt_metrics = new Dictionary<string, string> {
			{"sku", receipt.sku},
			{"type", receipt.type},
			{"token", receipt.token}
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

}
