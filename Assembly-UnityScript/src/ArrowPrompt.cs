/*
 * Shows and hides a prompt made of a circle, an optional arrow and a text label. Display_Custom
 * calls Display, then sets the arrow angle, the text and its size. Hide either destroys the prompt
 * or deactivates it recursively, so Display can show it again later.
 */
using System;
using UnityEngine;

[Serializable]
public class ArrowPrompt : MonoBehaviour
{
	public string message_type;
	public GameObject OBJ_CIRCLE;
	public GameObject OBJ_ARROW_PARENT;
	public GameObject OBJ_ARROW;
	public TextMesh TEXT_MESSAGE;
	public virtual void Awake()
	{
		TEXT_MESSAGE.gameObject.renderer.material.color = Color.black;
	}
	public virtual void Display(bool use_arrow)
	{
		this.gameObject.active = true;
		OBJ_CIRCLE.active = true;
		// The text uses queue 13100, above the 13000 of the circle and arrow, so it renders after
		// them and stays on top.
		OBJ_CIRCLE.renderer.material.renderQueue = 13000;
		if (use_arrow)
		{
			OBJ_ARROW.active = true;
			OBJ_ARROW.renderer.material.renderQueue = 13000;
			OBJ_ARROW_PARENT.active = true;
		}
		TEXT_MESSAGE.gameObject.active = true;
		TEXT_MESSAGE.renderer.material.renderQueue = 13100;
	}
	public virtual void Display_Custom(bool use_arrow, int arrow_angle, float text_size, string message)
	{
		Display(use_arrow);
		if (use_arrow)
		{
			Vector3 angles = OBJ_ARROW.transform.parent.localEulerAngles;
			// Only the z angle of the arrow's parent changes, so the arrow turns in the screen
			// plane.
			angles.z = arrow_angle;
			OBJ_ARROW.transform.parent.localEulerAngles = angles;
		}
		TEXT_MESSAGE.text = message;
		TEXT_MESSAGE.characterSize = text_size;
	}
	public virtual void Hide(bool destroy)
	{
		if (destroy)
		{
			UnityEngine.Object.Destroy(this.gameObject);
		}
		else
		{
			this.gameObject.SetActiveRecursively(false);
		}
	}
	public virtual void Main()
	{
	}
}
