/*
 * Applies item unlocks and coin purchases given by name or amount to game state, with a popup for
 * each. The first instance to wake becomes the static one returned by get_instance, and later
 * instances leave it as it is. Coins go straight to the player when the loaded scene is the last
 * game played. Otherwise they go into that game's saved coin total.
 */
using UnityEngine;

[System.Serializable]
public class CoreTechJavascriptProxy : MonoBehaviour {
	[System.NonSerialized]
	static CoreTechJavascriptProxy s_instance;

	public static CoreTechJavascriptProxy get_instance() {
		return s_instance;
	}

	private void Awake() {
		// A later instance keeps the existing one and does not remove itself.
		if (s_instance != null) {
			return;
		}
		s_instance = this;
	}

	public void unlock_machine_item (string item_type) {
		if(item_type == "luggage") {
			GameState.machine_unlocking_manager_script.ObtainLuggage();
			PopupMessage.show(PopupMessage.PopupType.SimpleText,"Received\nLuggage!");
		}
		else if(item_type == "backpack") {
			GameState.machine_unlocking_manager_script.ObtainBackpack();
			PopupMessage.show(PopupMessage.PopupType.SimpleText,"Received\nBackpack!");
		}
		else if(item_type == "ticket") {
			GameState.machine_unlocking_manager_script.ObtainTicket();
			PopupMessage.show(PopupMessage.PopupType.SimpleText,"Received Ticket\nto Japan!");
		}
		else if(item_type == "ticket_europe") {
			GameState.machine_unlocking_manager_script.ObtainTicketEurope();
			PopupMessage.show(PopupMessage.PopupType.SimpleText,"Received Ticket\nto Europe!");
		}
		else if(item_type == "passport") {
			GameState.machine_unlocking_manager_script.ObtainPassport();
			PopupMessage.show(PopupMessage.PopupType.SimpleText,"Received\nPassport!");
		}
		
		// The sound plays even when item_type matches none of the cases above; then no item or
		// popup is given.
		GameState.sound_script.play_menu_sfx( "sell" );
	}

	public void purchase_coins (int number_of_coins) {
		string current_game = PlayerPrefs.GetString("last_game_played", "China");
		// if we are in the same world
		if(Application.loadedLevelName == current_game)
		{
			PopupMessage.show(PopupMessage.PopupType.CoinsGained, "+" + number_of_coins + "\nCoins!", 5);
			
			GameState.pan_player_script.StartCoroutine(GameState.pan_player_script.Add_Coin_To_Player(number_of_coins, true));
			GameState.sound_script.play_menu_sfx("sell");
		}
		// otherwise add to PlayerPrefs
		else if(PlayerPrefs.HasKey(current_game + "_total_coins"))
		{
			PopupMessage.show(PopupMessage.PopupType.SimpleText, "+" + number_of_coins + " Coins! in " + current_game , 5);
			// Adds only when the game already has a saved total; without one the coins are dropped
			// silently. For example, a saved 120 plus 50 stores 170.
			int coins = PlayerPrefs.GetInt(current_game + "_total_coins");
			coins += number_of_coins;
			PlayerPrefs.SetInt(current_game + "_total_coins", coins);
		}
	}
}
