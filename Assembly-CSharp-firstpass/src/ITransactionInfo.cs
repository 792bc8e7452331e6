/*
 * Read-only view of a transaction: its status, offer, error text and extra metrics.
 */
using UnityEngine;
using System.Collections.Generic;

public interface ITransactionInfo
{
	TransactionResult Status {get; }
	IAPOffer Offer { get; }
	string Error { get; }
	Dictionary<string, string> AdditionalMetrics { get;}
}
