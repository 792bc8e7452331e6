/*
 * Shows details for one travel item at a time and lets the player buy a missing one through
 * Android in-app billing. The general popup calls one of the Show methods. That method turns on
 * this dialogue, its background, its close button and that item's object group, then hides the
 * purchase button and text when the MachineUnlockingManager on the main camera reports the item as
 * held. Taps go through the same press, move and release tracking as in the general popup, and
 * Button_Up either closes the dialogue or starts a purchase.
 */
using UnityEngine;
using System;

[Serializable]
public class JapanUnlockSpecificItemPopupDialogueBehavior : MonoBehaviour
{
    [SerializeField]
    private GameObject guiLuggageObjects;
    [SerializeField]
    private GameObject guiTicketObjects;
    [SerializeField]
    private GameObject guiPassportObjects;
    [SerializeField]
    private GameObject purchaseLuggageButton;
    [SerializeField]
    private GameObject purchaseTicketButton;
    [SerializeField]
    private GameObject purchasePassportButton;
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
    private GameObject communicatingWithiTunes;
    /// <summary>
    /// Seconds, with a default of 30; because the field is serialized, a value set in the Inspector
    /// replaces this default.
    /// </summary>
    [SerializeField]
    private float timeoutForCommunicatingWithItunesText = 30f;
    private GameObject m_down_button;
    private bool m_original_button_cancelled;
    
    public virtual void  Update()
    {
        CheckInput();
    }
    
    public virtual void  ShowTicketInfo()
    {
        gameObject.active = true;
        background.active = true;
        closeButton.active = true;
        guiTicketObjects.SetActiveRecursively(true);
        // Held state comes from MachineUnlockingManager on the main camera, not from preferences,
        // and any count of 1 or more hides the purchase option. The hide runs after the group is
        // switched on, so it takes effect even if the button belongs to that group.
        if ((Camera.main.GetComponent(typeof(MachineUnlockingManager)) as MachineUnlockingManager).obtainedTicket >=
                1)
        {
            purchaseTicketButton.active = false;
            ticketPurchaseText.active = false;
        }
    }
    
    public virtual void  ShowLuggageInfo()
    {
        gameObject.active = true;
        background.active = true;
        closeButton.active = true;
        guiLuggageObjects.SetActiveRecursively(true);
        // Same check for luggage: with obtainedLuggage at 0, the buy button and its text stay as
        // the group left them.
        if ((Camera.main.GetComponent(typeof(MachineUnlockingManager)) as MachineUnlockingManager).obtainedLuggage >=
                1)
        {
            purchaseLuggageButton.active = false;
            luggagePurchaseText.active = false;
        }
    }
    
    public virtual void  ShowPassportInfo()
    {
        gameObject.active = true;
        background.active = true;
        closeButton.active = true;
        guiPassportObjects.SetActiveRecursively(true);
        // Same check for the passport, read from obtainedPassport.
        if ((Camera.main.GetComponent(typeof(MachineUnlockingManager)) as MachineUnlockingManager).obtainedPassport >=
                1)
        {
            purchasePassportButton.active = false;
            passportPurchaseText.active = false;
        }
    }
    
    /// <summary>
    /// Turns off all three purchase buttons, their texts and the communicatingWithiTunes object in
    /// one call, whichever item is shown.
    /// </summary>
    public virtual void  HidePurchaseButton()
    {
        purchaseLuggageButton.active = false;
        purchaseTicketButton.active = false;
        purchasePassportButton.active = false;
        luggagePurchaseText.active = false;
        passportPurchaseText.active = false;
        ticketPurchaseText.active = false;
        communicatingWithiTunes.active = false;
    }
    
    private void  CheckInput()
    {
        if (InputTools.Get_Touch_Count() > 0)
        {
            Touch touch = new Touch();
            if (!GameState.testing_in_editor)
                touch = Input.GetTouch(0);
            if (InputTools.Phase_is_Began(touch))
            {
                if (InputTools.Raycast_Hit_Something(touch))
                    m_down_button = InputTools.hit_object;
                else
                    m_down_button = null;
            }
            else if (InputTools.Phase_is_Ended(touch))
            {
                if (InputTools.Raycast_Hit_Something(touch))
                    if (InputTools.hit_object == m_down_button)
                        Button_Up(InputTools.hit_object);
                    else
                        Button_Cancel(m_down_button);
            }
            else if (InputTools.Raycast_Hit_Something(touch))
                if (InputTools.hit_object != m_down_button)
                {
                    if (!m_original_button_cancelled)
                        Button_Cancel(m_down_button);
                }
                    else if (m_original_button_cancelled)
                        Button_Down(InputTools.hit_object);
        }
    }
    
    private void  Button_Down(GameObject touched_object)
    {
        m_original_button_cancelled = false;
    }
    
    private void  Button_Up(GameObject touched_object)
    {
        // Close hides this object and its children recursively; unlike the general popup, this
        // method makes no pause check.
        if (touched_object == closeButton)
            gameObject.SetActiveRecursively(false);
        else
            if (GameState.IAB_script.can_purchase())
            {
                // Purchases start only when the billing script reports that it can purchase;
                // otherwise buy taps do nothing. Each button sends its own product ID to
                // IABAndroid, and a tap on any other object is ignored.
                if (touched_object == purchaseLuggageButton)
                {
                    IABAndroid.purchaseProduct(InAppBilling.IAB_Get_Luggage);
                }
                    else if (touched_object == purchaseTicketButton)
                {
                    IABAndroid.purchaseProduct(InAppBilling.IAB_Get_Ticket_Japan);
                }
                    else if (touched_object == purchasePassportButton)
                {
                    IABAndroid.purchaseProduct(InAppBilling.IAB_Get_Passport);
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
