/*
 * Manages every coin on the pusher table and which list holds it. It builds the opening layout,
 * either restored from PlayerPrefs or laid out fresh, plus one-time startup coins and trinkets. It
 * also spawns coins for gifts, showers, giant-coin drops and earthquakes, turns gold coins into
 * special ones, and saves the table again. Every created coin is pushed into one of three arrays:
 * plain gold, gold with a box collider, or special. Counting, friction, earthquakes, conversion,
 * removal and saving all walk those arrays, so each spawn must register its coin and each removal
 * must go through Remove_Coin. Awake must run first because it publishes this instance as
 * GameState.spawner_script, which the startup helpers call back through.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;
using Random = UnityEngine.Random;

/// <summary>
/// Component that owns the coin arrays and spawning logic. Because Awake stores its own transform
/// as the camera transform and shakes it in Earthquake, it is expected to sit on the camera object.
/// </summary>
[Serializable]
public class Spawner : MonoBehaviour
{
    /// <summary>
    /// Gold coin prefab without a box collider. Coins made from it go into m_gold_coins_in_game,
    /// and Load_All_Coins rebuilds that array from this prefab.
    /// </summary>
    public GameObject PREFAB_GOLD_COIN;

    /// <summary>
    /// Gold coin prefab registered with using_box_collider true. Remove_Coin later finds these
    /// coins by checking for a BoxCollider, so the prefab needs one for removal to find them.
    /// </summary>
    public GameObject PREFAB_GOLD_COIN_W_BOX;

    public GameObject PREFAB_GOLD_COIN_3G;

    public GameObject PREFAB_GOLD_COIN_W_BOX_3G;

    /// <summary>
    /// Special coin prefabs. Every COIN_PREFAB_INDEX_* field, each saved coin type and the literal
    /// indices used by the startup and conversion code index into this array, so reordering it
    /// changes which coin each of those paths creates.
    /// </summary>
    public GameObject[] SPECIAL_COIN_PREFABS;

    public int COIN_PREFAB_INDEX_GOLD;

    /// <summary>
    /// The index fields below are slots in SPECIAL_COIN_PREFABS.
    /// Convert_Random_Coin_To_Random_Special builds its candidate values as 1..count, so it relies
    /// on BLUE through GC being the consecutive slots 1..6 and the XP coins following at 7 and up.
    /// </summary>
    public int COIN_PREFAB_INDEX_BLUE = 1;

    public int COIN_PREFAB_INDEX_RED = 2;

    public int COIN_PREFAB_INDEX_TEAL = 3;

    public int COIN_PREFAB_INDEX_SILVER = 4;

    public int COIN_PREFAB_INDEX_ORANGE = 5;

    public int COIN_PREFAB_INDEX_GC = 6;

    public int COIN_PREFAB_INDEX_15XP = 7;

    public int COIN_PREFAB_INDEX_30XP = 8;

    public int COIN_PREFAB_INDEX_50XP = 9;

    public int COIN_PREFAB_INDEX_75XP = 10;

    public int COIN_PREFAB_INDEX_100XP = 11;

    public int COIN_PREFAB_INDEX_GIANT = 12;

    public int COIN_PREFAB_INDEX_PURPLE = 13;

    public int COIN_PREFAB_INDEX_BRONZE = 14;

    /// <summary>
    /// Spawn point for falling giant coins. Coin_Gift also starts its coins here before overwriting
    /// x and z.
    /// </summary>
    public Transform TRANS_GIANT_COIN_SPAWN;

    public Transform TRANS_MACHINE;

    /// <summary>
    /// Base pose for gold coin spawns. Layouts add offsets to its position, and Spawn_Coins_For_3G
    /// permanently raises it by 0.02 on each call.
    /// </summary>
    public Transform TRANS_COIN_SPAWN;

    /// <summary>
    /// The four fixed positions for the first-run special coins. China uses only the first two.
    /// </summary>
    public Transform STARTUP_LOCATION_OF_SPECIAL_COIN_01;

    public Transform STARTUP_LOCATION_OF_SPECIAL_COIN_02;

    public Transform STARTUP_LOCATION_OF_SPECIAL_COIN_03;

    public Transform STARTUP_LOCATION_OF_SPECIAL_COIN_04;

    /// <summary>
    /// Collection index and trinket index of the first-run gift trinket. They are used to look up
    /// the prefab and are also pushed as a Vector2 so the trinket can be saved.
    /// </summary>
    public int STARTUP_COLLECTIONS_ARRAY_INDEX_OF_PREFAB;

    public int STARTUP_TRINKET_ARRAY_INDEX_OF_PREFAB;

    public int STARTUP_COLLECTIONS_ARRAY_INDEX_OF_PREFAB_02;

    public int STARTUP_TRINKET_ARRAY_INDEX_OF_PREFAB_02;

    public Transform STARTUP_LOCATION_OF_GIFT;

    public Transform STARTUP_LOCATION_OF_GIFT_02;

    /// <summary>
    /// This object's transform, captured in Awake. Earthquake rotates it and then restores
    /// STARTING_CAMERA_ANGLES.
    /// </summary>
    private Transform TRANS_CAMERA;

    private float INCREMENTAL_SPECIAL_SCALE = 1.08f;

    /// <summary>
    /// Scale factor applied to x and y (and to z for gifts) of special coins placed in one step:
    /// startup coins, gift coins and restored non-giant coins.
    /// </summary>
    private float SPECIAL_COIN_FINAL_SCALE = 1.25f;

    private Vector3 STARTING_CAMERA_ANGLES;

    /// <summary>
    /// Plain gold coins on the table. Entries can outlive their GameObject until a save prunes
    /// destroyed ones or Remove_Coin takes them out.
    /// </summary>
    public Array m_gold_coins_in_game = new Array();

    /// <summary>
    /// Gold coins whose prefab uses a box collider. They are kept apart from the plain list so
    /// Remove_Coin and the save keys can tell the two prefabs apart.
    /// </summary>
    public Array m_gold_coins_using_box_in_game = new Array();

    [SerializeField]
    private GameObject StaticDragon;

    [SerializeField]
    private GiantCoinAnimationController giantCoinAnimationComponent;

    /// <summary>
    /// Special coins, including giant ones. When saved, each entry's Coin.m_coin_type is stored so
    /// the matching prefab slot can be rebuilt on load.
    /// </summary>
    public Array m_special_coins_in_game = new Array();

    public GameObject NINJA_COIN_POOF_PARTICLE_FX;

    /// <summary>
    /// Per-gift-coin placement for Coin_Gift, indexed by the loop counter 0..3. The Vector2 x
    /// becomes world x and the Vector2 y becomes world z, giving an outer-high, inner-low arc.
    /// </summary>
    private Vector2[] SCE_Offsets = new Vector2[4]
    {
        new Vector2(-1f, 1.123872f),
        new Vector2(-0.35f, 0.7238717f),
        new Vector2(0.35f, 0.7238717f),
        new Vector2(1f, 1.123872f)
    };

    /// <summary>
    /// Added to each affected body's existing velocity: upward and toward negative z.
    /// </summary>
    private Vector3 EARTH_QUAKE_VELOCITY = new Vector3(0f, 1.2f, -0.95f);

    /// <summary>
    /// Bodies at or below this z get no quake push. MAX_Z_FOR_QUAKE is the reference for the
    /// per-object delay, so objects farther toward negative z are pushed later.
    /// </summary>
    private float MIN_Z_FOR_QUAKE = -2.1f;

    private float MAX_Z_FOR_QUAKE = 0.3f;

    private float QUAKE_YIELD_MULTIPLIER = 1f;

    /// <summary>
    /// Coin_Shower's first phase uses these two values as grid dimensions: 3 x 3 slots with the
    /// centre skipped gives 8 coins.
    /// </summary>
    private int COIN_ROWS_PER_SHOWER = 3;

    private int COINS_PER_SHOWER_ROW = 3;

    /// <summary>
    /// Index into m_friction_levels of the friction last applied. It starts at 0, so
    /// Setup_Gold_Coin_Friction skips work while the count stays in the first band.
    /// </summary>
    private int m_friction_level;

    /// <summary>
    /// Upper bounds on the adjusted coin count, ascending and paired by index with
    /// m_friction_values. A count below 55 maps to 0.2, below 65 to 0.15, and so on up to 100. At
    /// 100 or more, no band matches and friction is left unchanged.
    /// </summary>
    private int[] m_friction_levels = new int[5]
    {
        55,
        65,
        75,
        85,
        100
    };

    private float[] m_friction_values = new float[5]
    {
        0.2f,
        0.15f,
        0.1f,
        0.04f,
        0.01f
    };

    /// <summary>
    /// Set once special coins have been loaded or created. Both save routines skip the special-coin
    /// section until it is true. Otherwise a save that ran before loading would overwrite the
    /// stored special-coin count with the empty array's count.
    /// </summary>
    private bool m_loaded_special_coins;

    private float SPECIAL_COIN_LOADING_SPAWN_POS_Y = 0.1f;

    /// <summary>
    /// Bounds box for restored coins. Destroy_If_Out_Of_Bounds removes any loaded coin outside x in
    /// [-1.3, 1.3], y in [-0.5, 1.5] or z in [-2.4, 1.6].
    /// </summary>
    private float LOAD_MIN_X = -1.3f;

    private float LOAD_MAX_X = 1.3f;

    private float LOAD_MIN_Y = -0.5f;

    private float LOAD_MAX_Y = 1.5f;

    private float LOAD_MIN_Z = -2.4f;

    private float LOAD_MAX_Z = 1.6f;

    /// <summary>
    /// PlayerPrefs key suffixes. Every use prepends GameState.game_type and "_", so each game type
    /// keeps its own saved table.
    /// </summary>
    [NonSerialized]
    public static string TOTAL_COINS_PLAYER_PREF_KEY = "total_coins";

    [NonSerialized]
    public static string SAVED_ALL_COINS_PLAYER_PREF_KEY = "saved_all_coins";

    [NonSerialized]
    public static string SP_COINS_SAVED_PLAYER_PREF_KEY = "sp_coins_saved";

    /// <summary>
    /// Returns the first prefab whose name matches exactly, or null when none does. In that case
    /// both this method and the lookup log a message.
    /// </summary>
    public virtual GameObject GetCoinPrefab(string coinName)
    {
        int indexOfSpecialCoinPrefabFromCoinName = GetIndexOfSpecialCoinPrefabFromCoinName(coinName);
        if (indexOfSpecialCoinPrefabFromCoinName == -1)
        {
            Debug.Log("Could not retrieve prefab: " + coinName);
            return null;
        }
        return SPECIAL_COIN_PREFABS[indexOfSpecialCoinPrefabFromCoinName];
    }

    /// <summary>
    /// Linear scan by GameObject name, in array order, so with duplicate names the lower index
    /// wins. It returns -1 when nothing matches.
    /// </summary>
    public virtual int GetIndexOfSpecialCoinPrefabFromCoinName(string coinName)
    {
        int index = 0;
        while (index < SPECIAL_COIN_PREFABS.Length)
        {
            if (SPECIAL_COIN_PREFABS[index].name == coinName)
            {
                return index;
            }
            index++;
        }
        Debug.Log("Could not find coin type: " + coinName + " in the list of prefabs.");
        return -1;
    }

    /// <summary>
    /// Sums the three array lengths. Entries whose GameObject has already been destroyed still
    /// count until a save or Remove_Coin drops them.
    /// </summary>
    public virtual int Get_Total_Coins()
    {
        return m_gold_coins_in_game.length + m_gold_coins_using_box_in_game.length + m_special_coins_in_game.length;
    }

    public virtual void Awake()
    {
        // Publishes this instance as a static reference. The startup helpers call
        // Add_New_Special_Coin and the save routines through it, so they need Awake to have run
        // first.
        GameState.spawner_script = this;
        TRANS_CAMERA = transform;
        // Captured once so Earthquake can snap the camera back exactly after its relative Rotate
        // calls.
        STARTING_CAMERA_ANGLES = TRANS_CAMERA.eulerAngles;
    }

    /// <summary>
    /// Startup sequence: restore or lay out coins, restore trinkets, apply the locked-machine
    /// scenery, then, only on the first run for this game type, add the starter special coins and
    /// gifts.
    /// </summary>
    public virtual void Start_Spawner()
    {
        bool should_spawn_coins = false;
        // A saved flag of 1, written by Save_All_Coins, means a table layout exists. With 5 or
        // fewer gold coins restored, a fresh grid is spawned on top of them.
        if (sTools.Get_Pref(GameState.game_type + "_" + SAVED_ALL_COINS_PLAYER_PREF_KEY, 0) == 1)
        {
            Load_All_Coins();
            if (m_gold_coins_using_box_in_game.length + m_gold_coins_in_game.length <= 5)
            {
                should_spawn_coins = true;
            }
        }
        else
        {
            should_spawn_coins = true;
        }
        if (should_spawn_coins)
        {
            Spawn_Coins();
        }
        // Trinkets are restored after the coins, so both are in place before the locked-machine
        // setup and the first-run check below.
        GameState.collections_manager_script.Load_Trinkets_In_Game();
        // When the machine is locked, the hole fillers move to their active position and the side
        // wall animations start. Japan enables and animates both walls; Europe enables only the
        // left one.
        if (GameState.m_machine_is_locked)
        {
            if (GameState.game_type == "Japan")
            {
                GameState gameState = Camera.main.GetComponent(typeof(GameState)) as GameState;
                if (gameState)
                {
                    if (!GameState.m_machine_is_locked)
                    {
                        return;
                    }
                    Vector3 localPosition = gameState.TRANS_HOLE_FILLERS.localPosition;
                    localPosition.z = gameState.HOLE_FILLERS_ACTIVE_POSITION_Z;
                    gameState.TRANS_HOLE_FILLERS.localPosition = localPosition;
                    gameState.leftWall.SetActiveRecursively(true);
                    gameState.rightWall.SetActiveRecursively(true);
                    (gameState.leftWall.GetComponent(typeof(ManekiNekoBehavior)) as ManekiNekoBehavior).StartAnimation();
                    (gameState.rightWall.GetComponent(typeof(ManekiNekoBehavior)) as ManekiNekoBehavior).StartAnimation();
                }
            }
            else if (GameState.game_type == "Europe")
            {
                GameState gameState = Camera.main.GetComponent(typeof(GameState)) as GameState;
                if (gameState)
                {
                    if (!GameState.m_machine_is_locked)
                    {
                        return;
                    }
                    Vector3 localPosition = gameState.TRANS_HOLE_FILLERS.localPosition;
                    localPosition.x = gameState.HOLE_FILLERS_ACTIVE_POSITION_Z;
                    gameState.TRANS_HOLE_FILLERS.localPosition = localPosition;
                    gameState.leftWall.SetActiveRecursively(true);
                    (gameState.leftWall.GetComponent(typeof(GondolaBehavior)) as GondolaBehavior).StartAnimation();
                }
            }
        }
        // First-run guard per game type. The flag is written before spawning, so the starter
        // objects are created at most once for each game type.
        if (1 == sTools.Get_Pref(GameState.game_type + "_not_a_fresh_install", 0))
        {
            return;
        }
        sTools.Set_Pref(GameState.game_type + "_not_a_fresh_install", 1);
        if (GameState.game_type == "China")
        {
            SpawnStartupObjectsForChina();
        }
        else if (GameState.game_type == "Japan")
        {
            SpawnStartupObjectsForJapan();
        }
        else if (GameState.game_type == "Europe")
        {
            SpawnStartupObjectsForEurope();
        }
        else
        {
            Debug.Log("Unknown game type: " + GameState.game_type);
        }
    }

    /// <summary>
    /// Places four pre-scaled special coins (prefab slots 14, 2, 1, 3) and two gift trinkets. It
    /// then sets both loaded flags and saves coins and trinkets, so the starter layout persists
    /// right away.
    /// </summary>
    private void SpawnStartupObjectsForEurope()
    {
        // Prefab slot 14 matches the default COIN_PREFAB_INDEX_BRONZE. Here the slot is written as
        // a literal, so moving the index field does not move this coin.
        GameObject special_coin = (GameObject)Instantiate(SPECIAL_COIN_PREFABS[14], STARTUP_LOCATION_OF_SPECIAL_COIN_01.position, Quaternion.Euler(-90f, 90f, 0f));
        Vector3 localScale = special_coin.transform.localScale;
        // Scales x and then y by 1.25 in two separate writes. z keeps the prefab scale, unlike
        // Coin_Gift, which also scales z.
        localScale.x = special_coin.transform.localScale.x * SPECIAL_COIN_FINAL_SCALE;
        special_coin.transform.localScale = localScale;
        Vector3 localScale2 = special_coin.transform.localScale;
        localScale2.y = special_coin.transform.localScale.y * SPECIAL_COIN_FINAL_SCALE;
        special_coin.transform.localScale = localScale2;
        GameState.spawner_script.Add_New_Special_Coin(special_coin);
        special_coin = (GameObject)Instantiate(SPECIAL_COIN_PREFABS[2], STARTUP_LOCATION_OF_SPECIAL_COIN_02.position, Quaternion.Euler(-90f, 80f, 0f));
        Vector3 localScale3 = special_coin.transform.localScale;
        localScale3.x = special_coin.transform.localScale.x * SPECIAL_COIN_FINAL_SCALE;
        special_coin.transform.localScale = localScale3;
        Vector3 localScale4 = special_coin.transform.localScale;
        localScale4.y = special_coin.transform.localScale.y * SPECIAL_COIN_FINAL_SCALE;
        special_coin.transform.localScale = localScale4;
        GameState.spawner_script.Add_New_Special_Coin(special_coin);
        special_coin = (GameObject)Instantiate(SPECIAL_COIN_PREFABS[1], STARTUP_LOCATION_OF_SPECIAL_COIN_03.position, Quaternion.Euler(-90f, 90f, 0f));
        Vector3 localScale5 = special_coin.transform.localScale;
        localScale5.x = special_coin.transform.localScale.x * SPECIAL_COIN_FINAL_SCALE;
        special_coin.transform.localScale = localScale5;
        Vector3 localScale6 = special_coin.transform.localScale;
        localScale6.y = special_coin.transform.localScale.y * SPECIAL_COIN_FINAL_SCALE;
        special_coin.transform.localScale = localScale6;
        GameState.spawner_script.Add_New_Special_Coin(special_coin);
        special_coin = (GameObject)Instantiate(SPECIAL_COIN_PREFABS[3], STARTUP_LOCATION_OF_SPECIAL_COIN_04.position, Quaternion.Euler(-90f, 100f, 0f));
        Vector3 localScale7 = special_coin.transform.localScale;
        localScale7.x = special_coin.transform.localScale.x * SPECIAL_COIN_FINAL_SCALE;
        special_coin.transform.localScale = localScale7;
        Vector3 localScale8 = special_coin.transform.localScale;
        localScale8.y = special_coin.transform.localScale.y * SPECIAL_COIN_FINAL_SCALE;
        special_coin.transform.localScale = localScale8;
        GameState.spawner_script.Add_New_Special_Coin(special_coin);
        // Setting the flag before saving makes Save_Special_Coins_In_Game write these coins
        // instead of returning early.
        m_loaded_special_coins = true;
        GameState.spawner_script.Save_Special_Coins_In_Game();
        // Looks up the trinket prefab by collection index, then trinket index within that
        // collection.
        GameObject trinket_prefab = GameState.collections_manager_script.COLLECTIONS_ARRAY[STARTUP_COLLECTIONS_ARRAY_INDEX_OF_PREFAB].A_TRINKET_PREFABS[STARTUP_TRINKET_ARRAY_INDEX_OF_PREFAB];
        GameObject trinket = (GameObject)Instantiate(trinket_prefab, STARTUP_LOCATION_OF_GIFT.position, STARTUP_LOCATION_OF_GIFT.rotation);
        // Light mass and high drag applied to every first-run trinket, both the first and the
        // second.
        trinket.rigidbody.mass = 0.05f;
        trinket.rigidbody.drag = 3f;
        // The object array and the index array are pushed in the same order, so position k in one
        // matches position k in the other.
        GameState.collections_manager_script.a_obj_trinkets_in_play_area.Push(trinket);
        GameState.collections_manager_script.a_indices_trinkets_in_play_area.Push(new Vector2(STARTUP_COLLECTIONS_ARRAY_INDEX_OF_PREFAB, STARTUP_TRINKET_ARRAY_INDEX_OF_PREFAB));
        trinket_prefab = GameState.collections_manager_script.COLLECTIONS_ARRAY[STARTUP_COLLECTIONS_ARRAY_INDEX_OF_PREFAB_02].A_TRINKET_PREFABS[STARTUP_TRINKET_ARRAY_INDEX_OF_PREFAB_02];
        trinket = (GameObject)Instantiate(trinket_prefab, STARTUP_LOCATION_OF_GIFT_02.position, STARTUP_LOCATION_OF_GIFT_02.rotation);
        trinket.rigidbody.mass = 0.05f;
        trinket.rigidbody.drag = 3f;
        GameState.collections_manager_script.a_obj_trinkets_in_play_area.Push(trinket);
        GameState.collections_manager_script.a_indices_trinkets_in_play_area.Push(new Vector2(STARTUP_COLLECTIONS_ARRAY_INDEX_OF_PREFAB_02, STARTUP_TRINKET_ARRAY_INDEX_OF_PREFAB_02));
        // Marks trinkets as loaded so Save_Trinkets_In_Game stores them. Save_All_Coins then
        // persists the coins, but only on device generations above 2.
        GameState.collections_manager_script.m_loaded_saved_trinkets = true;
        GameState.collections_manager_script.Save_Trinkets_In_Game();
        Save_All_Coins();
    }

    /// <summary>
    /// Same sequence as the Europe setup, except the first coin uses prefab slot 13 (the default
    /// COIN_PREFAB_INDEX_PURPLE).
    /// </summary>
    private void SpawnStartupObjectsForJapan()
    {
        GameObject special_coin = (GameObject)Instantiate(SPECIAL_COIN_PREFABS[13], STARTUP_LOCATION_OF_SPECIAL_COIN_01.position, Quaternion.Euler(-90f, 90f, 0f));
        Vector3 localScale = special_coin.transform.localScale;
        localScale.x = special_coin.transform.localScale.x * SPECIAL_COIN_FINAL_SCALE;
        special_coin.transform.localScale = localScale;
        Vector3 localScale2 = special_coin.transform.localScale;
        localScale2.y = special_coin.transform.localScale.y * SPECIAL_COIN_FINAL_SCALE;
        special_coin.transform.localScale = localScale2;
        GameState.spawner_script.Add_New_Special_Coin(special_coin);
        special_coin = (GameObject)Instantiate(SPECIAL_COIN_PREFABS[2], STARTUP_LOCATION_OF_SPECIAL_COIN_02.position, Quaternion.Euler(-90f, 80f, 0f));
        Vector3 localScale3 = special_coin.transform.localScale;
        localScale3.x = special_coin.transform.localScale.x * SPECIAL_COIN_FINAL_SCALE;
        special_coin.transform.localScale = localScale3;
        Vector3 localScale4 = special_coin.transform.localScale;
        localScale4.y = special_coin.transform.localScale.y * SPECIAL_COIN_FINAL_SCALE;
        special_coin.transform.localScale = localScale4;
        GameState.spawner_script.Add_New_Special_Coin(special_coin);
        special_coin = (GameObject)Instantiate(SPECIAL_COIN_PREFABS[1], STARTUP_LOCATION_OF_SPECIAL_COIN_03.position, Quaternion.Euler(-90f, 90f, 0f));
        Vector3 localScale5 = special_coin.transform.localScale;
        localScale5.x = special_coin.transform.localScale.x * SPECIAL_COIN_FINAL_SCALE;
        special_coin.transform.localScale = localScale5;
        Vector3 localScale6 = special_coin.transform.localScale;
        localScale6.y = special_coin.transform.localScale.y * SPECIAL_COIN_FINAL_SCALE;
        special_coin.transform.localScale = localScale6;
        GameState.spawner_script.Add_New_Special_Coin(special_coin);
        special_coin = (GameObject)Instantiate(SPECIAL_COIN_PREFABS[3], STARTUP_LOCATION_OF_SPECIAL_COIN_04.position, Quaternion.Euler(-90f, 100f, 0f));
        Vector3 localScale7 = special_coin.transform.localScale;
        localScale7.x = special_coin.transform.localScale.x * SPECIAL_COIN_FINAL_SCALE;
        special_coin.transform.localScale = localScale7;
        Vector3 localScale8 = special_coin.transform.localScale;
        localScale8.y = special_coin.transform.localScale.y * SPECIAL_COIN_FINAL_SCALE;
        special_coin.transform.localScale = localScale8;
        GameState.spawner_script.Add_New_Special_Coin(special_coin);
        m_loaded_special_coins = true;
        GameState.spawner_script.Save_Special_Coins_In_Game();
        GameObject trinket_prefab = GameState.collections_manager_script.COLLECTIONS_ARRAY[STARTUP_COLLECTIONS_ARRAY_INDEX_OF_PREFAB].A_TRINKET_PREFABS[STARTUP_TRINKET_ARRAY_INDEX_OF_PREFAB];
        GameObject trinket = (GameObject)Instantiate(trinket_prefab, STARTUP_LOCATION_OF_GIFT.position, STARTUP_LOCATION_OF_GIFT.rotation);
        trinket.rigidbody.mass = 0.05f;
        trinket.rigidbody.drag = 3f;
        GameState.collections_manager_script.a_obj_trinkets_in_play_area.Push(trinket);
        GameState.collections_manager_script.a_indices_trinkets_in_play_area.Push(new Vector2(STARTUP_COLLECTIONS_ARRAY_INDEX_OF_PREFAB, STARTUP_TRINKET_ARRAY_INDEX_OF_PREFAB));
        trinket_prefab = GameState.collections_manager_script.COLLECTIONS_ARRAY[STARTUP_COLLECTIONS_ARRAY_INDEX_OF_PREFAB_02].A_TRINKET_PREFABS[STARTUP_TRINKET_ARRAY_INDEX_OF_PREFAB_02];
        trinket = (GameObject)Instantiate(trinket_prefab, STARTUP_LOCATION_OF_GIFT_02.position, STARTUP_LOCATION_OF_GIFT_02.rotation);
        trinket.rigidbody.mass = 0.05f;
        trinket.rigidbody.drag = 3f;
        GameState.collections_manager_script.a_obj_trinkets_in_play_area.Push(trinket);
        GameState.collections_manager_script.a_indices_trinkets_in_play_area.Push(new Vector2(STARTUP_COLLECTIONS_ARRAY_INDEX_OF_PREFAB_02, STARTUP_TRINKET_ARRAY_INDEX_OF_PREFAB_02));
        GameState.collections_manager_script.m_loaded_saved_trinkets = true;
        GameState.collections_manager_script.Save_Trinkets_In_Game();
        Save_All_Coins();
    }

    /// <summary>
    /// China variant: two special coins from slots 5 and 2, both with y rotation 0, and a single
    /// gift trinket at STARTUP_LOCATION_OF_GIFT.
    /// </summary>
    private void SpawnStartupObjectsForChina()
    {
        GameObject special_coin = (GameObject)Instantiate(SPECIAL_COIN_PREFABS[5], STARTUP_LOCATION_OF_SPECIAL_COIN_01.position, Quaternion.Euler(-90f, 0f, 0f));
        Vector3 localScale = special_coin.transform.localScale;
        localScale.x = special_coin.transform.localScale.x * SPECIAL_COIN_FINAL_SCALE;
        special_coin.transform.localScale = localScale;
        Vector3 localScale2 = special_coin.transform.localScale;
        localScale2.y = special_coin.transform.localScale.y * SPECIAL_COIN_FINAL_SCALE;
        special_coin.transform.localScale = localScale2;
        GameState.spawner_script.Add_New_Special_Coin(special_coin);
        special_coin = (GameObject)Instantiate(SPECIAL_COIN_PREFABS[2], STARTUP_LOCATION_OF_SPECIAL_COIN_02.position, Quaternion.Euler(-90f, 0f, 0f));
        Vector3 localScale3 = special_coin.transform.localScale;
        localScale3.x = special_coin.transform.localScale.x * SPECIAL_COIN_FINAL_SCALE;
        special_coin.transform.localScale = localScale3;
        Vector3 localScale4 = special_coin.transform.localScale;
        localScale4.y = special_coin.transform.localScale.y * SPECIAL_COIN_FINAL_SCALE;
        special_coin.transform.localScale = localScale4;
        GameState.spawner_script.Add_New_Special_Coin(special_coin);
        m_loaded_special_coins = true;
        GameState.spawner_script.Save_Special_Coins_In_Game();
        GameObject trinket_prefab = GameState.collections_manager_script.COLLECTIONS_ARRAY[STARTUP_COLLECTIONS_ARRAY_INDEX_OF_PREFAB].A_TRINKET_PREFABS[STARTUP_TRINKET_ARRAY_INDEX_OF_PREFAB];
        GameObject trinket = (GameObject)Instantiate(trinket_prefab, STARTUP_LOCATION_OF_GIFT.position, STARTUP_LOCATION_OF_GIFT.rotation);
        trinket.rigidbody.mass = 0.05f;
        trinket.rigidbody.drag = 3f;
        GameState.collections_manager_script.a_obj_trinkets_in_play_area.Push(trinket);
        GameState.collections_manager_script.a_indices_trinkets_in_play_area.Push(new Vector2(STARTUP_COLLECTIONS_ARRAY_INDEX_OF_PREFAB, STARTUP_TRINKET_ARRAY_INDEX_OF_PREFAB));
        GameState.collections_manager_script.m_loaded_saved_trinkets = true;
        GameState.collections_manager_script.Save_Trinkets_In_Game();
        Save_All_Coins();
    }

    /// <summary>
    /// Drops four special coins in the positions given by SCE_Offsets. Each coin is fully scaled to
    /// SPECIAL_COIN_FINAL_SCALE on all three axes, tagged with its type, made to sparkle, and
    /// marked as not yet touched down.
    /// </summary>
    public virtual void Coin_Gift()
    {
        int gift_coin_count = 4;
        for (int i = 0; i < gift_coin_count; i++)
        {
            // Random.Range with int arguments excludes the maximum, so this draws 1 to
            // COIN_PREFAB_INDEX_75XP - 1 (1..9 with the default indices). Slot GC is redrawn, and
            // teal becomes silver.
            int coin_type = Random.Range(1, COIN_PREFAB_INDEX_75XP);
            while (coin_type == COIN_PREFAB_INDEX_GC)
            {
                coin_type = Random.Range(1, COIN_PREFAB_INDEX_75XP);
            }
            if (coin_type == COIN_PREFAB_INDEX_TEAL)
            {
                coin_type = COIN_PREFAB_INDEX_SILVER;
            }
            // XP coin slots are upgraded or downgraded to suit the player's level. The converted
            // index is used both for the prefab and for Set_Coin_Type.
            coin_type = Convert_XP_Coin_Index_Based_On_Level(coin_type);
            // Position comes from the giant-coin spawn point but rotation from the gold-coin spawn
            // point. x and z are then replaced from SCE_Offsets, so only the spawn y is kept.
            GameObject gift_coin = (GameObject)Instantiate(SPECIAL_COIN_PREFABS[coin_type], TRANS_GIANT_COIN_SPAWN.position, TRANS_COIN_SPAWN.rotation);
            Vector3 position = gift_coin.transform.position;
            position.x = SCE_Offsets[i].x;
            gift_coin.transform.position = position;
            Vector3 position2 = gift_coin.transform.position;
            position2.z = SCE_Offsets[i].y;
            gift_coin.transform.position = position2;
            Vector3 localScale = gift_coin.transform.localScale;
            localScale.x = gift_coin.transform.localScale.x * SPECIAL_COIN_FINAL_SCALE;
            gift_coin.transform.localScale = localScale;
            Vector3 localScale2 = gift_coin.transform.localScale;
            localScale2.y = gift_coin.transform.localScale.y * SPECIAL_COIN_FINAL_SCALE;
            gift_coin.transform.localScale = localScale2;
            Vector3 localScale3 = gift_coin.transform.localScale;
            localScale3.z = gift_coin.transform.localScale.z * SPECIAL_COIN_FINAL_SCALE;
            gift_coin.transform.localScale = localScale3;
            Add_New_Special_Coin(gift_coin);
            Coin coin = (Coin)gift_coin.GetComponent(typeof(Coin));
            coin.Set_Coin_Type(coin_type);
            StartCoroutine_Auto(coin.Sparkle());
            // Marks the coin as not yet touched down, while coins placed already at rest get 1.
            coin.touched_down = 0;
        }
    }

    /// <summary>
    /// Coroutine for a giant-coin event. It always increments a per-game-type drop counter, then
    /// either plays the dragon animation instead of dropping a coin or plays a falling sound and
    /// drops one 1.8 s later.
    /// </summary>
    public virtual IEnumerator Spawn_Giant_Coin()
    {
        bool expected_active = true;
        // The counter is persisted before the dragon check, so a drop replaced by the animation
        // still advances it.
        int giant_coin_drop_count_for_dragon_fall = sTools.Get_Pref(GameState.game_type + "_giant_coin_drop_count_for_dragon_fall", 0);
        giant_coin_drop_count_for_dragon_fall++;
        sTools.Set_Pref(GameState.game_type + "_giant_coin_drop_count_for_dragon_fall", giant_coin_drop_count_for_dragon_fall);
        if (StaticDragon)
        {
            DragonStaticBehavior dsb = (DragonStaticBehavior)StaticDragon.GetComponent(typeof(DragonStaticBehavior));
            // The dragon path needs China, an active dragon object with its behaviour component,
            // full alpha, and (count - 2) divisible by m_giant_coin_dragon_frequency. With
            // frequency 3, counts 2, 5, 8 ... take this path.
            if (GameState.game_type == "China" && StaticDragon.active == expected_active && dsb && Mathf.Approximately(dsb.my_alpha(), 1f) && (giant_coin_drop_count_for_dragon_fall - 2) % ABTestFunctions.m_giant_coin_dragon_frequency == 0)
            {
                giantCoinAnimationComponent.StartAnimation();
                yield break;
            }
        }
        GameState.sound_script.play_character_sfx("giant_coin_falling");
        // The delay lets the falling sound lead the coin. The coin is created only after it.
        yield return new WaitForSeconds(1.8f);
        GameObject giant_coin = (GameObject)Instantiate(SPECIAL_COIN_PREFABS[COIN_PREFAB_INDEX_GIANT], TRANS_GIANT_COIN_SPAWN.position, TRANS_GIANT_COIN_SPAWN.rotation);
        Vector3 velocity = giant_coin.rigidbody.velocity;
        // Only z velocity is set, giving the coin a push toward positive z as it falls.
        velocity.z = 1.1f;
        giant_coin.rigidbody.velocity = velocity;
        // Giant coins are registered as special coins, which is how Load_All_Coins knows to skip
        // the scaling for them.
        Add_New_Special_Coin(giant_coin);
    }

    /// <summary>
    /// Starts a delayed push coroutine for every gold, box and special coin and for every trinket
    /// in the play area. It then vibrates the device, shakes the camera, and drops two coins
    /// followed by bonus coins.
    /// </summary>
    public virtual IEnumerator Earthquake()
    {
        IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(m_gold_coins_in_game);
        while (enumerator.MoveNext())
        {
            object obj = enumerator.Current;
            // UnityScript arrays hold objects, so non-GameObject entries are coerced. Entries for
            // destroyed coins are passed on and rejected inside Apply_Earthquake_Velocity.
            GameObject coin = (GameObject)((!(obj is GameObject)) ? RuntimeServices.Coerce(obj, typeof(GameObject)) : obj);
            StartCoroutine_Auto(Apply_Earthquake_Velocity(coin));
            UnityRuntimeServices.Update(enumerator, coin);
        }
        IEnumerator enumerator2 = UnityRuntimeServices.GetEnumerator(m_gold_coins_using_box_in_game);
        while (enumerator2.MoveNext())
        {
            object obj = enumerator2.Current;
            GameObject coin = (GameObject)((!(obj is GameObject)) ? RuntimeServices.Coerce(obj, typeof(GameObject)) : obj);
            StartCoroutine_Auto(Apply_Earthquake_Velocity(coin));
            UnityRuntimeServices.Update(enumerator2, coin);
        }
        IEnumerator enumerator3 = UnityRuntimeServices.GetEnumerator(m_special_coins_in_game);
        while (enumerator3.MoveNext())
        {
            object obj = enumerator3.Current;
            GameObject coin = (GameObject)((!(obj is GameObject)) ? RuntimeServices.Coerce(obj, typeof(GameObject)) : obj);
            StartCoroutine_Auto(Apply_Earthquake_Velocity(coin));
            UnityRuntimeServices.Update(enumerator3, coin);
        }
        IEnumerator enumerator4 = UnityRuntimeServices.GetEnumerator(GameState.collections_manager_script.a_obj_trinkets_in_play_area);
        while (enumerator4.MoveNext())
        {
            object obj = enumerator4.Current;
            GameObject prize = (GameObject)((!(obj is GameObject)) ? RuntimeServices.Coerce(obj, typeof(GameObject)) : obj);
            StartCoroutine_Auto(Apply_Earthquake_Velocity(prize));
            UnityRuntimeServices.Update(enumerator4, prize);
        }
        Handheld.Vibrate();
        // The camera shake only runs when the camera's local x is exactly 0.
        if (TRANS_CAMERA.localPosition.x == 0f)
        {
            // The four relative rotations add up to (-1, -1, 0) degrees, not zero. Resetting
            // eulerAngles to the value captured in Awake puts the camera back exactly.
            TRANS_CAMERA.Rotate(1f, 1f, 0f);
            yield return new WaitForSeconds(0.01f);
            TRANS_CAMERA.Rotate(-2f, 0f, 0f);
            yield return new WaitForSeconds(0.01f);
            TRANS_CAMERA.Rotate(2f, -2f, 0f);
            yield return new WaitForSeconds(0.01f);
            TRANS_CAMERA.Rotate(-2f, 0f, 0f);
            yield return new WaitForSeconds(0.01f);
            TRANS_CAMERA.eulerAngles = STARTING_CAMERA_ANGLES;
        }
        yield return new WaitForSeconds(1f);
        // Two coins land at x = -1 and x = 1 at this height and depth, one second after the push
        // coroutines start.
        Vector3 spawn_loc = new Vector3(-1f, 1.5f, 1.4f);
        GameObject new_coin = Spawn_Coin(spawn_loc, TRANS_COIN_SPAWN.rotation);
        Coin coin_script = (Coin)new_coin.GetComponent(typeof(Coin));
        StartCoroutine_Auto(coin_script.Arrive_From_Shower(false));
        spawn_loc.x = 1f;
        new_coin = Spawn_Coin(spawn_loc, TRANS_COIN_SPAWN.rotation);
        coin_script = (Coin)new_coin.GetComponent(typeof(Coin));
        StartCoroutine_Auto(coin_script.Arrive_From_Shower(false));
        yield return new WaitForSeconds(1f);
        // The bonus count is read again on every iteration and compared as a float. A bonus of 3
        // drops three coins 0.25 s apart at random x in [-1, 1].
        for (int i = 0; (float)i < CollectionBonus.Get_Current_Giant_Coin_Bonus_Coins_Value(); i++)
        {
            yield return new WaitForSeconds(0.25f);
            spawn_loc.x = Random.Range(-1f, 1f);
            new_coin = Spawn_Coin(spawn_loc, TRANS_COIN_SPAWN.rotation);
            coin_script = (Coin)new_coin.GetComponent(typeof(Coin));
            StartCoroutine_Auto(coin_script.Arrive_From_Shower(false));
        }
    }

    /// <summary>
    /// Coroutine that drops a fixed pattern of 8 gold coins 0.1 s apart, then a bonus number of
    /// coins at random spots 0.2 s apart. All spawn from one point ahead of and above the coin
    /// spawn point.
    /// </summary>
    public virtual IEnumerator Coin_Shower()
    {
        Transform spawn_trans = TRANS_COIN_SPAWN;
        Vector3 offset_location = default(Vector3);
        offset_location.x = spawn_trans.position.x + 0.36f;
        offset_location.y = spawn_trans.position.y + 1.4f;
        offset_location.z = spawn_trans.position.z + 2.6f;
        int coins_rows = COIN_ROWS_PER_SHOWER;
        for (int i = 0; i < COINS_PER_SHOWER_ROW; i++)
        {
            for (int j = 0; j < coins_rows; j++)
            {
                // Skipping the centre cell turns the 3 x 3 grid into a ring of 8 coins.
                if (i == 1 && j == 1)
                {
                    continue;
                }
                GameObject new_coin = Spawn_Coin(offset_location, spawn_trans.rotation);
                Coin coin_script = (Coin)new_coin.GetComponent(typeof(Coin));
                StartCoroutine_Auto(coin_script.Arrive_From_Shower(false));
                Vector3 velocity = new_coin.rigidbody.velocity;
                velocity.z = new_coin.rigidbody.velocity.z + 0.1f;
                new_coin.rigidbody.velocity = velocity;
                Transform coin_trans = new_coin.transform;
                Vector3 position = coin_trans.position;
                // Columns are 0.46 apart. For the middle row, the outer two are pulled 0.25 toward
                // the centre. For i = 1 and j = 2 the x offset is 0.92 - 0.25 = 0.67.
                position.x = coin_trans.position.x + (float)j * 0.46f;
                coin_trans.position = position;
                if (i == 1)
                {
                    if (j == 0)
                    {
                        Vector3 position2 = coin_trans.position;
                        position2.x = coin_trans.position.x + 0.25f;
                        coin_trans.position = position2;
                    }
                    else if (j == 2)
                    {
                        Vector3 position3 = coin_trans.position;
                        position3.x = coin_trans.position.x - 0.25f;
                        coin_trans.position = position3;
                    }
                }
                Vector3 position4 = coin_trans.position;
                // Each later row sits 0.25 farther along z, so rows are 0, 0.25 and 0.5 past the
                // base point.
                position4.z = coin_trans.position.z + (float)i * 0.25f;
                coin_trans.position = position4;
                yield return new WaitForSeconds(0.1f);
            }
        }
        // Bonus coins land within x + [0, 0.92] and z + [0, 0.5], the same area as the fixed
        // pattern. They pass true to Arrive_From_Shower, while the fixed ones pass false.
        int coin_shower_amount = CollectionBonus.Get_Current_Coin_Shower_Bonus_Amount();
        for (int i = 0; i < coin_shower_amount; i++)
        {
            yield return new WaitForSeconds(0.2f);
            GameObject new_coin = Spawn_Coin(offset_location, spawn_trans.rotation);
            Coin coin_script = (Coin)new_coin.GetComponent(typeof(Coin));
            StartCoroutine_Auto(coin_script.Arrive_From_Shower(true));
            Transform coin_trans = new_coin.transform;
            Vector3 position5 = coin_trans.position;
            position5.x = coin_trans.position.x + Random.Range(0f, 0.92f);
            coin_trans.position = position5;
            Vector3 position6 = coin_trans.position;
            position6.z = coin_trans.position.z + Random.Range(0f, 0.5f);
            coin_trans.position = position6;
        }
    }

    public virtual void Spawn_Random_Trinket()
    {
        GameState.collections_manager_script.Spawn_Random_Trinket();
    }

    /// <summary>
    /// Creates one gold coin and registers it in the array that matches its prefab, then returns it
    /// so callers can set up its arrival.
    /// </summary>
    public virtual GameObject Spawn_Coin(Vector3 location, Quaternion rotation_to_use)
    {
        GameObject coin_prefab = null;
        // Int Random.Range excludes the maximum, so this draws from -1 to device_generation - 1,
        // and -1 chooses the box prefab. With device_generation 2 the roll is -1, 0 or 1, so one
        // coin in three uses the box. With device_generation 0, every coin uses it.
        int prefab_roll = Random.Range(-1, GameState.device_generation);
        coin_prefab = ((prefab_roll != -1) ? PREFAB_GOLD_COIN : PREFAB_GOLD_COIN_W_BOX);
        GameObject new_coin = (GameObject)Instantiate(coin_prefab, location, rotation_to_use);
        Add_New_Gold_Coin(new_coin, prefab_roll == -1);
        return new_coin;
    }

    /// <summary>
    /// Coroutine that waits longer the farther an object lies toward negative z. It then adds
    /// EARTH_QUAKE_VELOCITY if the object still exists and is still above MIN_Z_FOR_QUAKE.
    /// </summary>
    public virtual IEnumerator Apply_Earthquake_Velocity(GameObject coin)
    {
        if (!coin)
        {
            yield break;
        }
        // At z = -1.0 the distance is 0.3 - (-1.0) = 1.3, so the wait is 0.195 s. For z above 0.3
        // the computed wait is negative.
        float distance_from_coin_drop_area = MAX_Z_FOR_QUAKE - coin.transform.position.z;
        if (!(coin.transform.position.z - MIN_Z_FOR_QUAKE <= 0f))
        {
            yield return new WaitForSeconds(distance_from_coin_drop_area * 0.15f);
            // Checked again after the wait because the object may have been removed or may have
            // moved past the z limit in the meantime.
            if (coin && !(coin.transform.position.z - MIN_Z_FOR_QUAKE <= 0f))
            {
                coin.rigidbody.velocity = coin.rigidbody.velocity + EARTH_QUAKE_VELOCITY;
            }
        }
    }

    /// <summary>
    /// Applies the shared mass and drag values to the coin's body, then files the coin by collider
    /// kind. Every gold coin spawn path goes through here, so physics stays consistent.
    /// </summary>
    public virtual void Add_New_Gold_Coin(GameObject coin, bool using_box_collider)
    {
        Rigidbody rigidbody = coin.rigidbody;
        if (rigidbody != null)
        {
            rigidbody.mass = ABVariables.GOLD_COIN_MASS.Value;
            rigidbody.drag = ABVariables.GOLD_COIN_DRAG.Value;
            rigidbody.angularDrag = ABVariables.GOLD_COIN_ANGULAR_DRAG.Value;
        }
        // The flag must agree with the prefab. Remove_Coin later decides by checking for a
        // BoxCollider, not by this flag.
        if (using_box_collider)
        {
            m_gold_coins_using_box_in_game.Push(coin);
        }
        else
        {
            m_gold_coins_in_game.Push(coin);
        }
    }

    public virtual void Add_New_Special_Coin(GameObject coin)
    {
        m_special_coins_in_game.Push(coin);
    }

    /// <summary>
    /// Removes the coin from whichever array should hold it and destroys it. Gold coins (type 0)
    /// are searched in the box or plain array depending on whether they have a BoxCollider; any
    /// other type is searched in the special array.
    /// </summary>
    public virtual void Remove_Coin(GameObject coin)
    {
        Coin coin_script = (Coin)coin.GetComponent(typeof(Coin));
        int index;
        if (coin_script.m_coin_type == 0)
        {
            if (coin.GetComponent(typeof(BoxCollider)))
            {
                index = 0;
                while (index < m_gold_coins_using_box_in_game.length)
                {
                    // Uses the runtime equality helper because the array stores objects. The first
                    // match is removed, so a duplicate entry would leave one copy behind.
                    if (RuntimeServices.EqualityOperator(m_gold_coins_using_box_in_game[index], coin))
                    {
                        m_gold_coins_using_box_in_game.RemoveAt(index);
                        Destroy(coin);
                        return;
                    }
                    index++;
                }
            }
            else
            {
                index = 0;
                while (index < m_gold_coins_in_game.length)
                {
                    if (RuntimeServices.EqualityOperator(m_gold_coins_in_game[index], coin))
                    {
                        m_gold_coins_in_game.RemoveAt(index);
                        Destroy(coin);
                        return;
                    }
                    index++;
                }
            }
        }
        else
        {
            index = 0;
            while (index < m_special_coins_in_game.length)
            {
                if (RuntimeServices.EqualityOperator(m_special_coins_in_game[index], coin))
                {
                    m_special_coins_in_game.RemoveAt(index);
                    Destroy(coin);
                    return;
                }
                index++;
            }
        }
        // A coin found in no array is still destroyed. Its name is still readable for the log
        // because Destroy takes effect only after the current frame's updates.
        Destroy(coin);
        Debug.Log("Warning: Could not find " + coin.name + " in m_coins_in_game");
    }

    /// <summary>
    /// Chooses a friction band from the total coin count plus a per-generation allowance, and
    /// applies that band's dynamic friction to every gold coin only when the band changes. More
    /// coins give lower friction.
    /// </summary>
    public virtual void Setup_Gold_Coin_Friction()
    {
        int extra_coins = 0;
        // Generation 2 counts 10 extra coins and generation 1 counts 16, so older devices reach
        // the lower-friction bands sooner. Other generations add nothing.
        if (GameState.device_generation == 2)
        {
            extra_coins = 10;
        }
        if (GameState.device_generation == 1)
        {
            extra_coins = 16;
        }
        int coin_count = GameState.spawner_script.Get_Total_Coins() + extra_coins;
        // Takes the first band whose bound is above the count. With 70 coins on generation 3,
        // bands 55 and 65 fail and band 2 (bound 75) matches, giving friction 0.1. If band 2 is
        // already current, nothing is done.
        for (int i = 0; i < m_friction_levels.Length; i++)
        {
            if (coin_count < m_friction_levels[i])
            {
                if (i == m_friction_level)
                {
                    break;
                }
                if (i != m_friction_level)
                {
                    Coin coin = null;
                    IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(m_gold_coins_using_box_in_game);
                    while (enumerator.MoveNext())
                    {
                        object obj = enumerator.Current;
                        GameObject gold_coin = (GameObject)((!(obj is GameObject)) ? RuntimeServices.Coerce(obj, typeof(GameObject)) : obj);
                        // Destroyed entries are skipped. Special coins never have their friction
                        // changed here.
                        if (!gold_coin)
                        {
                            continue;
                        }
                        coin = (Coin)gold_coin.GetComponent(typeof(Coin));
                        UnityRuntimeServices.Update(enumerator, gold_coin);
                        coin.Set_Coin_Dynamic_Friction(m_friction_values[i]);
                    }
                    IEnumerator enumerator2 = UnityRuntimeServices.GetEnumerator(m_gold_coins_in_game);
                    while (enumerator2.MoveNext())
                    {
                        object obj2 = enumerator2.Current;
                        GameObject gold_coin = (GameObject)((!(obj2 is GameObject)) ? RuntimeServices.Coerce(obj2, typeof(GameObject)) : obj2);
                        if (!gold_coin)
                        {
                            continue;
                        }
                        coin = (Coin)gold_coin.GetComponent(typeof(Coin));
                        UnityRuntimeServices.Update(enumerator2, gold_coin);
                        coin.Set_Coin_Dynamic_Friction(m_friction_values[i]);
                    }
                    m_friction_level = i;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Adjusts an XP coin slot to the player's level in two passes. The first pass raises 15XP to
    /// 75XP and 30XP to 100XP once the level thresholds are reached. The second pass lowers 100XP
    /// to 30XP and 75XP to 15XP at levels at or below the thresholds. Any other slot passes through
    /// unchanged.
    /// </summary>
    public virtual int Convert_XP_Coin_Index_Based_On_Level(int coin_prefab_index)
    {
        if (Progression.current_level >= Progression.min_level_100_xp_coin)
        {
            if (coin_prefab_index == COIN_PREFAB_INDEX_15XP)
            {
                coin_prefab_index = COIN_PREFAB_INDEX_75XP;
            }
            else if (coin_prefab_index == COIN_PREFAB_INDEX_30XP)
            {
                coin_prefab_index = COIN_PREFAB_INDEX_100XP;
            }
        }
        else if (Progression.current_level >= Progression.min_level_75_xp_coin && coin_prefab_index == COIN_PREFAB_INDEX_15XP)
        {
            coin_prefab_index = COIN_PREFAB_INDEX_75XP;
        }
        // The lowering pass runs after the raising pass, so it also applies to a result the first
        // pass just produced.
        if (Progression.current_level <= Progression.min_level_75_xp_coin)
        {
            if (coin_prefab_index == COIN_PREFAB_INDEX_100XP)
            {
                coin_prefab_index = COIN_PREFAB_INDEX_30XP;
            }
            else if (coin_prefab_index == COIN_PREFAB_INDEX_75XP)
            {
                coin_prefab_index = COIN_PREFAB_INDEX_15XP;
            }
        }
        else if (Progression.current_level <= Progression.min_level_100_xp_coin && coin_prefab_index == COIN_PREFAB_INDEX_100XP)
        {
            coin_prefab_index = COIN_PREFAB_INDEX_30XP;
        }
        return coin_prefab_index;
    }

    /// <summary>
    /// Chooses a random gold coin to turn into a special coin, using plain coins when there are any
    /// and box coins otherwise. A pick more than 0.75 from centre in x is swapped for a more
    /// central coin, which may give null.
    /// </summary>
    public virtual GameObject Get_Random_Coin_To_Convert()
    {
        GameObject coin = null;
        if (m_gold_coins_in_game.length > 0)
        {
            int random_index = Random.Range(0, m_gold_coins_in_game.length);
            object obj = m_gold_coins_in_game[random_index];
            coin = (GameObject)((!(obj is GameObject)) ? RuntimeServices.Coerce(obj, typeof(GameObject)) : obj);
            if (Mathf.Abs(coin.transform.position.x) > 0.75f)
            {
                // Passing true searches the plain array first and then the box array. The
                // replacement can therefore be a box coin, or null when no central coin is found.
                object obj2 = Find_Coin_Not_On_Edge(random_index, true);
                coin = (GameObject)((!(obj2 is GameObject)) ? RuntimeServices.Coerce(obj2, typeof(GameObject)) : obj2);
            }
        }
        else if (m_gold_coins_using_box_in_game.length > 0)
        {
            int random_index = Random.Range(0, m_gold_coins_using_box_in_game.length);
            object obj3 = m_gold_coins_using_box_in_game[random_index];
            coin = (GameObject)((!(obj3 is GameObject)) ? RuntimeServices.Coerce(obj3, typeof(GameObject)) : obj3);
            if (Mathf.Abs(coin.transform.position.x) > 0.75f)
            {
                object obj4 = Find_Coin_Not_On_Edge(random_index, false);
                coin = (GameObject)((!(obj4 is GameObject)) ? RuntimeServices.Coerce(obj4, typeof(GameObject)) : obj4);
            }
        }
        return coin;
    }

    /// <summary>
    /// Replaces a gold coin in place with a special coin of the given slot. It copies position and
    /// rotation, removes and destroys the old coin, registers the new one, and makes it sparkle and
    /// play a sound. It then grows the coin in three short steps and saves the special coins.
    /// </summary>
    public virtual IEnumerator Convert_Coin_To_Special(GameObject coin_to_convert, int coin_type, bool play_SFX)
    {
        GameObject new_special_coin = null;
        new_special_coin = (GameObject)Instantiate(SPECIAL_COIN_PREFABS[coin_type], coin_to_convert.transform.position, coin_to_convert.transform.rotation);
        Remove_Coin(coin_to_convert);
        Add_New_Special_Coin(new_special_coin);
        Coin coin_script = (Coin)new_special_coin.GetComponent(typeof(Coin));
        coin_script.Set_Coin_Type(coin_type);
        StartCoroutine_Auto(coin_script.Sparkle());
        if (play_SFX)
        {
            // Slot 13 (the default COIN_PREFAB_INDEX_PURPLE) gets its own creation sound; every
            // other slot shares one.
            if (coin_type != 13)
            {
                GameState.sound_script.play_character_sfx("create_special_coin");
            }
            else
            {
                GameState.sound_script.play_character_sfx("create_ninja_coin");
            }
        }
        // Three steps of 1.08 multiply x and y by about 1.26, and three steps of 1.12 by about
        // 1.40. If the coin is destroyed during the growth, the remaining steps are skipped.
        float scale_multiplier = 1.08f;
        if (GameState.using_large_coins)
        {
            scale_multiplier = 1.12f;
        }
        for (int i = 0; i < 3; i++)
        {
            if (new_special_coin)
            {
                Vector3 localScale = new_special_coin.transform.localScale;
                localScale.x = new_special_coin.transform.localScale.x * scale_multiplier;
                new_special_coin.transform.localScale = localScale;
                Vector3 localScale2 = new_special_coin.transform.localScale;
                localScale2.y = new_special_coin.transform.localScale.y * scale_multiplier;
                new_special_coin.transform.localScale = localScale2;
                yield return new WaitForSeconds(0.01f);
            }
        }
        // Setting the flag makes sure the save that follows writes the special coins, including
        // this new one.
        m_loaded_special_coins = true;
        Save_Special_Coins_In_Game();
    }

    /// <summary>
    /// Builds the list of special types allowed at the current level, picks one at random (with the
    /// teal limit and GC exclusion), adjusts XP slots to the level, and starts converting a random
    /// gold coin.
    /// </summary>
    public virtual void Convert_Random_Coin_To_Random_Special()
    {
        // Starts from the six base types (default slots 1..6). Reaching the 15, 30 or 50 XP level
        // adds 2, 3 or 4 more, so with default indices a player past the 50 XP level gets values
        // 1..10.
        int coin_type_count = COIN_PREFAB_INDEX_GC;
        if (Progression.current_level >= Progression.min_level_50_xp_coin)
        {
            coin_type_count += 4;
        }
        else if (Progression.current_level >= Progression.min_level_30_xp_coin)
        {
            coin_type_count += 3;
        }
        else if (Progression.current_level >= Progression.min_level_15_xp_coin)
        {
            coin_type_count += 2;
        }
        Array coin_types;
        // Entry k holds type k + 1. Europe adds one more entry at the end holding the BRONZE slot,
        // giving it the same chance as each other type.
        if (GameState.game_type == "Europe")
        {
            coin_types = new Array(coin_type_count + 1);
            for (int i = 0; i < coin_type_count; i++)
            {
                coin_types[i] = i + 1;
            }
            coin_types[coin_type_count] = COIN_PREFAB_INDEX_BRONZE;
        }
        else
        {
            coin_types = new Array(coin_type_count);
            for (int j = 0; j < coin_type_count; j++)
            {
                coin_types[j] = j + 1;
            }
        }
        // Works on positions in coin_types rather than on types. Position COIN_PREFAB_INDEX_GC - 1
        // holds the GC type, so it is redrawn until another position comes up.
        int indexToSpawnSpecialCoin = Random.Range(0, coin_types.length);
        indexToSpawnSpecialCoin = Get_New_Index_To_Reduce_Coin_Wall_Stacking(indexToSpawnSpecialCoin);
        while (indexToSpawnSpecialCoin == COIN_PREFAB_INDEX_GC - 1)
        {
            indexToSpawnSpecialCoin = Random.Range(0, coin_types.length);
            indexToSpawnSpecialCoin = Get_New_Index_To_Reduce_Coin_Wall_Stacking(indexToSpawnSpecialCoin);
        }
        // Reads the stored type at the chosen position, then applies the level adjustment.
        // Position 6 (value 7, 15XP by default) can become 75XP.
        indexToSpawnSpecialCoin = Convert_XP_Coin_Index_Based_On_Level(RuntimeServices.UnboxInt32(coin_types[indexToSpawnSpecialCoin]));
        GameObject coin_to_convert = Get_Random_Coin_To_Convert();
        // With no gold coin available, or no central one found, nothing is converted and no sound
        // plays.
        if (!coin_to_convert)
        {
            return;
        }
        StartCoroutine_Auto(Convert_Coin_To_Special(coin_to_convert, indexToSpawnSpecialCoin, true));
    }

    /// <summary>
    /// Takes a position in the candidate list, where position TEAL - 1 means the teal type. If the
    /// coin walls are up or a teal coin already exists, it swaps to the ORANGE or BLUE position
    /// with even odds. Every other position is returned unchanged.
    /// </summary>
    public virtual int Get_New_Index_To_Reduce_Coin_Wall_Stacking(int coin_prefab_index)
    {
        if (coin_prefab_index == COIN_PREFAB_INDEX_TEAL - 1)
        {
            bool teal_coin_in_game = false;
            for (int i = 0; i < m_special_coins_in_game.length; i++)
            {
                object obj = m_special_coins_in_game[i];
                GameObject special_coin = (GameObject)((!(obj is GameObject)) ? RuntimeServices.Coerce(obj, typeof(GameObject)) : obj);
                if (special_coin)
                {
                    Coin coin = (Coin)special_coin.GetComponent(typeof(Coin));
                    if (coin && coin.m_coin_type == COIN_PREFAB_INDEX_TEAL)
                    {
                        teal_coin_in_game = true;
                    }
                }
            }
            if (GameState.game_script.Get_Are_Coin_Walls_Up() || teal_coin_in_game)
            {
                coin_prefab_index = ((Random.Range(0, 2) != 1) ? (COIN_PREFAB_INDEX_ORANGE - 1) : (COIN_PREFAB_INDEX_BLUE - 1));
            }
        }
        return coin_prefab_index;
    }

    /// <summary>
    /// Overload that converts with the creation sound on.
    /// </summary>
    public virtual void Convert_Random_Coin_To_Specific_Special(int coin_type)
    {
        Convert_Random_Coin_To_Specific_Special(coin_type, true);
    }

    /// <summary>
    /// Converts a random gold coin into the given slot. It does nothing when
    /// Get_Random_Coin_To_Convert finds no coin.
    /// </summary>
    public virtual void Convert_Random_Coin_To_Specific_Special(int coin_type, bool play_SFX)
    {
        GameObject coin_to_convert = Get_Random_Coin_To_Convert();
        if (!coin_to_convert)
        {
            return;
        }
        StartCoroutine_Auto(Convert_Coin_To_Special(coin_to_convert, coin_type, play_SFX));
    }

    /// <summary>
    /// Walks forward from original_index, wrapping, for up to 20 entries, and returns the first
    /// coin within 0.75 of centre in x. With pentagon_list true it searches the plain array and
    /// then the box array; otherwise only the box array. It returns null if every walk fails.
    /// </summary>
    public virtual object Find_Coin_Not_On_Edge(int original_index, bool pentagon_list)
    {
        int index = original_index;
        int tries = 0;
        if (pentagon_list)
        {
            while (tries < 20)
            {
                tries++;
                index++;
                if (index >= m_gold_coins_in_game.length)
                {
                    index = 0;
                }
                // Reaching the start index again means the whole array was checked. Arrays longer
                // than 20 are only partly searched.
                if (index == original_index)
                {
                    break;
                }
                object obj = m_gold_coins_in_game[index];
                GameObject coin = (GameObject)((!(obj is GameObject)) ? RuntimeServices.Coerce(obj, typeof(GameObject)) : obj);
                if (!(Mathf.Abs(coin.transform.position.x) <= 0.75f))
                {
                    continue;
                }
                return m_gold_coins_in_game[index];
            }
        }
        tries = 0;
        if (m_gold_coins_using_box_in_game.length > 0)
        {
            // The box-array walk reuses the index taken from the other array. If that index is
            // past the end of the box array, the wrap-around stop is never reached and the 20-try
            // limit ends the walk.
            index = original_index;
            while (tries < 20)
            {
                tries++;
                index++;
                if (index >= m_gold_coins_using_box_in_game.length)
                {
                    index = 0;
                }
                if (m_gold_coins_using_box_in_game.length == 0)
                {
                    break;
                }
                if (index == original_index)
                {
                    break;
                }
                object obj2 = m_gold_coins_using_box_in_game[index];
                GameObject coin = (GameObject)((!(obj2 is GameObject)) ? RuntimeServices.Coerce(obj2, typeof(GameObject)) : obj2);
                if (!(Mathf.Abs(coin.transform.position.x) <= 0.75f))
                {
                    continue;
                }
                return m_gold_coins_using_box_in_game[index];
            }
        }
        return null;
    }

    /// <summary>
    /// Returns a random plain gold coin, coerced to GameObject. It reads only m_gold_coins_in_game,
    /// never the box array.
    /// </summary>
    public virtual GameObject Get_Random_Gold_Coin_Index()
    {
        int random_index = Random.Range(0, m_gold_coins_in_game.length);
        object obj = m_gold_coins_in_game[random_index];
        return (GameObject)((!(obj is GameObject)) ? RuntimeServices.Coerce(obj, typeof(GameObject)) : obj);
    }

    /// <summary>
    /// Lays out the starting gold coins in staggered rows in front of TRANS_COIN_SPAWN: 45 coins
    /// for China, 42 otherwise. Box and plain prefabs alternate in a checkerboard, each coin gets a
    /// random spin about z, and each is marked as already at rest.
    /// </summary>
    public virtual void Spawn_Coins()
    {
        Transform spawn_trans = TRANS_COIN_SPAWN;
        int coin_count = 45;
        if (GameState.game_type == "Japan" || GameState.game_type == "Europe")
        {
            coin_count = 42;
        }
        for (int i = 0; i < coin_count; i++)
        {
            GameObject coin_prefab = null;
            bool using_box = false;
            // Precedence makes this (i + (i / 6) % 2) % 2, so the parity flips on each row of six.
            // i = 0 is box, 1 is plain, 6 is plain and 7 is box, which gives a checkerboard.
            if ((i + i / 6 % 2) % 2 == 0)
            {
                coin_prefab = PREFAB_GOLD_COIN_W_BOX;
                using_box = true;
            }
            else
            {
                coin_prefab = PREFAB_GOLD_COIN;
            }
            GameObject new_coin = (GameObject)Instantiate(coin_prefab, spawn_trans.position, spawn_trans.rotation);
            Add_New_Gold_Coin(new_coin, using_box);
            Transform coin_trans = new_coin.transform;
            float z_offset = -0.2f;
            float x_offset = -0.05f;
            float spacing = 0.35f;
            if (GameState.game_type == "China")
            {
                // China: a 6 x 6 grid with 0.35 spacing for i < 36. Coin i sits at x = (i % 6) *
                // 0.35 - 0.05 and z = (i / 6) * 0.35 - 0.2, relative to the spawn point.
                if (i < 36)
                {
                    Vector3 position = coin_trans.position;
                    position.x = coin_trans.position.x + ((float)(i % 6) * spacing + x_offset);
                    coin_trans.position = position;
                    Vector3 position2 = coin_trans.position;
                    position2.z = coin_trans.position.z + ((float)(i / 6) * spacing + z_offset);
                    coin_trans.position = position2;
                }
                else if (i < 41)
                {
                    // Then a row of 5 shifted half a spacing. For i = 37 (row_index 1): x = 0.35 +
                    // 0.175 - 0.05 = 0.475 and z = 2.1 - 0.07 - 0.2 = 1.83. The next 4 coins are
                    // shifted a full spacing, one row further.
                    int row_index = i - 36;
                    Vector3 position3 = coin_trans.position;
                    position3.x = coin_trans.position.x + ((float)(row_index % 6) * spacing + 0.5f * spacing + x_offset);
                    coin_trans.position = position3;
                    Vector3 position4 = coin_trans.position;
                    position4.z = coin_trans.position.z + (6f * spacing - spacing * 0.2f + z_offset);
                    coin_trans.position = position4;
                }
                else if (i < 45)
                {
                    int row_index = i - 41;
                    Vector3 position5 = coin_trans.position;
                    position5.x = coin_trans.position.x + ((float)(row_index % 5) * spacing + spacing + x_offset);
                    coin_trans.position = position5;
                    Vector3 position6 = coin_trans.position;
                    position6.z = coin_trans.position.z + (7f * spacing - spacing * 0.2f + z_offset);
                    coin_trans.position = position6;
                }
            }
            else if (i < 30)
            {
                Vector3 position7 = coin_trans.position;
                position7.x = coin_trans.position.x + ((float)(i % 6) * spacing + x_offset);
                coin_trans.position = position7;
                Vector3 position8 = coin_trans.position;
                position8.z = coin_trans.position.z + ((float)(i / 6) * spacing + z_offset);
                coin_trans.position = position8;
            }
            else if (i < 35)
            {
                int row_index = i - 30;
                Vector3 position9 = coin_trans.position;
                position9.x = coin_trans.position.x + ((float)(row_index % 5) * spacing + 0.5f * spacing + x_offset);
                coin_trans.position = position9;
                Vector3 position10 = coin_trans.position;
                position10.z = coin_trans.position.z + (5f * spacing - spacing * 0.2f + z_offset);
                coin_trans.position = position10;
            }
            else if (i < 39)
            {
                int row_index = i - 35;
                Vector3 position11 = coin_trans.position;
                position11.x = coin_trans.position.x + ((float)(row_index % 4) * spacing + spacing + x_offset);
                coin_trans.position = position11;
                Vector3 position12 = coin_trans.position;
                position12.z = coin_trans.position.z + (6f * spacing - spacing * 0.3f + z_offset);
                coin_trans.position = position12;
            }
            else if (i < 42)
            {
                int row_index = i - 39;
                Vector3 position13 = coin_trans.position;
                position13.x = coin_trans.position.x + ((float)(row_index % 3) * spacing + 1.5f * spacing + x_offset);
                coin_trans.position = position13;
                Vector3 position14 = coin_trans.position;
                position14.z = coin_trans.position.z + (7f * spacing - spacing * 0.4f + z_offset);
                coin_trans.position = position14;
            }
            Vector3 eulerAngles = coin_trans.eulerAngles;
            // Random spin about z. The int form of Random.Range gives whole degrees 0..359.
            eulerAngles.z = Random.Range(0, 360);
            coin_trans.eulerAngles = eulerAngles;
            Coin coin = (Coin)new_coin.GetComponent(typeof(Coin));
            // Unlike the 3G layout, these coins also start the drag coroutine, and touched_down 1
            // marks them as already on the table.
            StartCoroutine_Auto(coin.Temporary_Drag_Increase());
            coin.touched_down = 1;
        }
    }

    /// <summary>
    /// Alternative layout of 32 gold coins. The first 25 use the box prefab: 20 in a 5 x 4 grid
    /// with 0.41 spacing, then 5 in a fifth row. The last 7 are plain coins in rows of 4 and 3.
    /// Every coin after the first 20 is shrunk to 0.94 in x and y.
    /// </summary>
    public virtual void Spawn_Coins_For_3G()
    {
        Transform spawn_trans = TRANS_COIN_SPAWN;
        int box_coin_count = 25;
        // Changes the shared spawn transform rather than a copy. Every later spawn that uses
        // TRANS_COIN_SPAWN, including further calls here, starts 0.02 higher.
        spawn_trans.position = spawn_trans.position + Vector3.up * 0.02f;
        for (int i = 0; i < 32; i++)
        {
            GameObject coin_prefab = null;
            bool using_box = false;
            if (i < box_coin_count)
            {
                coin_prefab = PREFAB_GOLD_COIN_W_BOX;
                using_box = true;
            }
            else
            {
                coin_prefab = PREFAB_GOLD_COIN;
            }
            GameObject new_coin = (GameObject)Instantiate(coin_prefab, spawn_trans.position, spawn_trans.rotation);
            Add_New_Gold_Coin(new_coin, using_box);
            Transform coin_trans = new_coin.transform;
            float spacing = 0.41f;
            float row_spacing = 0.4f;
            float z_offset = -0.1f;
            if (i < 20)
            {
                Vector3 position = coin_trans.position;
                position.x = coin_trans.position.x + (float)(i % 5) * spacing;
                coin_trans.position = position;
                Vector3 position2 = coin_trans.position;
                position2.z = coin_trans.position.z + ((float)(i / 5) * spacing + z_offset);
                coin_trans.position = position2;
                Vector3 eulerAngles = coin_trans.eulerAngles;
                eulerAngles.z = Random.Range(0, 360);
                coin_trans.eulerAngles = eulerAngles;
            }
            else if (i < box_coin_count)
            {
                Vector3 position3 = coin_trans.position;
                position3.x = coin_trans.position.x + (float)(i % 5) * spacing;
                coin_trans.position = position3;
                Vector3 position4 = coin_trans.position;
                position4.z = coin_trans.position.z + ((float)(i / 5) * row_spacing + z_offset);
                coin_trans.position = position4;
                Vector3 eulerAngles2 = coin_trans.eulerAngles;
                eulerAngles2.z = Random.Range(0, 360);
                coin_trans.eulerAngles = eulerAngles2;
                Vector3 localScale = coin_trans.localScale;
                localScale.x = coin_trans.localScale.x * 0.94f;
                coin_trans.localScale = localScale;
                Vector3 localScale2 = coin_trans.localScale;
                localScale2.y = coin_trans.localScale.y * 0.94f;
                coin_trans.localScale = localScale2;
            }
            else if (i < 29)
            {
                // Coin 25 (row_index 0): x = 0.205 and z = 2.0 - 0.08 - 0.1 = 1.82. Coins 29..31
                // then sit at x = r * 0.41 + 0.41 and z = 2.4 - 0.16 - 0.1 = 2.14.
                int row_index = i - box_coin_count;
                Vector3 position5 = coin_trans.position;
                position5.x = coin_trans.position.x + ((float)(row_index % 5) * spacing + 0.5f * spacing);
                coin_trans.position = position5;
                Vector3 position6 = coin_trans.position;
                position6.z = coin_trans.position.z + (5f * row_spacing - row_spacing * 0.2f + z_offset);
                coin_trans.position = position6;
                Vector3 eulerAngles3 = coin_trans.eulerAngles;
                eulerAngles3.z = Random.Range(0, 360);
                coin_trans.eulerAngles = eulerAngles3;
                Vector3 localScale3 = coin_trans.localScale;
                localScale3.x = coin_trans.localScale.x * 0.94f;
                coin_trans.localScale = localScale3;
                Vector3 localScale4 = coin_trans.localScale;
                localScale4.y = coin_trans.localScale.y * 0.94f;
                coin_trans.localScale = localScale4;
            }
            else if (i < 32)
            {
                int row_index = i - 29;
                Vector3 position7 = coin_trans.position;
                position7.x = coin_trans.position.x + ((float)(row_index % 4) * spacing + spacing);
                coin_trans.position = position7;
                Vector3 position8 = coin_trans.position;
                position8.z = coin_trans.position.z + (6f * row_spacing - row_spacing * 0.4f + z_offset);
                coin_trans.position = position8;
                Vector3 eulerAngles4 = coin_trans.eulerAngles;
                eulerAngles4.z = Random.Range(0, 360);
                coin_trans.eulerAngles = eulerAngles4;
                Vector3 localScale5 = coin_trans.localScale;
                localScale5.x = coin_trans.localScale.x * 0.94f;
                coin_trans.localScale = localScale5;
                Vector3 localScale6 = coin_trans.localScale;
                localScale6.y = coin_trans.localScale.y * 0.94f;
                coin_trans.localScale = localScale6;
            }
            Coin coin = (Coin)new_coin.GetComponent(typeof(Coin));
            coin.touched_down = 1;
        }
    }

    /// <summary>
    /// Writes every gold coin's position and Euler angles, and, once special coins are loaded, each
    /// special coin's type and pose, to PlayerPrefs under game-type-prefixed indexed keys.
    /// Load_All_Coins reads the same keys. Device generations 2 and below return at once.
    /// </summary>
    public virtual void Save_All_Coins()
    {
        if (GameState.device_generation <= 2)
        {
            return;
        }
        // The layout flag is set before the arrays are written. Start_Spawner checks it to choose
        // restoring over a fresh layout.
        PlayerPrefs.SetInt(GameState.game_type + "_" + SAVED_ALL_COINS_PLAYER_PREF_KEY, 1);
        int saved_count = 0;
        for (int i = 0; i < m_gold_coins_in_game.length; i++)
        {
            object obj = m_gold_coins_in_game[i];
            GameObject coin_object = (GameObject)((!(obj is GameObject)) ? RuntimeServices.Coerce(obj, typeof(GameObject)) : obj);
            // Destroyed entries are removed, and i-- re-reads the same slot. Saved coins therefore
            // always have indices 0..saved_count-1, which matches the load loop.
            if (!coin_object)
            {
                m_gold_coins_in_game.RemoveAt(i--);
                continue;
            }
            saved_count++;
            PlayerPrefs.SetFloat(GameState.game_type + "_s_nbCoinx" + i, coin_object.transform.position.x);
            PlayerPrefs.SetFloat(GameState.game_type + "_s_nbCoiny" + i, coin_object.transform.position.y);
            PlayerPrefs.SetFloat(GameState.game_type + "_s_nbCoinz" + i, coin_object.transform.position.z);
            PlayerPrefs.SetFloat(GameState.game_type + "_s_nbCoinax" + i, coin_object.transform.eulerAngles.x);
            PlayerPrefs.SetFloat(GameState.game_type + "_s_nbCoinay" + i, coin_object.transform.eulerAngles.y);
            PlayerPrefs.SetFloat(GameState.game_type + "_s_nbCoinaz" + i, coin_object.transform.eulerAngles.z);
        }
        // The count written is the number of live coins. Keys with higher indices left from an
        // earlier, larger save are not removed, but the load stops at this count.
        PlayerPrefs.SetInt(GameState.game_type + "_s_nb_coins_saved", saved_count);
        saved_count = 0;
        for (int i = 0; i < m_gold_coins_using_box_in_game.length; i++)
        {
            object obj = m_gold_coins_using_box_in_game[i];
            GameObject coin_object = (GameObject)((!(obj is GameObject)) ? RuntimeServices.Coerce(obj, typeof(GameObject)) : obj);
            if (!coin_object)
            {
                m_gold_coins_using_box_in_game.RemoveAt(i--);
                continue;
            }
            saved_count++;
            PlayerPrefs.SetFloat(GameState.game_type + "_s_bCoinx" + i, coin_object.transform.position.x);
            PlayerPrefs.SetFloat(GameState.game_type + "_s_bCoiny" + i, coin_object.transform.position.y);
            PlayerPrefs.SetFloat(GameState.game_type + "_s_bCoinz" + i, coin_object.transform.position.z);
            PlayerPrefs.SetFloat(GameState.game_type + "_s_bCoinax" + i, coin_object.transform.eulerAngles.x);
            PlayerPrefs.SetFloat(GameState.game_type + "_s_bCoinay" + i, coin_object.transform.eulerAngles.y);
            PlayerPrefs.SetFloat(GameState.game_type + "_s_bCoinaz" + i, coin_object.transform.eulerAngles.z);
        }
        PlayerPrefs.SetInt(GameState.game_type + "_s_b_coins_saved", saved_count);
        // Gold coins are saved regardless of the flag; only the special section waits for it.
        if (!m_loaded_special_coins)
        {
            return;
        }
        saved_count = 0;
        for (int i = 0; i < m_special_coins_in_game.length; i++)
        {
            object obj = m_special_coins_in_game[i];
            GameObject coin_object = (GameObject)((!(obj is GameObject)) ? RuntimeServices.Coerce(obj, typeof(GameObject)) : obj);
            if (!coin_object)
            {
                m_special_coins_in_game.RemoveAt(i--);
                continue;
            }
            saved_count++;
            Coin coin = (Coin)coin_object.GetComponent(typeof(Coin));
            PlayerPrefs.SetInt(GameState.game_type + "_s_sp_coin_type" + i, coin.m_coin_type);
            PlayerPrefs.SetFloat(GameState.game_type + "_s_sp_coin_x" + i, coin_object.transform.position.x);
            PlayerPrefs.SetFloat(GameState.game_type + "_s_sp_coin_y" + i, coin_object.transform.position.y);
            PlayerPrefs.SetFloat(GameState.game_type + "_s_sp_coin_z" + i, coin_object.transform.position.z);
            PlayerPrefs.SetFloat(GameState.game_type + "_s_sp_coin_ax" + i, coin_object.transform.eulerAngles.x);
            PlayerPrefs.SetFloat(GameState.game_type + "_s_sp_coin_ay" + i, coin_object.transform.eulerAngles.y);
            PlayerPrefs.SetFloat(GameState.game_type + "_s_sp_coin_az" + i, coin_object.transform.eulerAngles.z);
        }
        PlayerPrefs.SetInt(GameState.game_type + "_" + SP_COINS_SAVED_PLAYER_PREF_KEY, saved_count);
    }

    /// <summary>
    /// Writes each special coin's type and position, pruning destroyed entries the same way.
    /// Rotation keys are not written here, so a later load uses the rotation keys from the last
    /// full save.
    /// </summary>
    public virtual void Save_Special_Coins_In_Game()
    {
        if (!m_loaded_special_coins)
        {
            return;
        }
        int saved_count = 0;
        for (int i = 0; i < m_special_coins_in_game.length; i++)
        {
            object obj = m_special_coins_in_game[i];
            GameObject coin_object = (GameObject)((!(obj is GameObject)) ? RuntimeServices.Coerce(obj, typeof(GameObject)) : obj);
            if (!coin_object)
            {
                m_special_coins_in_game.RemoveAt(i--);
                continue;
            }
            saved_count++;
            Coin coin = (Coin)coin_object.GetComponent(typeof(Coin));
            Transform coin_trans = coin_object.transform;
            PlayerPrefs.SetInt(GameState.game_type + "_s_sp_coin_type" + i, coin.m_coin_type);
            PlayerPrefs.SetFloat(GameState.game_type + "_s_sp_coin_x" + i, coin_trans.position.x);
            PlayerPrefs.SetFloat(GameState.game_type + "_s_sp_coin_y" + i, coin_trans.position.y);
            PlayerPrefs.SetFloat(GameState.game_type + "_s_sp_coin_z" + i, coin_trans.position.z);
        }
        PlayerPrefs.SetInt(GameState.game_type + "_" + SP_COINS_SAVED_PLAYER_PREF_KEY, saved_count);
    }

    /// <summary>
    /// On pause, the player's coin total is stored under its key and the table is saved. Resume
    /// does nothing.
    /// </summary>
    public virtual void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            PlayerPrefs.SetInt(GameState.game_type + "_" + TOTAL_COINS_PLAYER_PREF_KEY, GameState.player_coins);
            Save_All_Coins();
        }
    }

    public virtual void OnApplicationQuit()
    {
        Save_All_Coins();
    }

    /// <summary>
    /// Rebuilds the table from PlayerPrefs. Each coin is created at the spawn point, registered,
    /// given its saved position and angles, and then removed if outside the load bounds. Special
    /// coins are capped at 10, and their saving is turned on at the end.
    /// </summary>
    public virtual void Load_All_Coins()
    {
        int gold_coin_count = sTools.Get_Pref(GameState.game_type + "_s_nb_coins_saved", 0);
        for (int i = 0; i < gold_coin_count; i++)
        {
            // Restored coins in this array always use the plain prefab, so they land back in the
            // array they were saved from.
            GameObject new_coin = (GameObject)Instantiate(PREFAB_GOLD_COIN, TRANS_COIN_SPAWN.position, TRANS_COIN_SPAWN.rotation);
            Coin coin = (Coin)new_coin.GetComponent(typeof(Coin));
            coin.touched_down = 1;
            Transform coin_trans = new_coin.transform;
            Vector3 position = coin_trans.position;
            position.x = sTools.Get_Pref(GameState.game_type + "_s_nbCoinx" + i, 0f);
            coin_trans.position = position;
            Vector3 position2 = coin_trans.position;
            position2.y = sTools.Get_Pref(GameState.game_type + "_s_nbCoiny" + i, 0f);
            coin_trans.position = position2;
            Vector3 position3 = coin_trans.position;
            position3.z = sTools.Get_Pref(GameState.game_type + "_s_nbCoinz" + i, 0f);
            coin_trans.position = position3;
            Vector3 eulerAngles = coin_trans.eulerAngles;
            eulerAngles.x = sTools.Get_Pref(GameState.game_type + "_s_nbCoinax" + i, 0f);
            coin_trans.eulerAngles = eulerAngles;
            Vector3 eulerAngles2 = coin_trans.eulerAngles;
            eulerAngles2.y = sTools.Get_Pref(GameState.game_type + "_s_nbCoinay" + i, 0f);
            coin_trans.eulerAngles = eulerAngles2;
            Vector3 eulerAngles3 = coin_trans.eulerAngles;
            eulerAngles3.z = sTools.Get_Pref(GameState.game_type + "_s_nbCoinaz" + i, 0f);
            coin_trans.eulerAngles = eulerAngles3;
            // The coin must be registered before the bounds check, because an out-of-bounds coin
            // is removed through Remove_Coin, which searches the arrays.
            Add_New_Gold_Coin(new_coin, false);
            Destroy_If_Out_Of_Bounds(coin_trans);
        }
        int box_coin_count = sTools.Get_Pref(GameState.game_type + "_s_b_coins_saved", 0);
        for (int i = 0; i < box_coin_count; i++)
        {
            GameObject new_coin = (GameObject)Instantiate(PREFAB_GOLD_COIN_W_BOX, TRANS_COIN_SPAWN.position, TRANS_COIN_SPAWN.rotation);
            Coin coin = (Coin)new_coin.GetComponent(typeof(Coin));
            coin.touched_down = 1;
            Transform coin_trans = new_coin.transform;
            Vector3 position4 = coin_trans.position;
            position4.x = sTools.Get_Pref(GameState.game_type + "_s_bCoinx" + i, 0f);
            coin_trans.position = position4;
            Vector3 position5 = coin_trans.position;
            position5.y = sTools.Get_Pref(GameState.game_type + "_s_bCoiny" + i, 0f);
            coin_trans.position = position5;
            Vector3 position6 = coin_trans.position;
            position6.z = sTools.Get_Pref(GameState.game_type + "_s_bCoinz" + i, 0f);
            coin_trans.position = position6;
            Vector3 eulerAngles4 = coin_trans.eulerAngles;
            eulerAngles4.x = sTools.Get_Pref(GameState.game_type + "_s_bCoinax" + i, 0f);
            coin_trans.eulerAngles = eulerAngles4;
            Vector3 eulerAngles5 = coin_trans.eulerAngles;
            eulerAngles5.y = sTools.Get_Pref(GameState.game_type + "_s_bCoinay" + i, 0f);
            coin_trans.eulerAngles = eulerAngles5;
            Vector3 eulerAngles6 = coin_trans.eulerAngles;
            eulerAngles6.z = sTools.Get_Pref(GameState.game_type + "_s_bCoinaz" + i, 0f);
            coin_trans.eulerAngles = eulerAngles6;
            Add_New_Gold_Coin(new_coin, true);
            Destroy_If_Out_Of_Bounds(coin_trans);
        }
        int special_coin_count = sTools.Get_Pref(GameState.game_type + "_" + SP_COINS_SAVED_PLAYER_PREF_KEY, 0);
        // Only the first 10 saved special coins are restored. Later saved entries are ignored and
        // will be overwritten by the next save.
        if (special_coin_count > 10)
        {
            special_coin_count = 10;
        }
        for (int i = 0; i < special_coin_count; i++)
        {
            // A missing type key falls back to slot 1. The stored value is used directly as an
            // index into SPECIAL_COIN_PREFABS.
            int coin_type = sTools.Get_Pref(GameState.game_type + "_s_sp_coin_type" + i, 1);
            GameObject new_coin = (GameObject)Instantiate(SPECIAL_COIN_PREFABS[coin_type], TRANS_COIN_SPAWN.position, TRANS_COIN_SPAWN.rotation);
            Transform coin_transform = new_coin.transform;
            Coin coin = (Coin)new_coin.GetComponent(typeof(Coin));
            coin.Set_Coin_Type(coin_type);
            Add_New_Special_Coin(new_coin);
            // Giant coins keep their prefab scale and are marked as at rest. Every other special
            // coin is scaled to the final 1.25 in x and y at once, without the stepped growth.
            if (coin.Is_Giant_Coin())
            {
                coin.touched_down = 1;
            }
            else
            {
                Vector3 localScale = coin_transform.localScale;
                localScale.x = coin_transform.localScale.x * SPECIAL_COIN_FINAL_SCALE;
                coin_transform.localScale = localScale;
                Vector3 localScale2 = coin_transform.localScale;
                localScale2.y = coin_transform.localScale.y * SPECIAL_COIN_FINAL_SCALE;
                coin_transform.localScale = localScale2;
            }
            Vector3 position7 = coin_transform.position;
            position7.x = sTools.Get_Pref(GameState.game_type + "_s_sp_coin_x" + i, 0f);
            coin_transform.position = position7;
            Vector3 position8 = coin_transform.position;
            position8.y = sTools.Get_Pref(GameState.game_type + "_s_sp_coin_y" + i, 0f);
            coin_transform.position = position8;
            Vector3 position9 = coin_transform.position;
            position9.z = sTools.Get_Pref(GameState.game_type + "_s_sp_coin_z" + i, 0f);
            coin_transform.position = position9;
            Vector3 eulerAngles7 = coin_transform.eulerAngles;
            eulerAngles7.x = sTools.Get_Pref(GameState.game_type + "_s_sp_coin_ax" + i, 0f);
            coin_transform.eulerAngles = eulerAngles7;
            Vector3 eulerAngles8 = coin_transform.eulerAngles;
            eulerAngles8.y = sTools.Get_Pref(GameState.game_type + "_s_sp_coin_ay" + i, 0f);
            coin_transform.eulerAngles = eulerAngles8;
            Vector3 eulerAngles9 = coin_transform.eulerAngles;
            eulerAngles9.z = sTools.Get_Pref(GameState.game_type + "_s_sp_coin_az" + i, 0f);
            coin_transform.eulerAngles = eulerAngles9;
            Destroy_If_Out_Of_Bounds(coin_transform);
        }
        // Set after the loop, so a save after loading writes at most these 10 restored coins plus
        // any added later.
        m_loaded_special_coins = true;
    }

    /// <summary>
    /// Removes the coin if any axis lies outside the LOAD bounds. The upper checks are written as
    /// !(value &lt;= max), so a NaN position also counts as out of bounds.
    /// </summary>
    public virtual void Destroy_If_Out_Of_Bounds(Transform coin_transform)
    {
        bool out_of_bounds = false;
        if (coin_transform.position.x < LOAD_MIN_X || !(coin_transform.position.x <= LOAD_MAX_X))
        {
            out_of_bounds = true;
        }
        if (coin_transform.position.y < LOAD_MIN_Y || !(coin_transform.position.y <= LOAD_MAX_Y))
        {
            out_of_bounds = true;
        }
        if (coin_transform.position.z < LOAD_MIN_Z || !(coin_transform.position.z <= LOAD_MAX_Z))
        {
            out_of_bounds = true;
        }
        if (out_of_bounds)
        {
            Remove_Coin(coin_transform.gameObject);
        }
    }

    /// <summary>
    /// Creates a special coin of the given slot at an exact world position and Euler rotation. It
    /// registers it, sets its type, optionally sparkles and plays the creation sound, starts the
    /// stepped growth, and saves the special coins right away.
    /// </summary>
    public virtual GameObject SpawnSpecialCoin(int coinType, float posXWorld, float posYWorld, float posZWorld, float rotationX, float rotationY, float rotationZ, bool play_SFX, bool play_sparkle)
    {
        GameObject new_coin = (GameObject)Instantiate(SPECIAL_COIN_PREFABS[coinType], new Vector3(posXWorld, posYWorld, posZWorld), Quaternion.Euler(rotationX, rotationY, rotationZ));
        Add_New_Special_Coin(new_coin);
        Coin coin = (Coin)new_coin.GetComponent(typeof(Coin));
        coin.Set_Coin_Type(coinType);
        if (play_sparkle)
        {
            StartCoroutine_Auto(coin.Sparkle());
        }
        if (play_SFX)
        {
            if (coinType != 13)
            {
                GameState.sound_script.play_character_sfx("create_special_coin");
            }
            else
            {
                GameState.sound_script.play_character_sfx("create_ninja_coin");
            }
        }
        // Growth runs over the next frames, so the save below happens before it ends. That does
        // not matter, since saves store type and pose but not scale.
        StartCoroutine_Auto(scale_special_coin(new_coin));
        // Saved only when special coins are already loaded; before that the save returns without
        // writing.
        Save_Special_Coins_In_Game();
        return new_coin;
    }

    /// <summary>
    /// Multiplies x and y by 1.08 three times (about 1.26 overall), or by 1.12 (about 1.40) with
    /// large coins, 0.01 s apart. It stops scaling if the coin is destroyed partway.
    /// </summary>
    public virtual IEnumerator scale_special_coin(GameObject coin)
    {
        float scale_multiplier = 1.08f;
        if (GameState.using_large_coins)
        {
            scale_multiplier = 1.12f;
        }
        for (int i = 0; i < 3; i++)
        {
            if (coin)
            {
                Vector3 localScale = coin.transform.localScale;
                localScale.x = coin.transform.localScale.x * scale_multiplier;
                coin.transform.localScale = localScale;
                Vector3 localScale2 = coin.transform.localScale;
                localScale2.y = coin.transform.localScale.y * scale_multiplier;
                coin.transform.localScale = localScale2;
                yield return new WaitForSeconds(0.01f);
            }
        }
    }

    /// <summary>
    /// Spawns a purple-slot coin at a random x in [-0.4, 0.4], with sound and sparkle. It then
    /// plays the poof effect at the same x, at floor height, if a prefab is set.
    /// </summary>
    public virtual void SpawnNinjaCoin()
    {
        float pos_x = Random.Range(-0.4f, 0.4f);
        SpawnSpecialCoin(COIN_PREFAB_INDEX_PURPLE, pos_x, 0.3f, 0.6f, 90f, 0f, 0f, true, true);
        if (!NINJA_COIN_POOF_PARTICLE_FX)
        {
            return;
        }
        GameObject poof_fx = (GameObject)Instantiate(NINJA_COIN_POOF_PARTICLE_FX, new Vector3(pos_x, 0f, 0.6f), Quaternion.identity);
        if (poof_fx)
        {
            ParticleEmitter particleEmitter = poof_fx.GetComponent(typeof(ParticleEmitter)) as ParticleEmitter;
            if (particleEmitter)
            {
                // The legacy ParticleEmitter is switched on only when the instantiated effect has
                // that component.
                particleEmitter.emit = true;
            }
        }
    }

    /// <summary>
    /// Places three silver coins in a triangle 1.26 above the given height and makes them children
    /// of the scene object named Trap_Door, so they move with it. No sparkle or sound is played,
    /// but each spawn still saves the special coins.
    /// </summary>
    public virtual void spawn_trap_reward_coins(float height)
    {
        GameObject trap_door = GameObject.Find("Trap_Door");
        GameObject reward_coin = null;
        height += 1.26f;
        reward_coin = SpawnSpecialCoin(COIN_PREFAB_INDEX_SILVER, 0.25f, height, -1.2f, 90f, 0f, 0f, false, false);
        reward_coin.transform.parent = trap_door.transform;
        reward_coin = SpawnSpecialCoin(COIN_PREFAB_INDEX_SILVER, -0.25f, height, -1.2f, 90f, 0f, 0f, false, false);
        reward_coin.transform.parent = trap_door.transform;
        reward_coin = SpawnSpecialCoin(COIN_PREFAB_INDEX_SILVER, 0f, height, -0.8f, 90f, 0f, 0f, false, false);
        reward_coin.transform.parent = trap_door.transform;
    }
}
