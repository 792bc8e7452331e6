using System;
using System.Collections.Generic;

/// <summary>
/// Describes an object that is responsible for handling IAP API interactions for a platform; i.e., Google Play or Amazon Store.
/// </summary>
public interface IIAPPlatform
{
	/// <summary>
	/// Raised when the platform is ready for use.
	/// </summary>
	event System.Action on_initialized_event;

	/// <summary>
	/// Raised when a purchase's receipt has been validated.
	/// </summary>
	event System.Action<IAPReceiptValidator> on_purchase_complete_event;

	/// <summary>
	/// Raised with the reason when a purchase does not succeed.
	/// </summary>
	event System.Action<string> on_purchase_failed_event;

	/// <summary>
	/// Raised with the offer id when a purchase has been handed to the store.
	/// </summary>
	event System.Action<string> on_purchase_initiated_event;

	/// <summary>
	/// Initializes the IIAPPlatform object.
	/// </summary>
	void init();

	/// <summary>
	/// Gets a value indicating whether this <see cref="IIAPPlatform"/> is ready for purchases.
	/// </summary>
	/// <value><c>true</c> if ready for purchases; otherwise, <c>false</c>.</value>
	bool ReadyForPurchases { get; }

	/// <summary>
	/// Gets a value indicating whether this <see cref="IIAPPlatform"/> is initiated.
	/// </summary>
	/// <value><c>true</c> if initiated; otherwise, <c>false</c>.</value>
	bool Initialized { get; }

	/// <summary>
	/// Gets an object containing all of the latest transaction information. Once a transaction is complete, the object is nullified.
	/// </summary>
	ITransactionInfo OngoingTransaction { get; }

	/// <summary>
	/// Makes a purchase via the SDK
	/// </summary>
	/// <returns>ITransactionInfo object; only one transaction can occur at a time.</returns>
	/// <param name="offer">an IAPOffer to purchase.</param>
	/// <param name="extra_metrics">Extra metrics to add on to the end of the purchase's metrics (ie if you wish to pass in a String value along with the purchase
	/// button that launches it)</param>
	/// <remarks>
	/// New transaction information can only be created once the current one completes. Multiple successful transactions can be created in a row, but only one at a time.
	/// This is because the store platforms only have one transaction per platform instance (ie all Amazon purchases are handled through a single Amazon demigod).
	/// </remarks>
	ITransactionInfo make_purchase(IAPOffer offer, Dictionary<string, string> extra_metrics);

	/// <summary>
	/// Restores any cached transactions.
	/// </summary>
	void restore_transactions();

}
