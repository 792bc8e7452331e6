/*
 * Shows how many of the three travel items the player holds, read from saved preferences, and
 * turns taps on its buttons into actions. Awake fills the three counters once. Every frame, Update
 * runs CheckInput, which follows a single touch from press to release and calls Button_Up only
 * when the same object was hit at both ends. Button_Up either closes the dialogue or hands off to
 * the specific-item popup, which shows details for the chosen item.
 */
using UnityEngine;
using System;

[Serializable]
public class JapanUnlockGeneralPopupDialogueBehavior : MonoBehaviour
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
    private GameObject japanUnlockSpecificItemPopupDialogue;
    /// <summary>
    /// Object under the touch when it began; a release counts as a tap only if it lands on this
    /// same object.
    /// </summary>
    private GameObject m_down_button;
    private bool m_original_button_cancelled;
    
    public virtual void  Awake()
    {
        UpdateUIStatsOnDialogue();
    }
    
    public virtual void  Update()
    {
        CheckInput();
    }
    
    /// <summary>
    /// Each counter reads as held/1, so a stored flag of 1 gives "1/1" and a missing key gives
    /// "0/1"; in the shown code this runs only from Awake.
    /// </summary>
    public virtual void  UpdateUIStatsOnDialogue()
    {
        (luggageAmount.GetComponent(typeof(TextMesh)) as TextMesh).text = HasLuggage().ToString() + "/1";
        (passportAmount.GetComponent(typeof(TextMesh)) as TextMesh).text = HasPassport().ToString() + "/1";
        (ticketAmount.GetComponent(typeof(TextMesh)) as TextMesh).text = HasTicket().ToString() + "/1";
    }
    
    /// <summary>
    /// Each of these three reads a saved flag that defaults to 0 when the key was never written, so
    /// an item counts as missing until something stores it.
    /// </summary>
    public virtual int HasLuggage()
    {
        return sTools.Get_Pref("obtained_luggage", 0);
    }
    
    public virtual int HasPassport()
    {
        return sTools.Get_Pref("obtained_passport", 0);
    }
    
    public virtual int HasTicket()
    {
        return sTools.Get_Pref("obtained_ticket", 0);
    }
    
    public virtual void  CheckInput()
    {
        if (InputTools.Get_Touch_Count() > 0)
        {
            Touch touch = new Touch();
            // Only the first touch is read; in the editor a default Touch is passed to InputTools
            // instead of the device touch.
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
                // A release that hits nothing does nothing; a release on a different object
                // cancels the pressed one instead of firing it.
                if (InputTools.Raycast_Hit_Something(touch))
                    if (InputTools.hit_object == m_down_button)
                        Button_Up(InputTools.hit_object);
                    else
                        Button_Cancel(m_down_button);
            }
            else if (InputTools.Raycast_Hit_Something(touch))
                if (InputTools.hit_object != m_down_button)
                {
                    // While the finger moves, leaving the pressed object cancels it once, and
                    // coming back to it after a cancel restores it through Button_Down.
                    if (!m_original_button_cancelled)
                        Button_Cancel(m_down_button);
                }
                    else if (m_original_button_cancelled)
                        Button_Down(InputTools.hit_object);
        }
    }
    
    public virtual void  Button_Down(GameObject touched_object)
    {
        m_original_button_cancelled = false;
    }
    
    public virtual void  Button_Up(GameObject touched_object)
    {
        // While the game is paused a completed tap is ignored, so the dialogue can be neither
        // closed nor switched.
        if (GameState.paused)
            return ;
        // OK hides the whole dialogue and its children; each item button opens the specific-item
        // popup for that item through its component.
        if (touched_object == okButton)
            gameObject.SetActiveRecursively(false);
        else
            if (touched_object == ticketButton)
                (japanUnlockSpecificItemPopupDialogue.GetComponent(typeof(JapanUnlockSpecificItemPopupDialogueBehavior)) as JapanUnlockSpecificItemPopupDialogueBehavior)
                    .ShowTicketInfo();
            else
                if (touched_object == luggageButton)
                    (japanUnlockSpecificItemPopupDialogue.GetComponent(typeof(JapanUnlockSpecificItemPopupDialogueBehavior)) as JapanUnlockSpecificItemPopupDialogueBehavior)
                        .ShowLuggageInfo();
                else
                    if (touched_object == passportButton)
                        (japanUnlockSpecificItemPopupDialogue.GetComponent(typeof(JapanUnlockSpecificItemPopupDialogueBehavior)) as JapanUnlockSpecificItemPopupDialogueBehavior)
                            .ShowPassportInfo();
    }
    
    public virtual void  Button_Cancel(GameObject touched_object)
    {
    }
    
    public virtual void  Main()
    {
    }
}
