/*
 * Drives the machine-unlock part of the collection screen: the counts for the ticket, luggage or
 * backpack and passport, a detail panel for each item, and the airplane summary. Counts come from
 * the MachineUnlockingManager on the main camera, and GameState.game_type picks which field is
 * read. Each display method first calls Hide_All_Displays, which clears the collectable and
 * bonus-icon selections and whatever this panel last showed. It then records what it shows in
 * m_display_type, which the hide step and Buy_Now_Button_Pressed read to know what to undo or buy.
 * Awake registers the instance in GameState.unlock_machine_collection_script.
 */
using UnityEngine;

[System.Serializable]
public class UnlockMachineCollection : MonoBehaviour
{
	public GameObject OBJ_B_AIRPLANE;
	public GameObject OBJ_B_TICKET;
	public GameObject OBJ_B_LUGGAGE;
	public GameObject OBJ_B_PASSPORT;
	public TextMesh TEXT_TICKET_COUNT;
	public TextMesh TEXT_LUGGAGE_COUNT;
	public TextMesh TEXT_PASSPORT_COUNT;
	public GameObject OBJ_B_BUY_NOW;
	public TextMesh TEXT_HOW_TO_GET_ITEM;
	public GameObject OBJ_TICKET_DISPLAY_IN_WIN;
	public GameObject OBJ_LUGGAGE_DISPLAY_IN_WIN;
	public GameObject OBJ_PASSPORT_DISPLAY_IN_WIN;
	public TextMesh OBJ_DISPLAY_NAME;
	public GameObject OBJ_SMALL_TICKET;
	public GameObject OBJ_SMALL_LUGGAGE;
	public GameObject OBJ_SMALL_PASSPORT;
	/// <summary>
	/// Empty when nothing is shown; otherwise Ticket, TicketEurope, Luggage, Backpack, Passport or
	/// Airplane.
	/// </summary>
	string m_display_type = string.Empty;
	public UnlockMachineCollection () {}
	public virtual void  Awake (){ GameState.unlock_machine_collection_script = this; }
	public virtual void  Start (){ Set_Rendering(); }
	public virtual int  Ticket_Count (){
		// China reads obtainedTicket and Japan reads obtainedTicketEurope; any other game type
		// logs an error and counts 0.
		if(GameState.game_type == "China"){
			return (Camera.main.GetComponent(typeof(MachineUnlockingManager)) as MachineUnlockingManager).obtainedTicket;
		}
		else if(GameState.game_type == "Japan"){
			return (Camera.main.GetComponent(typeof(MachineUnlockingManager)) as MachineUnlockingManager).obtainedTicketEurope;
		}
		else {
			Debug.LogError("No matching game type for: " + GameState.game_type );
			return 0;
		}
	}
	
	/// <summary>
	/// In Japan the luggage slot counts the backpack.
	/// </summary>
	public virtual int  Luggage_Count (){
		if(GameState.game_type == "China"){
			return (Camera.main.GetComponent(typeof(MachineUnlockingManager)) as MachineUnlockingManager).obtainedLuggage;
		}
		else if(GameState.game_type == "Japan"){
			return (Camera.main.GetComponent(typeof(MachineUnlockingManager)) as MachineUnlockingManager).obtainedBackpack;
		}
		else {
			Debug.LogError("No matching game type for: " + GameState.game_type );
			return 0;
		}
	}
	
	/// <summary>
	/// Unlike the other two counts, the passport count does not depend on the game type.
	/// </summary>
	public virtual int  Passport_Count (){
		return (Camera.main.GetComponent(typeof(MachineUnlockingManager)) as MachineUnlockingManager).obtainedPassport;
	}
	
	public virtual void  Update_Unlocking_Display_Values (){
		// Each count shows as n/1, for example 0/1 before the item is obtained and 1/1 after; a
		// count text left unassigned is skipped.
		if(TEXT_TICKET_COUNT)
			TEXT_TICKET_COUNT.text = Ticket_Count() + "/1";
		if(TEXT_LUGGAGE_COUNT)
			TEXT_LUGGAGE_COUNT.text = Luggage_Count() + "/1";
		if(TEXT_PASSPORT_COUNT)
			TEXT_PASSPORT_COUNT.text = Passport_Count() + "/1";
		GameObject icon;
		// The scene object named Ticket_Icon is hidden once the ticket count is 1.
		if(Ticket_Count() == 1){
			icon = GameObject.Find("Ticket_Icon");
			if(icon)
				icon.active = false;
		}
		// The airplane lock icon is hidden only when all three counts equal exactly 1.
		if((Ticket_Count() == 1) && (Luggage_Count() == 1) && (Passport_Count() == 1)){
			icon = GameObject.Find("lock_icon_airplane");
			if(icon)
				icon.active = false;
		}
	}
	
	public virtual void  Ticket_Display (){
		Hide_All_Displays();
		GameState.collections_manager_script.Move_Sell_Area_Up();
		OBJ_TICKET_DISPLAY_IN_WIN.active = true;
		// Render queue 11000 draws the panel after anything in a lower queue, such as the 3400
		// given to the count text.
		OBJ_TICKET_DISPLAY_IN_WIN.renderer.material.renderQueue = 11000;
		// The selected count turns black; Hide_All_Unlock_Machine_Displays_If_Needed turns it
		// white again.
		TEXT_TICKET_COUNT.renderer.material.color = Color.black;
		GameState.collections_manager_script.Show_Prize_Selection_Box(TEXT_TICKET_COUNT.transform.position);
		OBJ_TICKET_DISPLAY_IN_WIN.active = true;
		OBJ_DISPLAY_NAME.renderer.material.renderQueue = 11000;
		TEXT_TICKET_COUNT.renderer.material.renderQueue = 3400;
		// For a game type other than China or Japan, m_display_type stays empty after the hide
		// step, so no name or how-to text is set and Buy Now buys nothing.
		if(GameState.game_type == "China"){
			m_display_type = "Ticket";
			OBJ_DISPLAY_NAME.text = "Ticket\nto Japan";
			How_To_Get_Item_Setup(Ticket_Count() <= 0, "Get the Plane Ticket to Japan\nby completing the Ticket\nto Japan Prize Collection.");
		}
		else if(GameState.game_type == "Japan"){
			m_display_type = "TicketEurope";
			OBJ_DISPLAY_NAME.text = "Ticket\nto Europe";
			How_To_Get_Item_Setup(Ticket_Count() <= 0, "Get the Plane Ticket to\nEurope by completing the\nShip Prize Collection.");
		}
	}
	
	public virtual void  Luggage_Display (){
		Hide_All_Displays();
		GameState.collections_manager_script.Move_Sell_Area_Up();
		OBJ_LUGGAGE_DISPLAY_IN_WIN.active = true;
		OBJ_LUGGAGE_DISPLAY_IN_WIN.renderer.material.renderQueue = 11000;
		TEXT_LUGGAGE_COUNT.renderer.material.color = Color.black;
		GameState.collections_manager_script.Show_Prize_Selection_Box(TEXT_LUGGAGE_COUNT.transform.position);
		OBJ_LUGGAGE_DISPLAY_IN_WIN.active = true;
		OBJ_DISPLAY_NAME.renderer.material.renderQueue = 11000;
		TEXT_LUGGAGE_COUNT.renderer.material.renderQueue = 3400;
		if(GameState.game_type == "China"){
			m_display_type = "Luggage";
			OBJ_DISPLAY_NAME.text = "Luggage";
			How_To_Get_Item_Setup(Luggage_Count() <= 0, "Luggage is found in the\nChina Machine as a random\nPrize.");
		}
		else if(GameState.game_type == "Japan"){
			m_display_type = "Backpack";
			OBJ_DISPLAY_NAME.text = "Backpack";
			How_To_Get_Item_Setup(Luggage_Count() <= 0, "The backpack is found\nin the Japan Machine\n as a random Prize.");
		}
	}
	
	public virtual void  Passport_Display (){
		Hide_All_Displays();
		// This is set after Hide_All_Displays, because the hide step resets m_display_type to
		// empty.
		m_display_type = "Passport";
		GameState.collections_manager_script.Move_Sell_Area_Up();
		OBJ_PASSPORT_DISPLAY_IN_WIN.active = true;
		OBJ_PASSPORT_DISPLAY_IN_WIN.renderer.material.renderQueue = 11000;
		TEXT_PASSPORT_COUNT.renderer.material.color = Color.black;
		GameState.collections_manager_script.Show_Prize_Selection_Box(TEXT_PASSPORT_COUNT.transform.position);
		OBJ_PASSPORT_DISPLAY_IN_WIN.active = true;
		OBJ_DISPLAY_NAME.text = "Passport";
		OBJ_DISPLAY_NAME.renderer.material.renderQueue = 11000;
		TEXT_PASSPORT_COUNT.renderer.material.renderQueue = 3400;
		How_To_Get_Item_Setup(Passport_Count() <= 0, "Get the Passport by\nreaching Level 50.");
	}
	
	/// <summary>
	/// needs_item is true when the item's count is 0 or less, which shows the message and activates
	/// the Buy Now button. For an owned item only the text changes and the button is not activated.
	/// </summary>
	public virtual void  How_To_Get_Item_Setup ( bool needs_item ,   string message  ){
		if(needs_item){
			TEXT_HOW_TO_GET_ITEM.text = message;
			OBJ_B_BUY_NOW.active = true;
			OBJ_B_BUY_NOW.renderer.material.renderQueue = 11000;
		}
		else {
			TEXT_HOW_TO_GET_ITEM.text = "You own this item!";
		}
		TEXT_HOW_TO_GET_ITEM.renderer.material.renderQueue = 11000;
	}
	
	public virtual void  Airplane_Display (){
		Hide_All_Displays();
		// Copies the airplane button's position; in Japan, 0.030211 is added to x before
		// Show_Bonus_Icon_Box.
		Vector3 box_position = new Vector3(OBJ_B_AIRPLANE.transform.position.x, OBJ_B_AIRPLANE.transform.position.y, OBJ_B_AIRPLANE.transform.position.z);
		if(GameState.game_type == "Japan"){
			box_position.x += 0.030211f;
		}
		GameState.collections_manager_script.Show_Bonus_Icon_Box(box_position);
		m_display_type = "Airplane";
		GameState.collections_manager_script.Move_Sell_Area_Up();
		// Any other game type leaves the trade message unchanged.
		if(GameState.game_type == "China")
			GameState.collections_manager_script.TEXT_LINE_3_TRADE_MESSAGE.text = "To Fly to Japan,\nyou must collect these items:";
		else if(GameState.game_type == "Japan")
			GameState.collections_manager_script.TEXT_LINE_3_TRADE_MESSAGE.text = "To Fly to Europe,\nyou must collect these items:";
		// The airplane shows the three small item icons instead of a detail panel; hiding turns
		// them off again.
		OBJ_SMALL_TICKET.active = true;
		OBJ_SMALL_LUGGAGE.active = true;
		OBJ_SMALL_PASSPORT.active = true;
	}
	
	public virtual void  Hide_All_Displays (){
		GameState.collections_manager_script.Unlick_Collectable_If_Needed();
		GameState.collections_manager_script.Unlick_Bonus_Icon_If_Needed();
		Hide_All_Unlock_Machine_Displays_If_Needed();
	}
	
	/// <summary>
	/// Undoes only what the current m_display_type showed, then resets it to empty, so a second
	/// call just clears the display name.
	/// </summary>
	public virtual void  Hide_All_Unlock_Machine_Displays_If_Needed (){
		OBJ_DISPLAY_NAME.text = string.Empty;
		if(m_display_type == "Ticket" || m_display_type == "TicketEurope"){
			OBJ_B_BUY_NOW.active = false;
			TEXT_HOW_TO_GET_ITEM.text = string.Empty;
			OBJ_TICKET_DISPLAY_IN_WIN.active = false;
			TEXT_TICKET_COUNT.renderer.material.color = Color.white;
			GameState.collections_manager_script.Hide_Prize_Selection_Box();
		}
		if(m_display_type == "Luggage" || m_display_type == "Backpack"){
			OBJ_B_BUY_NOW.active = false;
			TEXT_HOW_TO_GET_ITEM.text = string.Empty;
			OBJ_LUGGAGE_DISPLAY_IN_WIN.active = false;
			TEXT_LUGGAGE_COUNT.renderer.material.color = Color.white;
			GameState.collections_manager_script.Hide_Prize_Selection_Box();
		}
		if(m_display_type == "Passport"){
			OBJ_B_BUY_NOW.active = false;
			TEXT_HOW_TO_GET_ITEM.text = string.Empty;
			OBJ_PASSPORT_DISPLAY_IN_WIN.active = false;
			TEXT_PASSPORT_COUNT.renderer.material.color = Color.white;
			GameState.collections_manager_script.Hide_Prize_Selection_Box();
		}
		if(m_display_type == "Airplane"){
			GameState.collections_manager_script.TEXT_LINE_3_TRADE_MESSAGE.text = string.Empty;
			OBJ_SMALL_TICKET.active = false;
			OBJ_SMALL_LUGGAGE.active = false;
			OBJ_SMALL_PASSPORT.active = false;
		}
		m_display_type = string.Empty;
	}
	
	/// <summary>
	/// Each item display type maps to one InAppBilling product; Airplane or an empty type buys
	/// nothing.
	/// </summary>
	public virtual void  Buy_Now_Button_Pressed (){
		if(m_display_type == "Ticket"){
			GameState.IAB_script.purchase_product(InAppBilling.IAB_Get_Ticket_Japan);
		}
		if(m_display_type == "Luggage"){
			GameState.IAB_script.purchase_product(InAppBilling.IAB_Get_Luggage);
		}
		if(m_display_type == "Passport"){
			GameState.IAB_script.purchase_product(InAppBilling.IAB_Get_Passport);
		}
		if(m_display_type == "TicketEurope"){
			GameState.IAB_script.purchase_product(InAppBilling.IAB_Ticket_Europe);
		}
		if(m_display_type == "Backpack"){
			GameState.IAB_script.purchase_product(InAppBilling.IAB_Get_Backpack);
		}
	}
	
	/// <summary>
	/// Called from Start, so the how-to text and small icons draw in queue 11000 even before any
	/// display method has run.
	/// </summary>
	public virtual void  Set_Rendering (){
		TEXT_HOW_TO_GET_ITEM.renderer.material.renderQueue = 11000;
		OBJ_SMALL_TICKET.renderer.material.renderQueue = 11000;
		OBJ_SMALL_LUGGAGE.renderer.material.renderQueue = 11000;
		OBJ_SMALL_PASSPORT.renderer.material.renderQueue = 11000;
	}
	
	public virtual void  Main (){}
}
