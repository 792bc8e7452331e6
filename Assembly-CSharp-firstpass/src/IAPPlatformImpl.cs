using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// The workhorse IAP party! Implements shared functionality amongst all IAP platforms. Is basis for IAPPlatformAmazon and IAPPlatformGoogle.
/// </summary>
public abstract class IAPPlatformImpl<T> : IIAPPlatform	where T : TransactionInfo, new()
{
	protected T m_active_transaction = null;

	#region init
	abstract public void init();

	/// <summary>
	/// Performs the store-sdk specific work of a purchase for the given transaction.
	/// </summary>
	/// <param name="info">The transaction that was just made active.</param>
	abstract protected void make_purchase_internal(T info);

	public bool ReadyForPurchases { get; protected set; }
	public bool Initialized { get; protected set; }

	#endregion

	#region callbacks

	/// <summary>
	/// Event called when the ReadyForPurchases and Initialzied variables have changed; i.e., when the IAP platform is ready for use.
	/// </summary>
	public event Action on_initialized_event  = null;

	/// <summary>
	/// Called when the IAPPlatformImpl receives a purchase token from the store and performs successful validation of it.
	/// Does not signify that the user's account has been updated; only that the token is valid!
	/// </summary>
	public event Action<IAPReceiptValidator> on_purchase_complete_event = null;

	/// <summary>
	/// Called when make_purchase does not succeed for any reason. In the event that IAPPlatformImpl is already processing
	/// and active transaction (i.e., only one purchase can happen at a a time) the OngoingTransaction reports failure.
	/// Likewise, if the purchase starts but is halted by the store, the failure message is conveyed via this callback.
	/// </summary>
	public event Action<string> on_purchase_failed_event = null;

	/// <summary>
	/// Called when IAPPlatformImpl successfully enqueues a purchase; i.e., when an attempt to make a purchase is made to the store provider.
	/// </summary>
	public event Action<string> on_purchase_initiated_event = null;

	#endregion

	#region public methods

	/// <summary>
	/// Gets the information pertaining to an ongoing (or very recently completed) IAP transaction; useful for inspecting the success,
	/// token values, etc. of the most recent transaction. If there has been no purchase for the IAPPlatformImpl, the transaction is null.
	/// </summary>
	public ITransactionInfo OngoingTransaction { get { return m_active_transaction; } }

	/// <summary>
	/// Enqueues the specified offer for purchase wiht the store.
	/// </summary>
	/// <param name="offer">Offer.</param>
	/// <param name="extra_metrics">a dictionary of additional metrics that will be merged into the purchase_complete event.
	/// Note that any additional metrics cannot have the same key names as the default set! For overwriting, see on_purchase_complete.
	/// </param>
	/// <remarks>
	/// If the IAPPlatformImpl is not ready for use because it is still Initializing, the transaction fails (which calls the
	/// on_purchase_failed_event).
	/// 
	/// If the IAPPlatformImpl already has an active transaction, the transaction fails with an appropriate error code.
	/// </remarks>
	public ITransactionInfo make_purchase(IAPOffer offer, Dictionary<string, string> extra_metrics)
	{
		T new_transaction = new T();
		new_transaction.Status = TransactionResult.Ongoing;
		new_transaction.Offer = offer;
		new_transaction.AdditionalMetrics = extra_metrics;

		if (m_active_transaction != null)
		{
			invoke_purchase_failed_event(new_transaction, "A transaction was already active; only one transaction can be queued at a time");
		}
		else  if (!ReadyForPurchases)
		{
			invoke_purchase_failed_event(new_transaction, "A transaction was queued when purchases were unavailable");
		}
		else if (!Initialized)
		{
			invoke_purchase_failed_event(new_transaction, "A transaction was queued when the IAPPlatformImpl was not initialized");
		}
		else
		{
			m_active_transaction = new_transaction;

			invoke_purchase_initiated_event(offer.OfferID);

			//this method uses an overridable method to do the heavy lifting of the store-sdk interactions
			make_purchase_internal(new_transaction);
		}

		return new_transaction;
	}

	/// <summary>
	/// This is currently unused; however, it is included for further platforms that might allow purchase restoration
	/// </summary>
	public virtual void restore_transactions()
	{
	}

	#endregion

	#region invocation

	/// <summary>
	/// Stores whether or not the store is available for purchases; i.e., if it "Initialized".
	/// </summary>
	/// <param name="can_make_purchases">A bool to mark whether or not the IAPPlatformImpl should For example, if the user is in
	/// an area where IAP purchases aren't allowed from the store, this bool would say it would be false; otherwise it should be true.</param>
	protected virtual void invoke_initialized_event(bool can_make_purchases)
	{
		ReadyForPurchases = can_make_purchases;
		Initialized = true;

		if (on_initialized_event != null)
		{
			on_initialized_event();
		}
	}

	/// <summary>
	/// Invokes the on_purchase_complete event; performs a packetizing of event data and invokes the Metrics system.
	/// </summary>
	/// <param name="validator">Validator.</param>
	protected virtual void invoke_purchase_complete_event(IAPReceiptValidator validator)
	{
		if (on_purchase_complete_event != null)
		{
			on_purchase_complete_event(validator);
		}
		
		if (m_active_transaction != null)
		{
			Dictionary<string, string> metrics_data = new Dictionary<string, string> {
				{"price", m_active_transaction.Offer.Price},
				{"valid", validator.Valid.ToString()},
				{"returnCode", validator.ServerCode.ToString()},
			{"offer", m_active_transaction.Offer.Name},
			{"Machine", Application.loadedLevelName},
		};
		
		//Compile all the user metrics; keys that already exist in the default metrics above are kept as they are
		if (m_active_transaction.AdditionalMetrics != null)
		{
			foreach (KeyValuePair<string,string> temp_metric in m_active_transaction.AdditionalMetrics)
			{
				//skip any duplicates
				if (metrics_data.ContainsKey(temp_metric.Key))
				{
					continue;
				}
				
				metrics_data.Add(temp_metric.Key, temp_metric.Value);
			}
		}

			Metrics.track_event(new MetricEventData("PurchaseCompleted", "Monetization", "IAP", metrics_data));

			m_active_transaction.Status = TransactionResult.Successful;
			m_active_transaction = null;
		}
	}

	/// <summary>
	/// Invokes the purchase failed event and clears the m_active_transaction value if it matches the failed_info parameter value.
	/// </summary>
	/// <param name="failed_info">Failed info; if the m_active_transaction.</param>
	/// <param name="reason">the reason for failure.</param>
	protected virtual void invoke_purchase_failed_event( TransactionInfo failed_info, string reason)
	{
		if (on_purchase_failed_event != null)
		{
			on_purchase_failed_event(reason);
		}
		
		// A purchase refused at start never became the active one; it fails all the same
		if (failed_info != null)
		{
			failed_info.Status = TransactionResult.Failed;
			failed_info.Error = reason != string.Empty ? reason : "Unknown Error";
		}

		if (m_active_transaction != null && m_active_transaction == failed_info)
		{
			m_active_transaction = null;
		}
	}

	protected virtual void invoke_purchase_initiated_event(string sku)
	{
		if (on_purchase_initiated_event != null)
		{
			on_purchase_initiated_event(sku);
		}
	}

	/// <summary>
	/// Validates the receipt that the store platform returns upon purchase completion
	/// </summary>
	/// <param name="receipt">the token that the store platform returns.</param>
	/// <param name="sku">The ID of the offer that was purchased (SKU is another name for AppId in the store)</param>
	/// <param name="platform">Platform enum to mark which platform we're validating for.</param>
	/// <remarks>
	/// If the platform returns Valid, the purchase was successful and the on_purchase_complete_event is called. Otherwise, bad tokens, store errors, etc
	/// will cause the purchase to fail.</remarks>
	protected void validate_receipt(string receipt, string sku, IAPReceiptValidator.Platforms platform)
	{
		IAPReceiptValidator validator = new IAPReceiptValidator();

		validator.SKU = sku;
		validator.Receipt = receipt;
		validator.Platform = platform;
		validator.m_call_finished += validation_action_succeeded;
		validator.invoke_api_action();
	}

	#endregion

	#region callbacks

	protected void validation_action_succeeded(object obj)
	{
		IAPReceiptValidator validation_data = obj as IAPReceiptValidator;
		if (validation_data == null)
		{
			invoke_purchase_failed_event(m_active_transaction, "Validator not received from server");
			return;
		}

		if (IAPManager.Instance.EnforceReceiptValidation && !validation_data.Valid)
		{
			invoke_purchase_failed_event(m_active_transaction, "Receipt failed to verify");
			return;
		}

		invoke_purchase_complete_event(validation_data);
	}
	#endregion
}
