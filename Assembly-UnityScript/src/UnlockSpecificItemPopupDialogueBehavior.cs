/*
 * Runs the detail popup for a single unlock item, which carries a purchase button for that item.
 * ShowInfo activates the popup, sets GameState.specific_popup_open and turns on the chosen item's
 * group. It hides that item's purchase button and text when the main camera's
 * MachineUnlockingManager reports the item as owned. Update polls touches with press-and-release
 * matching, and Button_Up closes the popup or starts an in-app purchase when the internet is
 * available. The Android back and menu keys close the popup only while specific_popup_open is set.
 */
using System;
using UnityEngine;

[Serializable]
public class UnlockSpecificItemPopupDialogueBehavior : MonoBehaviour
{
	[SerializeField]
	private GameObject guiLuggageObjects;
	[SerializeField]
	private GameObject guiTicketObjects;
	[SerializeField]
	private GameObject guiPassportObjects;
	[SerializeField]
	private GameObject guiBackpackObjects;
	[SerializeField]
	private GameObject guiTicketEuropeObjects;
	[SerializeField]
	private GameObject purchaseLuggageButton;
	[SerializeField]
	private GameObject purchaseTicketButton;
	[SerializeField]
	private GameObject purchasePassportButton;
	[SerializeField]
	private GameObject purchaseBackpackButton;
	[SerializeField]
	private GameObject purchaseTicketEuropeButton;
	[SerializeField]
	private GameObject background;
	[SerializeField]
	private GameObject closeButton;
	[SerializeField]
	private GameObject luggagePurchaseText;
	[SerializeField]
	private GameObject passportPurchaseText;
	[SerializeField]
	private GameObject ticketPurchaseText;
	[SerializeField]
	private GameObject backpackPurchaseText;
	[SerializeField]
	private GameObject ticketEuropePurchaseText;
	/// <summary>
	/// Object hit when the touch began. Button_Up runs only if the release hits this same object.
	/// </summary>
	private GameObject m_down_button;
	private bool m_original_button_cancelled;
	public virtual void  Update()
	{
		CheckInput();
	}
	/// <summary>
	/// itemName must be one of the five keys below. An unknown key still shows the background and
	/// close button, but no item group.
	/// </summary>
	public virtual void  ShowInfo(string itemName)
	{
		this.gameObject.active = true;
		background.active = true;
		closeButton.active = true;
		// Setting this flag makes the general popup's back-key handling ignore presses, so back
		// closes this popup first.
		if (typeof(GameState) != null)
		{
			GameState.specific_popup_open = true;
		}
		// Each branch turns on only its own group. A group turned on by an earlier call stays on
		// unless the popup was deactivated recursively in between.
		if (itemName == "luggage")
		{
			guiLuggageObjects.SetActiveRecursively(true);
			// Ownership comes from the MachineUnlockingManager on the main camera, not from prefs.
			// A count of 1 or more hides the purchase button and its text.
			if (((MachineUnlockingManager)Camera.main.GetComponent(typeof(MachineUnlockingManager))).obtainedLuggage >= 1)
			{
				purchaseLuggageButton.active = false;
				luggagePurchaseText.active = false;
			}
		}
		else if (itemName == "ticket")
		{
			guiTicketObjects.SetActiveRecursively(true);
			if (((MachineUnlockingManager)Camera.main.GetComponent(typeof(MachineUnlockingManager))).obtainedTicket >= 1)
			{
				purchaseTicketButton.active = false;
				ticketPurchaseText.active = false;
			}
		}
		else if (itemName == "passport")
		{
			guiPassportObjects.SetActiveRecursively(true);
			if (((MachineUnlockingManager)Camera.main.GetComponent(typeof(MachineUnlockingManager))).obtainedPassport >= 1)
			{
				purchasePassportButton.active = false;
				passportPurchaseText.active = false;
			}
		}
		else if (itemName == "backpack")
		{
			guiBackpackObjects.SetActiveRecursively(true);
			if (((MachineUnlockingManager)Camera.main.GetComponent(typeof(MachineUnlockingManager))).obtainedBackpack >= 1)
			{
				purchaseBackpackButton.active = false;
				backpackPurchaseText.active = false;
			}
		}
		else if (itemName == "ticket_europe")
		{
			guiTicketEuropeObjects.SetActiveRecursively(true);
			if (((MachineUnlockingManager)Camera.main.GetComponent(typeof(MachineUnlockingManager))).obtainedTicketEurope >= 1)
			{
				purchaseTicketEuropeButton.active = false;
				ticketEuropePurchaseText.active = false;
			}
		}
	}
	/// <summary>
	/// Hides all five purchase buttons and their texts at once, whichever item is shown.
	/// </summary>
	public virtual void  HidePurchaseButton()
	{
		purchaseLuggageButton.active = false;
		purchaseTicketButton.active = false;
		purchasePassportButton.active = false;
		purchaseBackpackButton.active = false;
		purchaseTicketEuropeButton.active = false;
		luggagePurchaseText.active = false;
		passportPurchaseText.active = false;
		ticketPurchaseText.active = false;
		backpackPurchaseText.active = false;
		ticketEuropePurchaseText.active = false;
	}
	private void  CheckInput()
	{
		// Handles touches the same way as the general popup: only the first touch is read, and the
		// pressed object is recorded at began.
		if (InputTools.Get_Touch_Count() > 0)
		{
			Touch touch = new Touch();
			if (!GameState.testing_in_editor)
			{
				touch = Input.GetTouch(0);
			}
			Ray ray = Camera.main.ScreenPointToRay(InputTools.Get_Position(touch));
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
			// Both keys act only while specific_popup_open is set, so a back press with only the
			// general popup open is left to that popup.
			if (typeof(GameState) != null && GameState.specific_popup_open)
			{
				if (Input.GetKeyDown(KeyCode.Escape) && !Application.loadedLevelName.Contains("Loading"))
				{
					this.gameObject.SetActiveRecursively(false);
					GameState.specific_popup_open = false;
				}
				// The menu key also sends the in-game UI to its options menu. Loading and
				// game-selection scenes are excluded.
				if (Input.GetKeyDown(KeyCode.Menu) && !Application.loadedLevelName.Contains("Loading") && !Application.loadedLevelName.Contains("GameSelection"))
				{
					this.gameObject.SetActiveRecursively(false);
					GameState.specific_popup_open = false;
					GameState.ingameui_script.Set_Position_To_Options_Menu();
				}
			}
		}
	}
	private void  Button_Down(GameObject touched_object)
	{
		m_original_button_cancelled = false;
	}
	private void  Button_Up(GameObject touched_object)
	{
		// Closing deactivates the whole popup tree, so the next ShowInfo starts with every item
		// group off.
		if (touched_object == closeButton)
		{
			this.gameObject.SetActiveRecursively(false);
			if (typeof(GameState) != null)
			{
				GameState.specific_popup_open = false;
			}
		}
		else if (touched_object == purchaseLuggageButton)
		{
			// Each purchase button starts its product purchase only when internet_available
			// reports a connection. Otherwise the tap does nothing here.
			if (InGameUserInterfaceBehavior.internet_available())
			{
				GameState.IAB_script.purchase_product(InAppBilling.IAB_Get_Luggage);
			}
		}
		else if (touched_object == purchaseTicketButton)
		{
			if (InGameUserInterfaceBehavior.internet_available())
			{
				GameState.IAB_script.purchase_product(InAppBilling.IAB_Get_Ticket_Japan);
			}
		}
		else if (touched_object == purchasePassportButton)
		{
			if (InGameUserInterfaceBehavior.internet_available())
			{
				GameState.IAB_script.purchase_product(InAppBilling.IAB_Get_Passport);
			}
		}
		else if (touched_object == purchaseBackpackButton)
		{
			if (InGameUserInterfaceBehavior.internet_available())
			{
				GameState.IAB_script.purchase_product(InAppBilling.IAB_Get_Backpack);
			}
		}
		else if (touched_object == purchaseTicketEuropeButton)
		{
			if (InGameUserInterfaceBehavior.internet_available())
			{
				GameState.IAB_script.purchase_product(InAppBilling.IAB_Ticket_Europe);
			}
		}
	}
	private void  Button_Cancel(GameObject touched_object)
	{
	}
	public virtual void  Main()
	{
	}
}
