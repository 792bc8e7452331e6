/*
 * Tints this object's renderer material with the serialized color on start.
 */
using System;
using UnityEngine;

[Serializable]
public class TextColorChanger : MonoBehaviour
{
	[SerializeField] private Color m_color_i_want_to_be = Color.black;
	public void Start() { renderer.material.color = m_color_i_want_to_be; }
}
