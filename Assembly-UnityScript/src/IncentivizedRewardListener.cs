using UnityEngine;

[System.Serializable]
public class IncentivizedRewardListener : MonoBehaviour {
	public void Start () {
		IncentivizedRewards.VideoRewardEvent 	+= award_coins;
	}
	
	public void OnDestroy () {
		IncentivizedRewards.VideoRewardEvent 	-= award_coins;
	}
	
	public void award_coins(int points) {
		// Only positive amounts are awarded.
		if(points > 0)
		{
			string current_game = PlayerPrefs.GetString("last_game_played", "China");
			// if we are in the same world
			if(current_game == Application.loadedLevelName)
			{
				Pan_Player pan_player = (Pan_Player)GameObject.Find("Pan_Player").GetComponent("Pan_Player");
                // call Add_Coin_To_Player in the correct world
				pan_player.StartCoroutine(pan_player.Add_Coin_To_Player(points, true));
			}
			// otherwise add to PlayerPrefs
			else if(PlayerPrefs.HasKey(current_game + "_total_coins"))
			{
				int coins = PlayerPrefs.GetInt(current_game + "_total_coins");
				coins += points;
				PlayerPrefs.SetInt(current_game + "_total_coins", coins);
			}
			// no machine to give the coins to: nothing was added, so nothing is shown
			else
				return;
			
			// show popups and play feedback sounds
			PopupMessage.show(PopupMessage.PopupType.CoinsGained, "+" + points + "\nCoins!", 5);
			if(GameState.sound_script != null) GameState.sound_script.play_menu_sfx("sell");
		}
	}
}
