/*
 * Inspector-set data pairing one screen aspect ratio with the resize items to apply when the
 * detected ratio equals it.
 */
using UnityEngine;

public class AndroidResize : MonoBehaviour {
	[SerializeField]
	private AspectRatio m_aspect_ratio;
	[SerializeField]
	private AndroidResizeItem[] m_resize_item_list;
	public enum AspectRatio {
		NexusOne_480x800,
		Droid_480x854,
		TegraTablet_600x1024,
		HTCLegend_320x480,
		Xoom_800x1280
	}
	
	public AndroidResizeItem[] get_resize_item_list() {
		return m_resize_item_list;
	}
	
	public AspectRatio get_aspect_ratio() {
		return m_aspect_ratio;
	}
}
