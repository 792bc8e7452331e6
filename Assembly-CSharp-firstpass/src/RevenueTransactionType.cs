using UnityEngine;

/*
 * Revenue tracking. To be passed to a revenue analytics platform.
 */
public enum RevenueTransactionType
{
	Direct,
	Indirect,
	Advertisement,
	Credits,
	Other,
}
