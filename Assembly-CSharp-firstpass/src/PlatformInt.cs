/*
 * Works the same way as PlatformFloat but for ints: Value tries iPhone or iPad before iOS, and
 * Amazon or Google before Android, then falls back to m_default. Unset fields hold Int32.MaxValue,
 * which therefore can't be used as a real per-platform value.
 */
using System;
using UnityEngine;

[System.Serializable]
public class PlatformInt 
{
	private const int INTERNAL_DEFAULT = Int32.MaxValue;	// I liked this better than using a "has" variable in the case of float and
															// int since we don't want to limit values
	[SerializeField] public int m_default = INTERNAL_DEFAULT;
	[SerializeField] public int m_ios     = INTERNAL_DEFAULT;
	[SerializeField] public int m_iphone  = INTERNAL_DEFAULT;
	[SerializeField] public int m_ipad    = INTERNAL_DEFAULT;
	[SerializeField] public int m_android = INTERNAL_DEFAULT;
	[SerializeField] public int m_google  = INTERNAL_DEFAULT;
	[SerializeField] public int m_amazon  = INTERNAL_DEFAULT;
	
	public int Value
	{
		get 
		{
			// Example: on an Amazon device with m_amazon unset and m_android = 5, the result is 5.
			// On a platform outside the three, it is always m_default.
			int val = m_default;
			
			if(Platforms.platform == Platform.iPhone)
			{
				if (m_iphone != INTERNAL_DEFAULT)
				{
					val = m_iphone;
				}
				else if (m_ios != INTERNAL_DEFAULT)
				{
					val = m_ios;
				}
			}
			else if(Platforms.platform == Platform.iPad)
			{
				if (m_ipad != INTERNAL_DEFAULT)
				{
					val = m_ipad;
				}
				else if (m_ios != INTERNAL_DEFAULT)
				{
					val = m_ios;
				}
			}
			else if(Platforms.platform == Platform.Android)
			{
                if (Platforms.IsAmazon && m_amazon != INTERNAL_DEFAULT)
				{
					val = m_amazon;
				}
                else if (!Platforms.IsAmazon && m_google != INTERNAL_DEFAULT)
				{
					val = m_google;
				}
				else if (m_android != INTERNAL_DEFAULT)
				{
					val = m_android;
				}
			}
			
			return val;
		}
	}
}
