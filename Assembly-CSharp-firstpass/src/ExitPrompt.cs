/*
 * Shows and hides a confirm/cancel panel by sliding it down into view and back up, and turns
 * touches on its two buttons into press, release and click feedback. toggle_prompt flips the
 * wanted visibility and starts slide_prompt_coroutine, and m_coroutine_running stops a second
 * toggle from starting another slide while one is moving. Touch results arrive through
 * InputManager's event, and on_touch_result_event turns them into button_down, button_up,
 * button_cancel and button_click calls. A click on either button slides the panel away, and
 * confirm also calls AdSystem.quit_game.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ExitPrompt : MonoBehaviour
{
	/// <summary>
	/// Distance the panel drops below its resting y when shown. With the 0.025 step in the slide
	/// this takes 15 steps (0.36 / 0.025 = 14.4, so 15), followed by a final snap.
	/// </summary>
	private const float OFFSET_Y = 0.36f;

	private bool m_display_prompt;

	[SerializeField] private GameObject m_prompt_screen;
	[SerializeField] private GameObject m_confirm_button;
	[SerializeField] private GameObject m_cancel_button;
	[SerializeField] private TextMesh[] m_prompt_text;
	[SerializeField] private GameObject m_input_blocker;
	
	private Vector3 m_original_scale;
	private Vector3 m_button_press_scale;
	private float m_original_y;
	/// <summary>
	/// Working position written to the panel on every slide step. Start copies in the panel's local
	/// position, and after that only its y changes.
	/// </summary>
	private Vector3 m_prompt_modifier;
	
	/// <summary>
	/// Object under the touch that began the current gesture; it is cleared when the touch ends.
	/// </summary>
	private GameObject m_down_button;
	/// <summary>
	/// Set while the finger is off m_down_button, so that moving back onto it shows the pressed
	/// scale again.
	/// </summary>
	private bool m_down_button_canceled;
	
	private bool m_coroutine_running;
	
	private void Start()
	{
		// Removed again in OnDestroy, because the static event would otherwise keep calling this
		// component after it is destroyed.
		InputManager.OnTouchResultEvent += on_touch_result_event;
		
		if(!m_prompt_screen)
			Debug.LogWarning("Prompt_Screen object not set");
		if(!m_confirm_button)
			Debug.LogWarning("Confirm_Button object not set");
		if(!m_cancel_button)
			Debug.LogWarning("Cancel_Button object not set");
		if(!m_input_blocker)
			Debug.LogWarning("Input_Blocker object not set");

		// Read once here: the panel's starting y is the hidden position the slide returns to, and
		// the shown position is 0.36 below it.
		m_original_y = m_prompt_screen.transform.localPosition.y;
		m_original_scale = m_cancel_button.transform.localScale;
		// Both buttons are pressed to, and restored to, scales based on the cancel button's
		// starting scale. For example, (1,1,1) becomes (0.95,0.95,0.95) while a button is held.
		m_button_press_scale = m_original_scale * 0.95f;
		m_prompt_modifier = m_prompt_screen.transform.localPosition;
		
		foreach(TextMesh tm in m_prompt_text)
			tm.renderer.material.color = Color.white;
	}
	
	public void toggle_prompt()
	{
		// A toggle that arrives while a slide is running is dropped, not queued.
		if(m_coroutine_running == false)
		{
			m_coroutine_running = true;
			
			// The flag flips before the slide starts, so is_visible reports the target state even
			// while the panel is still moving.
			m_display_prompt = !m_display_prompt;
			StartCoroutine(slide_prompt_coroutine());
		}
	}
	
	private void on_touch_result_event(List<TouchResult> touches)
	{
		// Only the first touch is read, so the list must hold at least one entry.
		TouchResult touch_result = touches[0];
		TouchPhase phase = touch_result.Phase;
		
		if(phase == TouchPhase.Began)
		{
			m_down_button = touch_result.TouchedObject;
			m_down_button_canceled = false;
			button_down(touch_result.TouchedObject);				
		}
		else if(phase == TouchPhase.Ended)
		{
			// The object under the finger at release is restored first. If it is the object first
			// pressed, that object is released again and clicked; otherwise the first pressed
			// object is restored without a click.
			button_up(touch_result.TouchedObject);
			if(touch_result.TouchedObject == m_down_button)
			{
				button_up(m_down_button);
				button_click(m_down_button);
			}
			else
			{
				button_cancel(m_down_button);
			}
			
			m_down_button = null;
		}
		else if(touch_result.TouchedObject != m_down_button)
		{
			// Any other phase with the finger off the pressed object restores that object's scale.
			// The next branch presses it again once the finger comes back.
			m_down_button_canceled = true;
			button_cancel(m_down_button);
		}
		else if(m_down_button_canceled)
		{
			m_down_button_canceled = false;
			button_down(m_down_button);
		}
	}
	
	public bool is_visible()
	{
		return m_display_prompt;
	}
	
	/// <summary>
	/// Objects other than the two buttons, null included, are ignored here and in the next three
	/// methods.
	/// </summary>
	public void button_down(GameObject button)
	{
		if(button == m_cancel_button){
			m_cancel_button.transform.localScale = m_button_press_scale;
		}
		else if(button == m_confirm_button){
			m_confirm_button.transform.localScale = m_button_press_scale;
		}
	}
	
	public void button_up(GameObject button)
	{
		if(button == m_cancel_button){
			m_cancel_button.transform.localScale = m_original_scale;
		}
		else if(button == m_confirm_button){
			m_confirm_button.transform.localScale = m_original_scale;
		}
	}
	
	public void button_cancel(GameObject button)
	{
		if(button == m_cancel_button){
			m_cancel_button.transform.localScale = m_original_scale;
		}
		else if(button == m_confirm_button){
			m_confirm_button.transform.localScale = m_original_scale;
		}
	}
	
	public void button_click(GameObject button)
	{
		if(button == m_cancel_button){
			m_cancel_button.transform.localScale = m_original_scale;
			m_display_prompt = false;
			StartCoroutine(slide_prompt_coroutine());
		}
		else if(button == m_confirm_button){
			m_confirm_button.transform.localScale = m_original_scale;
			m_display_prompt = false;
			StartCoroutine(slide_prompt_coroutine());
			// Called right after the slide starts, without waiting for the slide to finish.
			AdSystem.quit_game();
		}
	}
	
	private IEnumerator slide_prompt_coroutine()
	{
		// Showing turns on the blocker's collider first, then moves the panel down 0.025 roughly
		// every 0.01 s. Hiding turns the collider off and moves the panel back up.
		if(m_display_prompt == true)
		{
			m_input_blocker.collider.enabled = true;
			while(m_prompt_screen.transform.localPosition.y > (m_original_y - OFFSET_Y))
			{
				yield return new WaitForSeconds(0.01f);
				m_prompt_modifier.y -= 0.025f;
				m_prompt_screen.transform.localPosition = m_prompt_modifier;
			}
			// Snaps to the exact target because the 0.025 steps overshoot it, ending 0.375 below
			// the start instead of 0.36.
			m_prompt_modifier.y = m_original_y - OFFSET_Y;
			m_prompt_screen.transform.localPosition = m_prompt_modifier;
		}
		else
		{
			m_input_blocker.collider.enabled = false;
			while(m_prompt_screen.transform.localPosition.y < m_original_y)
			{
				yield return new WaitForSeconds(0.01f);
				m_prompt_modifier.y += 0.025f;
				m_prompt_screen.transform.localPosition = m_prompt_modifier;
			}
			// Snaps back exactly to the resting y after the last upward step.
			m_prompt_modifier.y = m_original_y;
			m_prompt_screen.transform.localPosition = m_prompt_modifier;
		}
		
		// Cleared only when a slide finishes, which lets toggle_prompt start the next one.
		m_coroutine_running = false;
	}
	
	private void OnDestroy()
	{
		InputManager.OnTouchResultEvent -= on_touch_result_event;
	}
}
