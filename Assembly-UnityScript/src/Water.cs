/*
 * Scrolls this object's main texture every frame, its offset growing linearly with elapsed time at
 * separate u and v speeds.
 */
using UnityEngine;

[System.Serializable]
public class Water : MonoBehaviour
{
	public float m_uscroll_speed;
	public float m_vscroll_speed;
	public Water () {m_uscroll_speed = 0.03f;}
	public virtual void  Update (){
	float uscroll = (Time.time * m_uscroll_speed);
	float vscroll = (Time.time * m_vscroll_speed);
	renderer.material.mainTextureOffset = new Vector2(uscroll, vscroll);
	}
	
	public virtual void  Main (){}
}
