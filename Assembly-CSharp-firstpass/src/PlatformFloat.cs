/*
 * Holds one float per platform, as set in the inspector, and Value picks the most specific one
 * that is set for the running platform, falling back to m_default. Unset fields hold positive
 * infinity, so infinity itself can't be used as a real per-platform value.
 */
using UnityEngine;

[System.Serializable]
public class PlatformFloat 
{
	private const float INTERNAL_DEFAULT = float.PositiveInfinity;	// I liked this better than using a "has" variable in the case of float and
																	// int since we don't want to limit values
	[SerializeField] public float m_default = INTERNAL_DEFAULT;
	[SerializeField] public float m_ios     = INTERNAL_DEFAULT;
	[SerializeField] public float m_iphone  = INTERNAL_DEFAULT;
	[SerializeField] public float m_ipad    = INTERNAL_DEFAULT;
	[SerializeField] public float m_android = INTERNAL_DEFAULT;
	[SerializeField] public float m_google  = INTERNAL_DEFAULT;
	[SerializeField] public float m_amazon  = INTERNAL_DEFAULT;
	
	public float Value
	{

		get 
		{ 

			// Example: on an iPad with m_ipad unset and m_ios = 2, the result is 2. With both
			// unset it is m_default, which is still infinity if it was never set.
			float val = m_default;
			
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
                // Android tries the store-specific value first (Amazon or Google), then m_android.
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
