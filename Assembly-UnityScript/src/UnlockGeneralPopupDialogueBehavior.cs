/*
 * Runs a popup that shows how many of three unlock items the player holds and routes taps on its
 * buttons. Awake fills in the counts and picks the Japan or Europe element set. Update polls touch
 * input every frame, remembers the object hit when a touch begins, and calls Button_Up only when
 * the release hits that same object. Button_Up either closes the popup or opens the item detail
 * popup. GameState.general_popup_open and specific_popup_open are shared with that detail popup to
 * decide which popup the Android back key closes.
 */
using System;
using UnityEngine;

[Serializable]
public class UnlockGeneralPopupDialogueBehavior : MonoBehaviour
{
	[SerializeField]
	private GameObject luggageAmount;
	[SerializeField]
	private GameObject passportAmount;
	[SerializeField]
	private GameObject ticketAmount;
	[SerializeField]
	private GameObject okButton;
	[SerializeField]
	private GameObject ticketButton;
	[SerializeField]
	private GameObject luggageButton;
	[SerializeField]
	private GameObject passportButton;
	[SerializeField]
	private GameObject backpackButton;
	[SerializeField]
	private GameObject ticketEuropeButton;
	[SerializeField]
	private GameObject unlockSpecificItemPopupDialogue;
	[SerializeField]
	private GameObject m_japan_elements;
	[SerializeField]
	private GameObject m_europe_elements;
	/// <summary>
	/// Set in the inspector; only this flag, not GameState.game_type, decides which element set
	/// UpdateUIElements shows.
	/// </summary>
	[SerializeField]
	private bool m_use_europe_elements;
	/// <summary>
	/// Object hit when the current touch began, or null if nothing was hit.
	/// </summary>
	private GameObject m_down_button;
	private bool m_original_button_cancelled;
	public virtual void  Awake()
	{
		UpdateUIStatsOnDialogue();
		UpdateUIElements();
	}
	public virtual void  Update()
	{
		CheckInput();
	}
	/// <summary>
	/// Reads each count from prefs and shows it out of 1, so a stored value of 0 displays "0/1".
	/// The text changes only when this method runs.
	/// </summary>
	public virtual void  UpdateUIStatsOnDialogue()
	{
		((TextMesh)luggageAmount.GetComponent(typeof(TextMesh))).text = HasLuggage().ToString() + "/1";
		((TextMesh)passportAmount.GetComponent(typeof(TextMesh))).text = HasPassport().ToString() + "/1";
		((TextMesh)ticketAmount.GetComponent(typeof(TextMesh))).text = HasTicket().ToString() + "/1";
	}
	public virtual void  UpdateUIElements()
	{
		if (m_use_europe_elements)
		{
			m_europe_elements.SetActiveRecursively(true);
			m_japan_elements.SetActiveRecursively(false);
		}
		else
		{
			m_japan_elements.SetActiveRecursively(true);
			m_europe_elements.SetActiveRecursively(false);
		}
	}
	/// <summary>
	/// Japan reads the luggage pref and Europe the backpack pref. Any other game_type logs an error
	/// and returns 0, which shows as "0/1".
	/// </summary>
	public virtual int HasLuggage()
	{
		if (GameState.game_type == "Japan")
		{
			return sTools.Get_Pref("obtained_luggage", 0);
		}
		else if (GameState.game_type == "Europe")
		{
			return sTools.Get_Pref("obtained_backpack", 0);
		}
		else
		{
			Debug.LogError("No matching game type for: " + GameState.game_type);
			return 0;
		}
	}
	public virtual int HasPassport()
	{
		return sTools.Get_Pref("obtained_passport", 0);
	}
	/// <summary>
	/// Uses the same game-type split as HasLuggage, with a separate ticket pref for each region.
	/// </summary>
	public virtual int HasTicket()
	{
		if (GameState.game_type == "Japan")
		{
			return sTools.Get_Pref("obtained_ticket", 0);
		}
		else if (GameState.game_type == "Europe")
		{
			return sTools.Get_Pref("obtained_ticket_europe", 0);
		}
		else
		{
			Debug.LogError("No matching game type for: " + GameState.game_type);
			return 0;
		}
	}
	/// <summary>
	/// Only the first touch is read. With testing_in_editor set, a default Touch is passed to
	/// InputTools instead of the device touch.
	/// </summary>
	public virtual void  CheckInput()
	{
		if (InputTools.Get_Touch_Count() > 0)
		{
			Touch touch = new Touch();
			if (!GameState.testing_in_editor)
			{
				touch = Input.GetTouch(0);
			}
			Ray ray = Camera.main.ScreenPointToRay(InputTools.Get_Position(touch));
			// On touch began, the hit object (or null) is recorded so that a release over a
			// different object does not count as a tap.
			if (InputTools.Phase_is_Began(touch))
			{
				if (InputTools.Raycast_Hit_Something(touch))
				{
					m_down_button = InputTools.hit_object;
				}
				else
				{
					m_down_button = null;
				}
			}
			else if (InputTools.Phase_is_Ended(touch))
			{
				// On release, Button_Up runs only if the release hits the object recorded at
				// began. A release over nothing calls neither handler.
				if (InputTools.Raycast_Hit_Something(touch))
				{
					if (InputTools.hit_object == m_down_button)
					{
						Button_Up(InputTools.hit_object);
					}
					else
					{
						Button_Cancel(m_down_button);
					}
				}
			}
			else if (InputTools.Raycast_Hit_Something(touch))
			{
				// While the touch is held, sliding off the pressed object calls Button_Cancel, and
				// sliding back calls Button_Down.
				if (InputTools.hit_object != m_down_button)
				{
					if (!m_original_button_cancelled)
					{
						Button_Cancel(m_down_button);
					}
				}
				else if (m_original_button_cancelled)
				{
					Button_Down(InputTools.hit_object);
				}
			}
		}
		if (Application.platform == RuntimePlatform.Android)
		{
			// The back key closes this popup only while no detail popup is open, so the detail
			// popup, which sits on top, is closed first. Loading scenes are skipped.
			if (typeof(GameState) != null && GameState.general_popup_open && !GameState.specific_popup_open && Input.GetKeyDown(KeyCode.Escape) && !Application.loadedLevelName.Contains("Loading"))
			{
				this.gameObject.SetActiveRecursively(false);
				GameState.general_popup_open = false;
			}
			// The menu key closes the popup and moves the in-game UI to its options menu, except
			// in loading and game-selection scenes.
			if (typeof(GameState) != null && GameState.general_popup_open && Input.GetKeyDown(KeyCode.Menu) && !Application.loadedLevelName.Contains("Loading") && !Application.loadedLevelName.Contains("GameSelection"))
			{
				this.gameObject.SetActiveRecursively(false);
				GameState.general_popup_open = false;
				GameState.ingameui_script.Set_Position_To_Options_Menu();
			}
		}
	}
	public virtual void  Button_Down(GameObject touched_object)
	{
		m_original_button_cancelled = false;
	}
	public virtual void  Button_Up(GameObject touched_object)
	{
		// Taps are ignored while the game is paused.
		if (GameState.paused)
		{
			return;
		}
		// OK closes the popup and clears general_popup_open. Each item button opens the detail
		// popup with a key that matches one of its ShowInfo branches.
		if (touched_object == okButton)
		{
			this.gameObject.SetActiveRecursively(false);
			if (typeof(GameState) != null)
			{
				GameState.general_popup_open = false;
			}
		}
		else if (touched_object == luggageButton)
		{
			((UnlockSpecificItemPopupDialogueBehavior)unlockSpecificItemPopupDialogue.GetComponent(typeof(UnlockSpecificItemPopupDialogueBehavior))).ShowInfo("luggage");
		}
		else if (touched_object == ticketButton)
		{
			((UnlockSpecificItemPopupDialogueBehavior)unlockSpecificItemPopupDialogue.GetComponent(typeof(UnlockSpecificItemPopupDialogueBehavior))).ShowInfo("ticket");
		}
		else if (touched_object == passportButton)
		{
			((UnlockSpecificItemPopupDialogueBehavior)unlockSpecificItemPopupDialogue.GetComponent(typeof(UnlockSpecificItemPopupDialogueBehavior))).ShowInfo("passport");
		}
		else if (touched_object == backpackButton)
		{
			((UnlockSpecificItemPopupDialogueBehavior)unlockSpecificItemPopupDialogue.GetComponent(typeof(UnlockSpecificItemPopupDialogueBehavior))).ShowInfo("backpack");
		}
		else if (touched_object == ticketEuropeButton)
		{
			((UnlockSpecificItemPopupDialogueBehavior)unlockSpecificItemPopupDialogue.GetComponent(typeof(UnlockSpecificItemPopupDialogueBehavior))).ShowInfo("ticket_europe");
		}
	}
	public virtual void  Button_Cancel(GameObject touched_object)
	{
	}
	public virtual void  Main()
	{
	}
}
