using System;
using System.Collections.Generic;
using UnityEngine;

/**
 * Platform code.
 */
public interface IIAPPlatform
{
	event System.Action on_initialized_event;
	event System.Action<IAPReceiptValidator> on_purchase_complete_event;
	event System.Action<string> on_purchase_failed_event;
	event System.Action<string> on_purchase_initiated_event;
	
	// A property to see if the platform is warmed up and ready to go, or if it has to init first.
    bool ReadyForPurchases { get; }
    bool Initialized { get; }
	
	// Expose the ongoing transaction. May be null if no purchase has been made yet.
	ITransactionInfo OngoingTransaction { get; }
	
	void init();
    void restore_transactions();
	
    ITransactionInfo make_purchase(IAPOffer offer, Dictionary<string, string> extra_metrics);
}
