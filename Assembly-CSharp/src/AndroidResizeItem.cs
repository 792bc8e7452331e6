/*
 * Pairs a target game object with the changes for its transform; the manager skips the item when
 * either is null.
 */
using UnityEngine;

public class AndroidResizeItem : MonoBehaviour {
	[SerializeField]
	private GameObject m_game_object;
	[SerializeField]
	private AndroidResizeChange[] m_change_list;
	
	public GameObject get_game_object() {
		return m_game_object;
	}
	
	public AndroidResizeChange[] get_change_list() {
		return m_change_list;
	}

    public void CameraTransitionPoints() {
        if (m_game_object && m_change_list != null && m_change_list.Length == 4) {
        }
    }
}
