/*
 * Transaction states; Ongoing is zero and so the enum's default value.
 */
using UnityEngine;

public enum TransactionResult
{
	Ongoing,
	Successful,
	Failed
}
