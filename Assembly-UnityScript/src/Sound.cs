/*
 * Plays one-shot sound effects through a single AudioSource, chosen by a string name and grouped
 * into menu, collision and character calls. Awake stores the component in GameState.sound_script.
 * Each play call does nothing while GameState.sound_is_on is 0 or when the name matches no branch.
 * enable_audio and disable_audio set the source volume instead, apart from that flag.
 */
using System;
using UnityEngine;

[Serializable]
public class Sound : MonoBehaviour
{
	/// <summary>
	/// Every clip below plays through this one source, so its volume, set by enable_audio and
	/// disable_audio, applies to all of them.
	/// </summary>
	public AudioSource AUDIO_SOURCE;

	/// <summary>
	/// The three drop clips are picked at random for the new_coin collision.
	/// </summary>
	public AudioClip SFX_COIN_DROP_1;

	public AudioClip SFX_COIN_DROP_2;

	public AudioClip SFX_COIN_DROP_3;

	public AudioClip SFX_SELL;

	public AudioClip SFX_BARRIERS;

	public AudioClip SFX_BARRIERS_DOWN;

	public AudioClip SFX_CREATE_SPECIAL_COIN;

	public AudioClip SFX_COIN_SIDE_DROP;

	public AudioClip SFX_GIANT_COIN_FALLING;

	public AudioClip SFX_GIANT_COIN_LANDING;

	public AudioClip SFX_NEW_COIN_LANDING_A;

	public AudioClip SFX_NEW_COIN_LANDING_B;

	public AudioClip SFX_NEW_COIN_LANDING_C;

	public AudioClip SFX_MANY_COINS_CLANGING;

	public AudioClip SFX_MAX_COINS_PLACED;

	public AudioClip SFX_NEW_PRIZE_APPEARS;

	public AudioClip SFX_CANT_SELL;

	public AudioClip SFX_COIN_REGENERATING;

	public AudioClip SFX_PRIZE_RECIEVED;

	public AudioClip SFX_COLLECTION_RELOCKED;

	public AudioClip SFX_GUTTER_PRIZE;

	public AudioClip SFX_COLLECTION_UNLOCKED;

	public AudioClip SFX_FIREWORKS;

	public AudioClip SFX_DRAGON_BREATH;

	public AudioClip SFX_DRAGON_FALL;

	public AudioClip SFX_WATER_SPLASH_A;

	public AudioClip SFX_WATER_SPLASH_B;

	public AudioClip SFX_NINJA_POOF;

	public AudioClip SFX_TRAP_DOOR;

	public AudioClip SFX_COIN_GIFT;

	public AudioClip SFX_LEVEL_UP;

	public virtual void Awake()
	{
		// The field is static, so if several instances exist, the last one to awake is the one
		// stored.
		GameState.sound_script = this;
	}

	/// <summary>
	/// Names are compared exactly and case-sensitively; an unknown name plays nothing and raises no
	/// error.
	/// </summary>
	public virtual void play_menu_sfx(string name_string)
	{
		// The flag is read on every call, so a change to GameState.sound_is_on takes effect on the
		// next sound without touching the volume.
		if (GameState.sound_is_on != 0)
		{
			if (name_string == "sell")
			{
				AUDIO_SOURCE.PlayOneShot(SFX_SELL);
			}
			else if (name_string == "coin_gift")
			{
				AUDIO_SOURCE.PlayOneShot(SFX_COIN_GIFT);
			}
			else if (name_string == "level_up")
			{
				AUDIO_SOURCE.PlayOneShot(SFX_LEVEL_UP);
			}
			else if (name_string == "max_coins_placed")
			{
				AUDIO_SOURCE.PlayOneShot(SFX_MAX_COINS_PLACED);
			}
			else if (name_string == "cant_sell")
			{
				AUDIO_SOURCE.PlayOneShot(SFX_CANT_SELL);
			}
			else if (name_string == "collection_relocked")
			{
				AUDIO_SOURCE.PlayOneShot(SFX_COLLECTION_RELOCKED);
			}
			else if (name_string == "collection_unlocked")
			{
				AUDIO_SOURCE.PlayOneShot(SFX_COLLECTION_UNLOCKED);
			}
		}
	}

	public virtual void play_collision_sfx(string name_string)
	{
		if (GameState.sound_is_on != 0)
		{
			if (name_string == "new_coin")
			{
				// The integer Range excludes its upper bound, so this yields 1, 2 or 3 with equal
				// odds, and one of the three branches always plays.
				int drop_sound = UnityEngine.Random.Range(1, 4);
				if (drop_sound == 1)
				{
					AUDIO_SOURCE.PlayOneShot(SFX_COIN_DROP_1);
				}
				else if (drop_sound == 2)
				{
					AUDIO_SOURCE.PlayOneShot(SFX_COIN_DROP_2);
				}
				else if (drop_sound == 3)
				{
					AUDIO_SOURCE.PlayOneShot(SFX_COIN_DROP_3);
				}
			}
			else if (name_string == "coin_side_drop")
			{
				AUDIO_SOURCE.PlayOneShot(SFX_COIN_SIDE_DROP);
			}
			else if (name_string == "giant_coin_landing")
			{
				AUDIO_SOURCE.PlayOneShot(SFX_GIANT_COIN_LANDING);
			}
			else if (name_string == "many_coins_clanging")
			{
				AUDIO_SOURCE.PlayOneShot(SFX_MANY_COINS_CLANGING);
			}
			else if (name_string == "new_coin_landing_a")
			{
				AUDIO_SOURCE.PlayOneShot(SFX_NEW_COIN_LANDING_A);
			}
			else if (name_string == "new_coin_landing_b")
			{
				AUDIO_SOURCE.PlayOneShot(SFX_NEW_COIN_LANDING_B);
			}
			else if (name_string == "new_coin_landing_c")
			{
				AUDIO_SOURCE.PlayOneShot(SFX_NEW_COIN_LANDING_C);
			}
			else if (name_string == "water_splash_a")
			{
				AUDIO_SOURCE.PlayOneShot(SFX_WATER_SPLASH_A);
			}
			else if (name_string == "water_splash_b")
			{
				AUDIO_SOURCE.PlayOneShot(SFX_WATER_SPLASH_B);
			}
		}
	}

	/// <summary>
	/// Names must match exactly, including the prize_recieved spelling that selects
	/// SFX_PRIZE_RECIEVED.
	/// </summary>
	public virtual void play_character_sfx(string name_string)
	{
		if (GameState.sound_is_on != 0)
		{
			if (name_string == "barriers")
			{
				AUDIO_SOURCE.PlayOneShot(SFX_BARRIERS);
			}
			else if (name_string == "barriers_down")
			{
				AUDIO_SOURCE.PlayOneShot(SFX_BARRIERS_DOWN);
			}
			else if (name_string == "fireworks")
			{
				AUDIO_SOURCE.PlayOneShot(SFX_FIREWORKS);
			}
			else if (name_string == "create_special_coin")
			{
				AUDIO_SOURCE.PlayOneShot(SFX_CREATE_SPECIAL_COIN);
			}
			else if (name_string == "create_ninja_coin")
			{
				// The name differs from the clip's: create_ninja_coin plays the ninja poof clip.
				AUDIO_SOURCE.PlayOneShot(SFX_NINJA_POOF);
			}
			else if (name_string == "giant_coin_falling")
			{
				AUDIO_SOURCE.PlayOneShot(SFX_GIANT_COIN_FALLING);
			}
			else if (name_string == "new_prize_appears")
			{
				AUDIO_SOURCE.PlayOneShot(SFX_NEW_PRIZE_APPEARS);
			}
			else if (name_string == "coin_regenerating")
			{
				AUDIO_SOURCE.PlayOneShot(SFX_COIN_REGENERATING);
			}
			else if (name_string == "prize_recieved")
			{
				AUDIO_SOURCE.PlayOneShot(SFX_PRIZE_RECIEVED);
			}
			else if (name_string == "gutter_prize")
			{
				AUDIO_SOURCE.PlayOneShot(SFX_GUTTER_PRIZE);
			}
			else if (name_string == "dragon_breath")
			{
				AUDIO_SOURCE.PlayOneShot(SFX_DRAGON_BREATH);
			}
			else if (name_string == "dragon_fall")
			{
				AUDIO_SOURCE.PlayOneShot(SFX_DRAGON_FALL);
			}
			else if (name_string == "trap_door")
			{
				AUDIO_SOURCE.PlayOneShot(SFX_TRAP_DOOR);
			}
		}
	}

	public virtual void enable_audio()
	{
		// Volume is separate from GameState.sound_is_on: at volume 0 the play methods still call
		// PlayOneShot, and the sounds are silent.
		AUDIO_SOURCE.volume = 1f;
	}

	public virtual void disable_audio()
	{
		AUDIO_SOURCE.volume = 0f;
	}
}
