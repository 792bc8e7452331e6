/*
 * Manages one prize collection on the collections screen. The count of each prize lives in
 * PlayerPrefs, under a key built from GameState.game_type, "_collectable", the collection index
 * and the prize index. The collection's tier is the lowest of those counts, capped at MAX_TIER.
 * Update_Tier_Status recomputes the tier after a sale, switches the lock or tier icon, stores the
 * tier under the collection's bonus key and has CollectionBonus reapply the matching bonus.
 * Set_Messages picks that key and the texts from COLLECTION_TYPE, so it has to run before the key
 * is used. Dragons stay locked until all three Sign sets have a tier above zero, and the Sign
 * collections refresh the Dragons lock icons when their own tier leaves or returns to zero.
 */
using System.Collections;
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class Collection : MonoBehaviour
{
    public int m_collection_index=0; // set in editor
    /// <summary>
    /// Index, into A_COLLECTABLES_TEXT and A_TRINKET_PREFABS, of the prize last clicked.
    /// Clicked_Collectable sets it, and Sell_Trinket, Selling_Will_Lock_Bonus and
    /// change_text_color_white read it. It is not saved, so it starts at 0 in each session.
    /// </summary>
    [NonSerialized]
    public int m_object_on_display_index;

    /// <summary>
    /// Coins paid for one sold prize. The value is also quoted in the sell message that
    /// Set_Messages builds, so a change shows only after Set_Messages runs again.
    /// </summary>
    public int TRINKET_VALUE = 0;

    /// <summary>
    /// One text per prize, in prize-index order. Its length is the number of prizes this collection
    /// scans, and A_TRINKET_PREFABS is indexed in parallel with it.
    /// </summary>
    public TextMesh[] A_COLLECTABLES_TEXT;
    public string COLLECTION_TYPE;
    public string m_bonus_message;
    string m_sell_message;

    public GameObject[] A_TRINKET_PREFABS;

    public float BEST_VISIBILITY_POS_Y;

    public GameObject OBJ_LOCK;

    /// <summary>
    /// PlayerPrefs key that holds this collection's tier; it is the same key Get_Tier reads. Only
    /// Set_Messages assigns it. DynamicDragon, Luggage and Backpack never get one, and a call made
    /// while the machine is locked leaves it unchanged.
    /// </summary>
    string m_bonus_pref_string;
    /// <summary>
    /// Highest tier. Update_Tier_Status caps the lowest prize count here, so the tiers it sets run
    /// from 0 to 6, and they index TEXTURE_LOCK_AND_TIERS.
    /// </summary>
    int MAX_TIER = 6;

    /// <summary>
    /// Collection index of the first Sign set. Get_Signs_Collected scans this index and the next
    /// two, which are 6, 7 and 8.
    /// </summary>
    int SIGNS_A_SET_INDEX = 6;
    




    /// <summary>
    /// Dragons rebuild their messages first, because their text includes the lock state and the
    /// current Sign count.
    /// </summary>
    public virtual string Get_Bonus_Message()
    {
        if (COLLECTION_TYPE == "Dragons")
            Set_Messages();
 
        // A locked collection puts the shared line-2 text higher, at y 0.141, than an unlocked
        // one, at 0.098. Only Dragons can be locked, and the collection that asks last decides the
        // position.
        if (These_Prizes_Are_Locked())
        {
            Vector3 message_position = GameState.collections_manager_script.TEXT_LINE_2_BONUS_MESSAGE.transform.localPosition;
			message_position.y = 0.141f;
			GameState.collections_manager_script.TEXT_LINE_2_BONUS_MESSAGE.transform.localPosition = message_position;
        }    	
        else
        {
            Vector3 message_position = GameState.collections_manager_script.TEXT_LINE_2_BONUS_MESSAGE.transform.localPosition;
			message_position.y = 0.098f;
			GameState.collections_manager_script.TEXT_LINE_2_BONUS_MESSAGE.transform.localPosition = message_position;
        }    	


        return m_bonus_message;
    }

    /// <summary>
    /// Dragons rebuild the text for the same reason as in Get_Bonus_Message. Other types return
    /// what Set_Messages last set, which is null until Start has run it.
    /// </summary>
    public virtual string Get_Sell_Message()
    {
        if (COLLECTION_TYPE == "Dragons")
            Set_Messages();

        return m_sell_message;
    }

    /// <summary>
    /// Unity runs this as a coroutine. Render queue 4000 draws the lock icon after the geometry and
    /// transparent queues. The messages, the bonus key and the tier icon are set only after a
    /// one-second wait, so calls made before then find them unset.
    /// </summary>
    public virtual IEnumerator Start()
    {

        if (OBJ_LOCK.renderer)
            OBJ_LOCK.renderer.material.renderQueue = 4000;

        yield return new WaitForSeconds(1);
        
        Set_Messages();
        Switch_Tier_Icon(Get_Tier());

        Lock_Unlock_Dragons();
    }

    /// <summary>
    /// Only Dragons act here. When locked, this shows every shared dragon lock icon in render queue
    /// 5000, above this collection's lock at 4000; when unlocked, it hides them all.
    /// </summary>
    public virtual void Lock_Unlock_Dragons()
    {
        if (COLLECTION_TYPE == "Dragons")
            if (These_Prizes_Are_Locked())
            {
                for (int i=0; i<GameState.collections_manager_script.OBJ_DRAGON_LOCK_ICONS.Length; i++)
                {
                    GameState.collections_manager_script.OBJ_DRAGON_LOCK_ICONS[i].active = true;
                    GameState.collections_manager_script.OBJ_DRAGON_LOCK_ICONS[i].renderer.material.renderQueue = 5000;
                }
            }
            else
            {
                for (int i=0; i<GameState.collections_manager_script.OBJ_DRAGON_LOCK_ICONS.Length; i++)
                    GameState.collections_manager_script.OBJ_DRAGON_LOCK_ICONS[i].active = false;
            }
    }

    /// <summary>
    /// Only the three Sign collections act here. StartCoroutine runs this only up to its wait, so
    /// the Dragons check happens after Update_Tier_Status has saved the new Sign tier that
    /// These_Prizes_Are_Locked reads.
    /// </summary>
    public virtual IEnumerator Dragons_Update()
    {
        if (COLLECTION_TYPE == "SignsA" || COLLECTION_TYPE == "SignsB" || COLLECTION_TYPE == "SignsC")
        {
            yield return new WaitForSeconds(0.01f);
            GameState.collections_manager_script.COLLECTIONS_ARRAY[GameState.collections_manager_script.Get_Dragons_Index()].Lock_Unlock_Dragons();
        }
    }

    /// <summary>
    /// After 0.1 seconds, parents the lock icon to this collection, so from then on the icon moves
    /// with it.
    /// </summary>
    public virtual IEnumerator Attach_Lock_Icon()
    {
        yield return new WaitForSeconds(0.1f);
        OBJ_LOCK.transform.parent = transform;
    }

    /// <summary>
    /// The tier indexes the shared texture array, so that array needs an entry for every tier up to
    /// MAX_TIER. Nothing changes when the lock object has no renderer.
    /// </summary>
    public virtual void Switch_Tier_Icon(int tier)
    {
        if (OBJ_LOCK.renderer)
            OBJ_LOCK.renderer.material.mainTexture = GameState.collections_manager_script.TEXTURE_LOCK_AND_TIERS[tier];
    }

    /// <summary>
    /// The tier is the lowest count over all prizes, capped at MAX_TIER. Example: counts 3, 1 and 4
    /// with a stored tier of 2 give 1, so the icon drops to tier 1 after half a second. Counts 2, 2
    /// and 5 with a stored tier of 0 raise the tier to 2 and start the Dragons refresh. The method
    /// always returns true.
    /// </summary>
    public virtual bool Update_Tier_Status()
    {
        int tier = Get_Tier();

        // Key for prize 0. Keys join the game type, "_collectable", the collection index and the
        // prize index with no separator, so collection 3, prize 0 in Japan reads
        // "Japan_collectable30".
        int lowest_count = sTools.Get_Pref(GameState.game_type + "_collectable" + m_collection_index + "0", 0);

        for (int i=1; i<A_COLLECTABLES_TEXT.Length; i++)
        {
            int prize_count = sTools.Get_Pref(GameState.game_type + "_collectable" + m_collection_index + i, 0);

            if (prize_count < lowest_count)
                lowest_count = prize_count;
        }

        // There is no tier above MAX_TIER, so counts of 7 or more still give tier 6.
        if (lowest_count > MAX_TIER)
            lowest_count = MAX_TIER;

        // Only a tier that falls to 0 or rises from 0 can change whether Dragons are locked, so
        // only those two cases refresh the Dragons lock icons.
        if (tier > lowest_count)
        {
            StartCoroutine_Auto(Drop_Tier( lowest_count ));

            if (lowest_count==0)
                StartCoroutine_Auto(Dragons_Update());
        }
        else if (lowest_count > tier)
        {
            Raise_Tier(lowest_count);

            if (tier==0)
                StartCoroutine_Auto(Dragons_Update());
        }

        // Stored on every call, even when the tier is unchanged. It is stored before
        // Apply_Collection_Bonus and the increase event run, so both run after the new tier is
        // saved.
        PlayerPrefs.SetInt(m_bonus_pref_string, lowest_count);
        Apply_Collection_Bonus(lowest_count);
        // Raise_Tier has already sent the will-increase event; this sends the increased event that
        // follows it.
        if (lowest_count > tier)
            CollectionBonus.On_Collection_Tier_Increased();

        return true;
    }

    /// <summary>
    /// A zero count leaves the previous text as it is.
    /// </summary>
    public virtual void Update_Prize_Count(int prize, int new_value)
    {
        if (new_value > 0)
            A_COLLECTABLES_TEXT[prize].text = "x" + new_value;
    }

    /// <summary>
    /// Shows the lower tier's icon and plays the relock sound only after the half-second wait.
    /// </summary>
    public virtual IEnumerator Drop_Tier(int new_tier)
    {
        yield return new WaitForSeconds(0.5f);//wait until prize window disappears
        Switch_Tier_Icon(new_tier);
        GameState.sound_script.play_menu_sfx("collection_relocked");
    }

    /// <summary>
    /// Sends the will-increase event, then hands the unlock display for this collection and the new
    /// tier to a coroutine on the collections manager. Update_Tier_Status saves the tier itself.
    /// </summary>
    public virtual void Raise_Tier(int tier)
    {
        CollectionBonus.On_Collection_Tier_Will_Increase();

        StartCoroutine_Auto(GameState.collections_manager_script.Unlocking_Display(m_collection_index, tier));
    }

    /// <summary>
    /// Sells one of the displayed prize. With a positive count, it lowers the saved count and its
    /// text by one and pays TRINKET_VALUE coins; at zero, it only plays the refusal sound. Either
    /// way the tier is recomputed, so selling the scarcest prize can drop it.
    /// </summary>
    public virtual void Sell_Trinket()
    {
        bool locking_bonus = Selling_Will_Lock_Bonus();

        string key = GameState.game_type +"_collectable" + m_collection_index + m_object_on_display_index;

        int count = sTools.Get_Pref(key, 0);

        if (count > 0)
        {
            GameState.sound_script.play_menu_sfx("sell");

            count--;
            PlayerPrefs.SetInt(key, count);
            A_COLLECTABLES_TEXT[m_object_on_display_index].text = "x" + count;

            // The coins are added by a coroutine on the player script, so the payout can finish
            // after this method returns.
            StartCoroutine_Auto(GameState.pan_player_script.Add_Coin_To_Player(TRINKET_VALUE, true));
        }
        else
            GameState.sound_script.play_menu_sfx("cant_sell");

        Update_Tier_Status();
    }


    /// <summary>
    /// Hides the selection box and turns the selected prize text white again, undoing the black
    /// highlight from Clicked_Collectable.
    /// </summary>
    public virtual void Unclick_Collectable()
    {
        GameState.collections_manager_script.Hide_Prize_Selection_Box();
        change_text_color_white();
    }

    public virtual void change_text_color_white()
    {
		A_COLLECTABLES_TEXT[m_object_on_display_index].renderer.material.color = Color.white;
    }


    /// <summary>
    /// Selects the prize whose text object was clicked; if none matches, the previous selection
    /// stays. It highlights that text black in render queue 3400, places the selection box on it
    /// and shows the sell text. A locked collection, which can only be Dragons, hides the sell
    /// button. Returns the prefab at the same index.
    /// </summary>
    public virtual GameObject Clicked_Collectable(GameObject clicked_object)
    {
		for( int i=0; i<A_COLLECTABLES_TEXT.Length; i++)
		{
			if (clicked_object == A_COLLECTABLES_TEXT[i].gameObject)
			{
				m_object_on_display_index = i;
				break;
			}
		}

        GameState.collections_manager_script.Unlick_Bonus_Icon_If_Needed();

		A_COLLECTABLES_TEXT[m_object_on_display_index].renderer.material.color = Color.black;
        A_COLLECTABLES_TEXT[m_object_on_display_index].renderer.material.renderQueue = 3400;

        GameState.collections_manager_script.Show_Prize_Selection_Box(A_COLLECTABLES_TEXT[m_object_on_display_index].transform.position);

        GameState.collections_manager_script.Set_Sell_Display_Text(Get_Sell_Message());

        if (These_Prizes_Are_Locked())
            GameState.collections_manager_script.OBJ_B_SELL.active = false;

		return A_TRINKET_PREFABS[m_object_on_display_index];
    }

    /// <summary>
    /// True when selling the displayed prize would lower the tier. Its count must equal the lowest
    /// count, and that count must be at most MAX_TIER, because above the cap the tier would not
    /// change. Example: with counts 2, 2 and 5, showing prize 0 gives true, while showing prize 2
    /// gives false because 5 is not the lowest.
    /// </summary>
    public virtual bool Selling_Will_Lock_Bonus()
    {
		int lowest_prize_count = Lowest_Prize_Count();

        if (sTools.Get_Pref(GameState.game_type +"_collectable" + m_collection_index + m_object_on_display_index, 0) == lowest_prize_count
            && lowest_prize_count <= MAX_TIER)
        {   
            // now make sure no prize counts less than one
            for(int i=0; i<A_COLLECTABLES_TEXT.Length; i++)
            {
                if (  sTools.Get_Pref(GameState.game_type +"_collectable" + m_collection_index + i, 0) < 1 )
                    return false;
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// The same minimum as in Update_Tier_Status, but without the MAX_TIER cap.
    /// </summary>
    public virtual int Lowest_Prize_Count()
    {
        int lowest_prize_count = sTools.Get_Pref(GameState.game_type +"_collectable" + m_collection_index + 0, 0);

        for( int i=1; i<A_COLLECTABLES_TEXT.Length; i++)
        {
            int prize = sTools.Get_Pref(GameState.game_type +"_collectable" + m_collection_index + i, 0);

            if (prize < lowest_prize_count)
                lowest_prize_count = prize;
        }

        return lowest_prize_count;
    }

    /// <summary>
    /// Reads the saved tier under the key that Set_Messages assigns to the same type.
    /// DynamicDragon, Luggage and Backpack have no tier and give 0, and an unknown type logs a
    /// warning and gives 0.
    /// </summary>
    public virtual int Get_Tier()
    {
        int tier=0;

        if (COLLECTION_TYPE == "Rabbits")
            tier = sTools.Get_Pref("rabbits_cbonus", 0);
        else if (COLLECTION_TYPE == "Japanese")
            tier = sTools.Get_Pref("japanese_cbonus", 0);
        else if (COLLECTION_TYPE == "Lanterns")
            tier = sTools.Get_Pref("lanterns_cbonus", 0);
        else if (COLLECTION_TYPE == "Fireworks")
            tier = sTools.Get_Pref("fireworks_cbonus", 0);
        else if (COLLECTION_TYPE == "Fans")
            tier = sTools.Get_Pref("fans_cbonus", 0);
        else if (COLLECTION_TYPE == "Dragons")
            tier = sTools.Get_Pref("dragons_cbonus", 0);
        else if (COLLECTION_TYPE == "SignsA")
            tier = sTools.Get_Pref("signsa_cbonus", 0);
        else if (COLLECTION_TYPE == "SignsB")
            tier = sTools.Get_Pref("signsb_cbonus", 0);
        else if (COLLECTION_TYPE == "SignsC")
            tier = sTools.Get_Pref("signsc_cbonus", 0);
        else if (COLLECTION_TYPE == "DynamicDragon")
            tier = 0;
        else if (COLLECTION_TYPE == "Luggage")
            tier = 0;
        else if (COLLECTION_TYPE == "Dress")
            tier = sTools.Get_Pref("dress_cbonus", 0);
        else if (COLLECTION_TYPE == "Monster")
            tier = sTools.Get_Pref("monster_cbonus", 0);
        else if (COLLECTION_TYPE == "BonsaiTree")
            tier = sTools.Get_Pref("bonsai_tree_cbonus", 0);
        else if (COLLECTION_TYPE == "Sumo")
            tier = sTools.Get_Pref("sumo_cbonus", 0);
        else if (COLLECTION_TYPE == "Pagoda")
            tier = sTools.Get_Pref("pagoda_cbonus", 0);
        else if (COLLECTION_TYPE == "Ships")
            tier = sTools.Get_Pref("ships_cbonus", 0);
        else if (COLLECTION_TYPE == "Sushi")
            tier = sTools.Get_Pref("sushi_cbonus", 0);
        else if (COLLECTION_TYPE == "Armor")
            tier = sTools.Get_Pref("armor_cbonus", 0);
        else if (COLLECTION_TYPE == "Ninja")
            tier = sTools.Get_Pref("ninja_cbonus", 0);
        else if (COLLECTION_TYPE == "Origami")
            tier = sTools.Get_Pref("origami_cbonus", 0);
        else if (COLLECTION_TYPE == "Backpack")
            tier = 0;
        else if (COLLECTION_TYPE == "Italy")
            tier = sTools.Get_Pref("italy_cbonus", 0);
        else if (COLLECTION_TYPE == "Spain")
            tier = sTools.Get_Pref("spain_cbonus", 0);
        else if (COLLECTION_TYPE == "Scotland")
            tier = sTools.Get_Pref("scotland_cbonus", 0);
        else if (COLLECTION_TYPE == "England")
            tier = sTools.Get_Pref("england_cbonus", 0);
        else if (COLLECTION_TYPE == "Switzerland")
            tier = sTools.Get_Pref("switzerland_cbonus", 0);
        else if (COLLECTION_TYPE == "Germany")
            tier = sTools.Get_Pref("germany_cbonus", 0);
        else if (COLLECTION_TYPE == "Ireland")
            tier = sTools.Get_Pref("ireland_cbonus", 0);
        else if (COLLECTION_TYPE == "France")
            tier = sTools.Get_Pref("france_cbonus", 0);
        else if (COLLECTION_TYPE == "Netherlands")
            tier = sTools.Get_Pref("netherlands_cbonus", 0);
        else
        {
            Debug.LogWarning( "No prize set found: " + COLLECTION_TYPE );
            tier = 0;
        }
       return tier;
    }


    /// <summary>
    /// Maps the collection type to the CollectionBonus setter for its kind of bonus. Dragons,
    /// Monster and Switzerland choose their setter by CollectionBonus.use_new_bonus_values. Types
    /// with no branch, such as DynamicDragon, Luggage and Backpack, apply nothing.
    /// </summary>
    public virtual void Apply_Collection_Bonus(int completed_value)
    {
		if (COLLECTION_TYPE == "Rabbits" ||
			COLLECTION_TYPE == "Dress" ||
			COLLECTION_TYPE == "Scotland")
			CollectionBonus.Set_Current_Drop_Frequency_Index();
		else if (COLLECTION_TYPE == "Japanese" ||
			COLLECTION_TYPE == "Pagoda" ||
			COLLECTION_TYPE == "France" )
			CollectionBonus.Set_Current_Barrier_Duration_Index();
		else if (COLLECTION_TYPE == "Lanterns" ||
			COLLECTION_TYPE == "BonsaiTree" ||
			COLLECTION_TYPE == "Italy" )
			CollectionBonus.Set_Current_Coin_Shower_Index();
		else if (COLLECTION_TYPE == "Fireworks" ||
			COLLECTION_TYPE == "Sumo" ||
			COLLECTION_TYPE == "England" )
			CollectionBonus.Set_Current_Special_Coin_Value_Index();
		else if (COLLECTION_TYPE == "Fans" ||
			COLLECTION_TYPE == "Ships" ||
			COLLECTION_TYPE == "Spain" )
			CollectionBonus.Set_Chance_To_Save_Prize_And_Special_Coins_Index();
		else if (COLLECTION_TYPE == "Dragons" ||
			COLLECTION_TYPE == "Monster" ||
			COLLECTION_TYPE == "Switzerland" )
        {
            if (CollectionBonus.use_new_bonus_values)
                CollectionBonus.Set_Chance_To_Save_Prize_And_Special_Coins_Index();
            else
			    CollectionBonus.Set_Current_Coin_Regeneration_Limit_Index(false);
        }
		else if (COLLECTION_TYPE == "SignsA" )
			CollectionBonus.Set_Coin_Regeneration_Index();
		else if ( COLLECTION_TYPE == "SignsB" )
			CollectionBonus.Set_Coin_Regeneration_Index();
		else if ( COLLECTION_TYPE == "SignsC" )
			CollectionBonus.Set_Coin_Regeneration_Index();
		else if (COLLECTION_TYPE == "Sushi" ||
			COLLECTION_TYPE == "Germany" )
			CollectionBonus.Set_Coin_Regeneration_Index();
		else if (COLLECTION_TYPE == "Armor" ||
			COLLECTION_TYPE == "Ireland" )
			CollectionBonus.Set_Current_XP_Bonus_Value();
		else if (COLLECTION_TYPE == "Netherlands" ||
			COLLECTION_TYPE == "Origami" )
			CollectionBonus.Set_Giant_Coin_Bonus_Coins();
		else if (COLLECTION_TYPE == "Ninja")
			CollectionBonus.Set_Silver_Or_Ninja_Coin_Chance_Bonus_Value();

    }

    /// <summary>
    /// A locked Japan or Europe machine replaces only the bonus message and skips every other
    /// branch, so the bonus key and the sell message stay as they were. Otherwise each type sets
    /// its bonus key, its bonus text and a sell text built with TRINKET_VALUE. Some bonus texts
    /// depend on CollectionBonus.use_new_bonus_values, the Dragons text depends on their lock
    /// state, and DynamicDragon, Luggage and Backpack set nothing.
    /// </summary>
    public virtual void Set_Messages()
    {
        if (GameState.m_machine_is_locked && GameState.game_type == "Japan")
            m_bonus_message = "Collect the Ticket to Japan, Luggage,\n and Passport in the China machine\n to unlock the Japan machine!";
        else if (GameState.m_machine_is_locked && GameState.game_type == "Europe")
            m_bonus_message = "Collect the Ticket to Europe, Backpack,\n and Passport in the Japan machine\n to unlock the Europe machine!";
        else if (COLLECTION_TYPE == "Rabbits")
        {
            m_bonus_pref_string = "rabbits_cbonus";
            m_bonus_message = "Special Coins and Prizes appear\nmore often. Higher tiers make\nthem appear even more often.";
            m_sell_message = "Sell 1 Rabbit for " + TRINKET_VALUE + " Coins.";
        }
        else if (COLLECTION_TYPE == "Japanese")
        {
            m_bonus_pref_string = "japanese_cbonus";
            m_bonus_message = "Receive a ticket to Japan, and\n Coin Walls stay up longer.\nHigher tiers make Coin Walls\nstay up even longer.";
            m_sell_message = "Sell 1 Japanese Prize for " + TRINKET_VALUE + " Coins.";
			
        }
        else if (COLLECTION_TYPE == "Lanterns")
        {
            m_bonus_pref_string = "lanterns_cbonus";
            m_bonus_message = "Increase Coin Shower Coin\namount. Higher tiers give\neven more Coins.";
            m_sell_message = "Sell 1 Lantern for " + TRINKET_VALUE + " Coins.";
			
        }
        else if (COLLECTION_TYPE == "Fireworks")
        {
            m_bonus_pref_string = "fireworks_cbonus";
            m_sell_message = "Sell 1 Fireworks for " + TRINKET_VALUE + " Coins.";
            m_bonus_message = "Get extra Coins whenever\na Special Coin drops. Higher tiers\ngive even more Coins.";
        }
        else if (COLLECTION_TYPE == "Fans")
        {
            m_bonus_pref_string = "fans_cbonus";
            m_sell_message = "Sell 1 Fan for " + TRINKET_VALUE + " Coins.";
            if (CollectionBonus.use_new_bonus_values)
                m_bonus_message = "Sometimes you get the Speical\nCoins that fall off the sides.\nHigher tiers increase the chance.";
            else
                m_bonus_message = "Get the Prizes that fall off\nthe sides. Higher tiers also give a\nchance to save Special Coins.";
        }
        else if (COLLECTION_TYPE == "Dragons")
        {
            m_bonus_pref_string = "dragons_cbonus";

            // While the Dragons are locked, both messages show the unlock rule and the Sign count,
            // and the first bonus line object is hidden.
            if (These_Prizes_Are_Locked())
            {
                m_bonus_message = "*Dragons Locked*\nCollect at least 1 of each\nSign to unlock Dragons.\n" + Get_Signs_Collected() + " of 12 Signs collected.";
                m_sell_message = "*Dragons Locked*\nCollect at least 1 of each\nSign to unlock Dragons.\n" + Get_Signs_Collected() + " of 12 Signs collected.";
                GameState.collections_manager_script.OBJ_LINE_1_COLLECTION_BONUS.active = false;
            }
            else
            {
                if (CollectionBonus.use_new_bonus_values)
                    m_bonus_message = "Sometimes you get the prizes\nthat fall off the sides.\nHigher tiers increase the chance.";
                else
                    m_bonus_message = "Increase Coin regeneration\nlimit. Unlimited Coin\nregeneration at Tier 6.";

                m_sell_message = "Sell 1 Dragon for " + TRINKET_VALUE + " Coins.";
            }
        }
        else if (COLLECTION_TYPE == "SignsA")
        {
            m_bonus_pref_string = "signsa_cbonus";
            m_bonus_message = "Coins regenerate faster. Other\nSign Sets add to this bonus. Collect\nall 12 Signs to unlock Dragons.";
            m_sell_message = "Sell 1 Sign for " + TRINKET_VALUE + " Coins.";
			
        }
        else if (COLLECTION_TYPE == "SignsB")
        {
            m_bonus_pref_string = "signsb_cbonus";
            m_bonus_message = "Coins regenerate faster. Other\nSign Sets add to this bonus. Collect\nall 12 Signs to unlock Dragons.";
            m_sell_message = "Sell 1 Sign for " + TRINKET_VALUE + " Coins.";
			
        }
        else if (COLLECTION_TYPE == "SignsC")
        {
            m_bonus_pref_string = "signsc_cbonus";
            m_bonus_message = "Coins regenerate faster. Other\nSign Sets add to this bonus. Collect\nall 12 Signs to unlock Dragons.";
            m_sell_message = "Sell 1 Sign for " + TRINKET_VALUE + " Coins.";
			
        }
        else if (COLLECTION_TYPE == "BonsaiTree")
        {
            m_bonus_pref_string = "bonsai_tree_cbonus";
            m_bonus_message = "Increase Coin Shower Coin\namount. Higher tiers give\neven more Coins.";
            m_sell_message = "Sell 1 Bonsai Tree for " + TRINKET_VALUE + " Coins.";
        }
        else if (COLLECTION_TYPE == "Monster")
        {
            m_bonus_pref_string = "monster_cbonus";
            if (CollectionBonus.use_new_bonus_values)
                m_bonus_message = "Sometimes you get the Prizes\nthat fall off the sides.\nHigher tiers increase the chance.";
            else
                m_bonus_message = "Increase Coin regeneration\nlimit. Higher tiers increase the\nlimit even more.";
            m_sell_message = "Sell 1 Monster for " + TRINKET_VALUE + " Coins.";
			
        }
        else if (COLLECTION_TYPE == "Dress")
        {
            m_bonus_pref_string = "dress_cbonus";
            m_bonus_message = "Special Coins and Prizes appear\nmore often. Higher tiers make\nthem appear even more often.";
            m_sell_message = "Sell 1 Cosplay Girl for " + TRINKET_VALUE + " Coins.";
			

        }
        else if (COLLECTION_TYPE == "Sumo")
        {
            m_bonus_pref_string = "sumo_cbonus";
            m_bonus_message = "Get extra Coins whenever\na Special Coin drops. Higher tiers\ngive even more Coins.";
            m_sell_message = "Sell 1 Sumo Wrestler for " + TRINKET_VALUE + " Coins.";
			
        }
        else if (COLLECTION_TYPE == "Ninja")
        {
            m_bonus_pref_string = "ninja_cbonus";
            m_bonus_message = "New Coins will sometimes instantly\nchange to Ninja Coins.\nHigher tiers increase the chance.";
            m_sell_message = "Sell 1 Ninja for " + TRINKET_VALUE + " Coins.";
        }
        else if (COLLECTION_TYPE == "Ships")
        {
            m_bonus_pref_string = "ships_cbonus";
            m_bonus_message = "Receive a ticket to Europe,\nand get the Prizes that fall off\nthe sides. Higher tiers also give a\nchance to save Special Coins.";
            if (CollectionBonus.use_new_bonus_values)
                m_bonus_message = "Receive a ticket to Europe,\n and sometimes you get the Speical\nCoins that fall off the sides.\nHigher tiers increase the chance.";
            else
                m_bonus_message = "Receive a ticket to Europe,\nand get the Prizes that fall off\nthe sides. Higher tiers also give a\nchance to save Special Coins.";

            m_sell_message = "Sell 1 ship for " + TRINKET_VALUE + " Coins.";
			
        }
        else if (COLLECTION_TYPE == "Sushi")
        {
            m_bonus_pref_string = "sushi_cbonus";
            m_bonus_message = "Coins regenerate faster.\nHigher tiers give even faster\nregeneration.";

			m_sell_message = "Sell 1 Sushi for " + TRINKET_VALUE + " Coins.";
			
        }
        else if (COLLECTION_TYPE == "Armor")
        {
            m_bonus_pref_string = "armor_cbonus";
            m_bonus_message = "Receive bonus XP for Prizes\nand Special Coins.\nHigher tiers increase the XP.";
            m_sell_message = "Sell 1 Samurai Armor for " + TRINKET_VALUE + " Coins.";
			
        }
        else if (COLLECTION_TYPE == "Pagoda")
        {
            m_bonus_pref_string = "pagoda_cbonus";
            m_bonus_message = "Coin Walls stay up longer.\nHigher tiers make Coin Walls\nstay up even longer.";
            m_sell_message = "Sell 1 Pagoda for " + TRINKET_VALUE + " Coins.";
			
        }
        else if (COLLECTION_TYPE == "Origami")
        {
            m_bonus_pref_string = "origami_cbonus";
            m_bonus_message = "More new Coins will appear\nafter a Giant Coin drops.\nHigher tiers give even more Coins.";


            m_sell_message = "Sell 1 Origami for " + TRINKET_VALUE + " Coins.";
			
        }
        else if (COLLECTION_TYPE == "Italy")
        {
            m_bonus_pref_string = "italy_cbonus";
            m_bonus_message = "Increase Coin Shower Coin\namount. Higher tiers give\neven more Coins.";
            m_sell_message = "Sell 1 Italian Prize for " + TRINKET_VALUE + " Coins.";
			
        }
        else if (COLLECTION_TYPE == "Spain")
        {
            m_bonus_pref_string = "spain_cbonus";
            if (CollectionBonus.use_new_bonus_values)
                m_bonus_message = "Sometimes you get the Speical\nCoins that fall off the sides.\nHigher tiers increase the chance.";
            else
                m_bonus_message = "Get the Prizes that fall off\nthe sides. Higher tiers also give a\nchance to save Special Coins.";
            m_sell_message = "Sell 1 Spanish Prize for " + TRINKET_VALUE + " Coins.";
			
        }
        else if (COLLECTION_TYPE == "Scotland")
        {
            m_bonus_pref_string = "scotland_cbonus";
            m_bonus_message = "Special Coins and Prizes appear\nmore often. Higher tiers make\nthem appear even more often.";
            m_sell_message = "Sell 1 Scottish Prize for " + TRINKET_VALUE + " Coins.";
			
        }
        else if (COLLECTION_TYPE == "England")
        {
            m_bonus_pref_string = "england_cbonus";
            m_bonus_message = "Get extra Coins whenever\na Special Coin drops. Higher tiers\ngive even more Coins.";
            m_sell_message = "Sell 1 English Prize for " + TRINKET_VALUE + " Coins.";
			
        }
        else if (COLLECTION_TYPE == "Netherlands")
        {
            m_bonus_pref_string = "netherlands_cbonus";
            m_bonus_message = "More new Coins will appear\nafter a Giant Coin drops.\nHigher tiers give even more Coins.";
            m_sell_message = "Sell 1 Dutch Prize for " + TRINKET_VALUE + " Coins.";
			
        }
        else if (COLLECTION_TYPE == "Switzerland")
        {
            m_bonus_pref_string = "switzerland_cbonus";
            if (CollectionBonus.use_new_bonus_values)
                m_bonus_message = "Sometimes you get the Prizes\nthat fall off the sides.\nHigher tiers increase the chance.";
            else
                m_bonus_message = "Increase Coin regeneration\nlimit. Higher tiers increase the\nlimit even more.";
            m_sell_message = "Sell 1 Swiss Prize for " + TRINKET_VALUE + " Coins.";
			
        }
        else if (COLLECTION_TYPE == "Germany")
        {
            m_bonus_pref_string = "germany_cbonus";
            m_bonus_message = "Coins regenerate faster.\nHigher tiers give even faster\nregeneration.";
            m_sell_message = "Sell 1 German Prize for " + TRINKET_VALUE + " Coins.";
			
        }
        else if (COLLECTION_TYPE == "Ireland")
        {
            m_bonus_pref_string = "ireland_cbonus";
            m_bonus_message = "Receive bonus XP for Prizes\nand Special Coins.\nHigher tiers increase the XP.";
            m_sell_message = "Sell 1 Irish Prize for " + TRINKET_VALUE + " Coins.";
			
        }
        else if (COLLECTION_TYPE == "France")
        {
            m_bonus_pref_string = "france_cbonus";
            m_bonus_message = "Coin Walls stay up longer.\nHigher tiers make Coin Walls\nstay up even longer.";
            m_sell_message = "Sell 1 French Prize for " + TRINKET_VALUE + " Coins.";
			
        }
        else if (COLLECTION_TYPE == "DynamicDragon")
            return;
        else if (COLLECTION_TYPE == "Luggage")
            return;
        else if (COLLECTION_TYPE == "Backpack")
            return;
        else
            Debug.Log("Unknown collection type: " + COLLECTION_TYPE);

    }

    /// <summary>
    /// Only Dragons can be locked. They unlock once all three Sign sets have a saved tier above
    /// zero.
    /// </summary>
    public virtual bool These_Prizes_Are_Locked()
    {
        if (COLLECTION_TYPE != "Dragons")
            return false;

        if (COLLECTION_TYPE == "Dragons")
            if (sTools.Get_Pref("signsa_cbonus", 0) > 0 && 
                sTools.Get_Pref("signsb_cbonus", 0) > 0 &&
                sTools.Get_Pref("signsc_cbonus", 0) > 0)
            return false;

        return true;
    }

    /// <summary>
    /// Counts the owned prizes across the three Sign sets, collection indexes 6 to 8, reading
    /// A_COLLECTABLES_TEXT.Length prizes from each set. With 4 texts, it checks 12 keys, from
    /// "Japan_collectable60" to "Japan_collectable83" when the game type is Japan.
    /// </summary>
    public virtual int Get_Signs_Collected()
    {
        int count = 0;

        for (int j=SIGNS_A_SET_INDEX; j<SIGNS_A_SET_INDEX+3; j++)
            for (int i=0; i<A_COLLECTABLES_TEXT.Length; i++)
                if (sTools.Get_Pref(GameState.game_type +"_collectable" + j + i, 0) > 0 )
                    count++;

        return count;
    }

    public virtual void Main () {} //needed
}
