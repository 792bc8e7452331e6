/// <summary>
/// Handles objects that enter a side gutter trigger. Coins add to the player pan's bonus count
/// according to their type. A coin or trinket is then either passed on to the pan player's trigger
/// handler when a collection bonus says to save it, or removed with a sound. Dragon trinkets that
/// are removed also enable a static dragon. Regular coins that fall in the gutter are tallied in a
/// static counter, which get_guttered_coins reads and clears.
/// </summary>
[System.Serializable]
public class Pan_Carnie : UnityEngine.MonoBehaviour
{
    private int m_gutter_count;
    
    private float m_gutter_message_duration;
    
    [UnityEngine.SerializeField]
    private UnityEngine.GameObject StaticDragon;
    
    [System.NonSerialized]
    private static int m_guttered_coins;
    
    public Pan_Carnie()
    {
        m_gutter_message_duration = 3;
    }
    
    public virtual void OnTriggerEnter(UnityEngine.Collider other_collider)
    {
        UnityEngine.GameObject other_gameObject = other_collider.gameObject;
        Coin coin_script = ((Coin)other_gameObject.GetComponent(typeof(Coin)));
        if (coin_script)
        {
            // Type 0 coins score 2 and are the only coins added to the guttered tally.
            if (coin_script.m_coin_type == 0)
            {
                GameState.pan_player_script.Increase_Bonus_Count(2);
                m_guttered_coins++;
            }
            else
            {
                // Silver coins score 5, and any other non-zero type scores 15.
                if (coin_script.m_coin_type == GameState.spawner_script.COIN_PREFAB_INDEX_SILVER)
                {
                    GameState.pan_player_script.Increase_Bonus_Count(5);
                }
                else
                {
                    GameState.pan_player_script.Increase_Bonus_Count(15);
                }
            }
            // Type 0 coins are always removed. A silver or purple coin passes true to the save
            // check. A saved coin goes to the pan's own handler after its bonus has already been
            // added here.
            if (coin_script.m_coin_type != 0 && CollectionBonus.Get_Should_Save_Special_Coin_From_Side(coin_script.m_coin_type == GameState.spawner_script.COIN_PREFAB_INDEX_SILVER || coin_script.m_coin_type == GameState.spawner_script.COIN_PREFAB_INDEX_PURPLE))
            {
                GameState.pan_player_script.OnTriggerEnter(other_collider);
            }
            else
            {
                GameState.spawner_script.Remove_Coin(other_gameObject);
                GameState.sound_script.play_collision_sfx("coin_side_drop");
            }
        }
        else
        {
            if (other_gameObject.tag == "Trinket")
            {
                if (CollectionBonus.Get_Should_Save_Prize_From_Side())
                {
                    GameState.pan_player_script.OnTriggerEnter(other_collider);
                }
                else
                {
                    GameState.pan_player_script.Increase_Bonus_Count(20);
                    // A Subcollider has already scored 20 but returns before the sound and
                    // removal.
                    if (other_gameObject.name == "Subcollider")
                    {
                        return;
                    }
                    GameState.sound_script.play_character_sfx("gutter_prize");
                    GameState.collections_manager_script.Remove_Trinket_From_Play(other_gameObject);
                    // Clone names of the two dynamic dragon variants.
                    if (other_gameObject.name == "Dragon_Dynamic(Clone)" || other_gameObject.name == "Dragon_Dynamic_Easy(Clone)")
                    {
                        if (!StaticDragon)
                        {
                            UnityEngine.Debug.Log("Static dragon not assigned.");
                        }
                        else
                        {
                            // Enables the static dragon, then calls StartSpawn(false) only if it
                            // has a DragonStaticBehavior.
                            StaticDragon.active = true;
                            if ((DragonStaticBehavior)StaticDragon.GetComponent(typeof(DragonStaticBehavior)))
                            {
                                ((DragonStaticBehavior)StaticDragon.GetComponent(typeof(DragonStaticBehavior))).StartSpawn(false);
                            }
                        }
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Returns the tally since the last call and resets it, so 4 coins give 4 now and 0 on an
    /// immediate second call.
    /// </summary>
    public static int get_guttered_coins()
    {
        int guttered_coins = m_guttered_coins;
        m_guttered_coins = 0;
        return guttered_coins;
    }
    
    public virtual void Main()
    {
    }
}
