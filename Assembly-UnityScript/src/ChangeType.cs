/*
 * The kind of change an AndroidResizeChange twin holds; the values are those of Assembly-CSharp's
 * AndroidResizeChange.ChangeType.
 */
public enum ChangeType {
	LocalPosition,
	LocalScale,
	CameraTransitionPoints
}
