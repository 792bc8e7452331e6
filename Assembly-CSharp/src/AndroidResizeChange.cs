/*
 * Holds one inspector-set change: the transform property to set, the vector to set it to, and a
 * start delay.
 */
using UnityEngine;

public class AndroidResizeChange : MonoBehaviour {
	[SerializeField]
	private ChangeType m_change_type;
	[SerializeField]
	private Vector3 m_change_values;
	/// <summary>
	/// At zero or less, the change is applied at once.
	/// </summary>
	[SerializeField]
	private float m_start_later_seconds;
	public enum ChangeType {
		LocalPosition,
		LocalScale,
		CameraTransitionPoints
	}
	
	public ChangeType get_change_type() {
		return m_change_type;
	}
	
	public Vector3 get_change_values() {
		return m_change_values;
	}
	
	public float get_start_later() {
		return m_start_later_seconds;
	}
}
