using System;
using UnityEngine;

/// <summary>
/// Helper class to get the name of an Offer given its IAPOfferAction instance
/// </summary>
[AttributeUsage (AttributeTargets.Class)]
public class IAPOfferActionNameAttribute : System.Attribute
{
	private string m_offer_name = string.Empty;
	public IAPOfferActionNameAttribute(string name)
	{
		m_offer_name = name;
	}
	
	public string OfferName { get { return (m_offer_name); } }
}
