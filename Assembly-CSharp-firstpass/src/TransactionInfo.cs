using System.Collections.Generic;

/// <summary>
/// Holds the data of a single IAP transaction; each store platform derives its own transaction type from this class.
/// </summary>
public abstract class TransactionInfo : ITransactionInfo
{
	public TransactionResult Status { get; set; }

	public IAPOffer Offer { get; set; }

	public string Error { get; set; }

	public Dictionary<string, string> AdditionalMetrics { get; set; }
}
