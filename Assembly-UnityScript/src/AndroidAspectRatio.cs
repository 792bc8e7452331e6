/*
 * The aspect ratio that an AndroidResize twin is set for; the values are those of Assembly-CSharp's
 * AndroidResize.AspectRatio, so get_aspect_ratio returns the same integers.
 */
public enum AndroidAspectRatio {
	NexusOne_480x800,
	Droid_480x854,
	TegraTablet_600x1024,
	HTCLegend_320x480,
	Xoom_800x1280
}
