using System;
using UnityEngine;

/// <summary>
/// Helper class to get the name of an Sale given its IAPSale code. Mainly used for implementations of IAPSale that have a custom override;
/// by marking such an implementation with this attribute, you can tell the system which name it goes by.
/// </summary>
[AttributeUsage (AttributeTargets.Class)]
public class IAPSaleNameAttribute : System.Attribute
{
	private string m_sale_name = string.Empty;
	public IAPSaleNameAttribute(string name)
	{
		m_sale_name = name;
	}
	
	public string SaleName { get { return (m_sale_name); } }
}
