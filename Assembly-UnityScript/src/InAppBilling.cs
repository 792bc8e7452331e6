/*
 * Starts store purchases by offer name and shows the player progress and failure messages. Awake
 * registers this as GameState's billing script and subscribes to the purchase manager's success
 * and failure events. m_allow_purchase_button_press is shared state: the waiting-text coroutine
 * clears it and keeps animating until the success or failure handler sets it again.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class InAppBilling : MonoBehaviour {
	/// <summary>
	/// These are offer names for purchase_product. A name the purchase manager does not return an
	/// offer for makes the purchase end silently.
	/// </summary>
	[System.NonSerialized]
	public
	static string IAB_Level_1_Coins_Free = "Tier_1_Coins";
	[System.NonSerialized]
	public
	static string IAB_Level_2_Coins_Free = "Tier_5_Coins";
	[System.NonSerialized]
	public
	static string IAB_Level_3_Coins_Free = "Tier_10_Coins";
	[System.NonSerialized]
	public
	static string IAB_Level_4_Coins_Free = "Tier_25_Coins";
	
	[System.NonSerialized]
	public
	static string IAB_Get_Ticket_Japan	 = "Japan_Ticket"; 
	[System.NonSerialized]
	public
	static string IAB_Get_Luggage		 = "Luggage"; 
	[System.NonSerialized]
	public
	static string IAB_Get_Passport		 = "Passport"; 
	[System.NonSerialized]
	public
	static string IAB_Ticket_Europe		 = "Europe_Ticket";
	[System.NonSerialized]
	public
	static string IAB_Get_Backpack        = "Backpack";

    /// <summary>
    /// False while a store request is shown as in progress; it also ends the loop in
    /// communicating_with_itunes_text_coroutine.
    /// </summary>
    private bool m_allow_purchase_button_press = true;

    private string EMPTY_STRING                     = string.Empty;

    private string MSG_PURCHASE_CANCELLED           = "Purchase Cancelled";
    private string MSG_COMMUNICATING_WITH_ITUNES    = "Communicating with iTunes";
    private string MSG_BILLING_NOT_SUPPORTED        = "Billing is not supported\non this device";
	
	public void Awake () {
		// Each new instance replaces the previous reference in GameState.
		GameState.IAB_script = this;
		IAPManager.Instance.on_purchase_successful_event += purchase_complete;
		IAPManager.Instance.on_purchase_failed_event += purchase_failed;

	}
	
	// Call to make purchase based on an offer name
	public void purchase_product( string offer_name ) {
		// Checks run in order: no network, billing not ready, then a purchase already running,
		// which returns with no message.
		if(!NetworkStateManager.isConnected)
			PopupMessage.show_no_internet_message();
		else if(!IAPManager.Instance.ReadyForPurchases)
			PopupMessage.show(PopupMessage.PopupType.SimpleText,"Billing is not currently supported\non this device");
		else if(IAPManager.Instance.PurchaseInProgress)
			return;
		else {
			IAPOffer offer = null;
						
			offer = IAPManager.Instance.get_offer_by_name(offer_name);
			
			// An unknown offer name ends here without any popup.
			if(offer == null){
                return;
            }
			
			// The result arrives later through purchase_complete or purchase_failed.
			offer.purchase(null);
			
		}
	}
	
	// Sent by InAppBillingHelper when a scene starts: points the game back at this billing script
	public void connect_references() {
		GameState.IAB_script = this;
	}
	
	// True when billing is ready and no purchase is in progress
	public bool can_purchase() {
		return IAPManager.Instance.ReadyForPurchases && !IAPManager.Instance.PurchaseInProgress;
	}
	
	// Credits coins in the current machine, as CoreTechJavascriptProxy.purchase_coins does
	public void Apply_Purchase(string message, int number_of_coins) {
		// Unlike purchase_coins, this always credits the loaded machine without checking which
		// game was played last.
		PopupMessage.show(PopupMessage.PopupType.CoinsGained, message, 5);
		GameState.pan_player_script.StartCoroutine(GameState.pan_player_script.Add_Coin_To_Player(number_of_coins, true));
		GameState.sound_script.play_menu_sfx("sell");
	}
	
	public void purchase_complete(IAPOffer purchase) {
		m_allow_purchase_button_press = true;
	}
	
	public void purchase_failed(string error) {
        m_allow_purchase_button_press = true;
		// The flag is set before the coroutine starts, so a running waiting-text loop stops at its
		// next check.
		StartCoroutine(purchase_failed_text_coroutine());
	}
    
	public IEnumerator purchase_failed_text_coroutine() {
		// The 0.5 s wait is longer than the waiting text's 0.2 s step. By then that loop has
		// stopped, so it cannot overwrite this message.
		yield return new WaitForSeconds(0.5f);
		
		// Only show purchase is cancelled if we are still connected. otherwise show the No Internet Connection message
		if(NetworkStateManager.isConnected)
			PopupMessage.show(PopupMessage.PopupType.SimpleText,MSG_PURCHASE_CANCELLED, 3.0f);
		else
			PopupMessage.show_no_internet_message();
		
		yield return new WaitForSeconds(3.0f);
		
		// Set again after the 3 s message, although purchase_failed has already set it.
		m_allow_purchase_button_press = true;
	}
	
	// Hacking IAB messages into the IAP Manager
	public IEnumerator communicating_with_itunes_text_coroutine () {
		string msg_output = MSG_COMMUNICATING_WITH_ITUNES;
		
		m_allow_purchase_button_press = false;
		
		PopupMessage.show(PopupMessage.PopupType.SimpleText,msg_output);
		
		yield return new WaitForSeconds(0.2f);
		
		// Allows up to three dots: the text cycles through 0, 1, 2 and 3 dots every 0.2 s, then
		// starts over.
		int MSG_OUTPUT_MAX_LENGTH  = MSG_COMMUNICATING_WITH_ITUNES.Length + 3;
		
		while(m_allow_purchase_button_press == false) {
			if(msg_output.Length < MSG_OUTPUT_MAX_LENGTH) msg_output += ".";
			else msg_output = MSG_COMMUNICATING_WITH_ITUNES;
			
			PopupMessage.show(PopupMessage.PopupType.SimpleText,msg_output);
			
			yield return new WaitForSeconds(0.2f);
		}
	}
}
