/*
 * Plays landing effects when a coin first enters this trigger. Only coins still marked unlanded
 * with type 0 or the giant type count. It then marks the coin landed so later entries do nothing.
 */
using UnityEngine;

[System.Serializable]
public class CoinLandingTrigger : MonoBehaviour
{
	public void OnTriggerEnter(Collider OtherCollider)
	{

		Coin coinComponent = (Coin)OtherCollider.gameObject.GetComponent(typeof(Coin));

		if (coinComponent &&
			coinComponent.touched_down == 0 &&
		   (coinComponent.m_coin_type == 0 || coinComponent.Is_Giant_Coin())
		  )
		{
			// play a random, simple collision sfx
			if (coinComponent.m_coin_type == 0)
			{
				// The integer Range excludes its upper bound, so it returns 1, 2 or 3, each about
				// a third of the time.
				int random_collision_sound = Random.Range(1, 4);

				if (random_collision_sound == 1)
					GameState.sound_script.play_collision_sfx("new_coin_landing_a");
				else if (random_collision_sound == 2)
					GameState.sound_script.play_collision_sfx("new_coin_landing_b");
				else
					GameState.sound_script.play_collision_sfx("new_coin_landing_c");

				// if we want to reduce the friction of new coins, temporarily, do that.
				if (GameState.ab_test_functions_script &&
						ABTestFunctions.temporarily_reduce_friction_of_new_coins)
					StartCoroutine(coinComponent.Temporarily_Decrease_Friction_Of_New_Coin());

				// The game type decides which special coin the bonus may produce.
				if (GameState.game_type == "Japan")
					coinComponent.Ninja_Coin_Collection_Bonus();
				else
					coinComponent.Silver_Coin_Collection_Bonus();
			}
			else if (coinComponent.Is_Giant_Coin())
			{
				StartCoroutine(coinComponent.Giant_Coin_Landing());
			}

			// This is set for both branches, so a coin that leaves and re-enters the trigger does
			// not replay its effects.
			coinComponent.touched_down = 1;
		}
	}
}
