/*
 * Holds a prize's display offset, rotation, scale and spawn rotation; scale starts at Vector3.one.
 */
using UnityEngine;

public class Prize : MonoBehaviour {

	public Vector3 m_display_offset;
	public Vector3 m_display_rotation;
	public Vector3 m_display_scale;
	public Vector3 m_spawn_rotation;

	public Prize(){
		m_display_scale = Vector3.one;
	}

}
