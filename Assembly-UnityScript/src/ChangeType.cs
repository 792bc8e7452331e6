/*
 * The kind of change an AndroidResizeChange twin holds; the values are those of 001's
 * AndroidResizeChange.ChangeType.
 */
public enum ChangeType {
	LocalPosition,
	LocalScale,
	CameraTransitionPoints
}
