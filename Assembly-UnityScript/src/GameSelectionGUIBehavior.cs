/*
 * Drives the country-selection screen: it shows coins, level, prize-collection percentage and coin
 * regeneration rates for the selected country, highlights its map icon, and switches between
 * locked and unlocked panels. Start makes sure the persistent selection object and the Android
 * helper exist, caches the map icon scales, and then restores the last played country through
 * ChangeSelectedGame, which leads into ChangeUIElementsBasedOnGameSelected. Each frame, Update
 * polls touches, and a tap that begins and ends on the same object goes to DoButtonAction.
 * Launching a country writes it to the persistent object, records a metrics event and loads the
 * Loading scene. Lock state comes from the MachineUnlockingManager on the main camera and is
 * published in GameState.m_machine_is_locked.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class GameSelectionGUIBehavior : MonoBehaviour
{
    /// <summary>
    /// When set, Start deletes every PlayerPrefs key before anything reads them, so the screen
    /// behaves as on a first run.
    /// </summary>
    [SerializeField]
    private bool m_delete_prefs_on_startup;
    /// <summary>
    /// When set, MachineIsLocked returns false for every country, so the locked panels and lock
    /// icons are never shown.
    /// </summary>
    [SerializeField]
    private bool dont_lock_any_machine;
    public TextMesh coinsTextAmount;
    public TextMesh levelTextAmount;
    public TextMesh prizeCollectionTextAmount;
    public TextMesh coinRegenOfflineAmount;
    public TextMesh coinRegenOnlineAmount;
    public GameObject[] guiGameSpecificObjects;
    public GameObject audioSource;
    [NonSerialized]
    public float timeSinceUserLastSwiped;
    /// <summary>
    /// The object a tap must hit to launch the selected country. ChangeGameLogo sets it by name
    /// lookup, and for a locked country AdjustUIElementsIfMachineIsLocked replaces it with that
    /// country's lock icon.
    /// </summary>
    private GameObject playButton;
    [NonSerialized]
    public string selectedGame;
    /// <summary>
    /// The object under the touch when it began. A press only counts if the touch ends on this same
    /// object.
    /// </summary>
    private GameObject last_button_touched;
    [SerializeField]
    private GameObject choose_desinatin_text;
    private int tj_points_user_can_spend;
    private int cp_points_user_can_spend;
    private bool show_hide_flag_tj_button;
    private bool show_hide_flag_cp_button;
    private PersistentGameSelected persistentGameSelectedObj;
    public GameObject GAMESELECTED_PREFAB;
    public GameObject ANDROID_HELPER_PREFAB;
    /// <summary>
    /// Captures summed over all collectables, each capped per prize. These start at 2 of 3 from the
    /// constructor until GetPrizeStats overwrites both.
    /// </summary>
    private float current_num_prizes;
    private float total_num_prizes;
    [SerializeField]
    private GameObject[] lock_icon;
    [SerializeField]
    private GameObject[] play_button;
    [SerializeField]
    private GameObject coin_regen_rates_offline_text_amount;
    [SerializeField]
    private GameObject coin_regen_rates_online_text_amount;
    [SerializeField]
    private GameObject coins_text_amount;
    [SerializeField]
    private GameObject level_text_amount;
    [SerializeField]
    private GameObject prize_collection_text_amount;
    [SerializeField]
    private GameObject total_xp_text_amount;
    [SerializeField]
    private GameObject total_level_text_amount;
    [SerializeField]
    public GameObject luggage_stats_text;
    [SerializeField]
    private GameObject luggage_text;
    [SerializeField]
    public GameObject passport_stats_text;
    [SerializeField]
    private GameObject passport_stats;
    [SerializeField]
    public GameObject ticket_stats_text;
    [SerializeField]
    private GameObject ticket_text;
    [SerializeField]
    public GameObject backpack_stats_text;
    [SerializeField]
    private GameObject backpack_text;
    [SerializeField]
    public GameObject ticket_europe_stats_text;
    [SerializeField]
    private GameObject ticket_europe_text;
    [SerializeField]
    private GameObject unlock_text_01;
    [SerializeField]
    private GameObject unlock_text_02;
    [SerializeField]
    private GameObject unlock_text_03;
    [SerializeField]
    private GameObject communicatedWithiTunesText;
    [SerializeField]
    private GameObject purchaseUnlockItemText;
    [SerializeField]
    private GameObject unlockedMachineGUIElements;
    [SerializeField]
    private GameObject lockedMachineGUIElements;
    /// <summary>
    /// Indexed like GameState.game_types. All entries are hidden first, then only the selected
    /// locked country's entry is shown.
    /// </summary>
    [SerializeField]
    private GameObject[] m_locked_machine_gui_elements;
    [SerializeField]
    private GameObject luggageButton;
    [SerializeField]
    private GameObject passportButton;
    [SerializeField]
    private GameObject ticketButton;
    [SerializeField]
    private GameObject backpackButton;
    [SerializeField]
    private GameObject europeTicketButton;
    [SerializeField]
    private GameObject unlockSpecificItemPopupDialogue;
    [SerializeField]
    private GameObject[] m_map_icons;
    [SerializeField]
    private float m_map_icon_selected_scale;
    /// <summary>
    /// Holds the unscaled icon sizes captured in Start, so that highlighting the selection never
    /// compounds the scale.
    /// </summary>
    private Vector3[] m_map_icon_original_scales;
    [SerializeField]
    private GameObject[] m_unlocked_maps;
    [SerializeField]
    private ExitPrompt m_exit_prompt;

    public GameSelectionGUIBehavior()
    {
        selectedGame = "China";
        current_num_prizes = 2f;
        total_num_prizes = 3f;
    }

    public virtual void Start()
    {
        if (m_delete_prefs_on_startup)
        {
            Debug.LogWarning("DEVELOPER CHEAT LEFT ON!!!!");
            PlayerPrefs.DeleteAll();
        }
        // The clone is looked up by name first, so returning to this scene reuses the existing
        // object instead of creating a second one.
        GameObject game_selected_object = GameObject.Find("PersistentGameSelected(Clone)");
        if (!game_selected_object)
            game_selected_object = (GameObject)UnityEngine.Object.Instantiate(GAMESELECTED_PREFAB);
        if (!game_selected_object)
            Debug.Log("No game selected object instantiated.");
        else
            persistentGameSelectedObj = (PersistentGameSelected)game_selected_object.GetComponent("PersistentGameSelected");
        if (!persistentGameSelectedObj)
            Debug.Log("Could not find PersistentGameSelected component on persistentGameSelectedObj object");
        GameObject android_helper = GameObject.Find("AndroidHelper(Clone)");
        if (!android_helper)
        {
            android_helper = (GameObject)UnityEngine.Object.Instantiate(ANDROID_HELPER_PREFAB);
            // Only a newly created helper is marked to survive scene loads; a found clone is
            // assumed to persist already.
            UnityEngine.Object.DontDestroyOnLoad(android_helper);
        }
        if (SystemInfoHelper.OSVersionIsGreaterOrEqualToThisVersion("2.2"))
            GameState.playhaven_supported = true;
        timeSinceUserLastSwiped = Time.time;
        ChangeColorOfAllTextOnUI(Color.black);
        // Scales must be cached before ChangeSelectedGame below, because that call restores each
        // icon from this array before enlarging the selected one. Null icon slots keep a zero
        // vector.
        m_map_icon_original_scales = new Vector3[GameState.game_types.Length];
        for (int i = 0; i < GameState.game_types.Length; i++)
        {
            if (m_map_icons[i])
            {
                m_map_icon_original_scales[i] = m_map_icons[i].transform.localScale;
            }
        }
        // Restores the last played country, falling back to China when the pref is absent.
        ChangeSelectedGame(sTools.Get_Pref("last_game_played", "China"));
        enable_unlocked_countries();
    }

    /// <summary>
    /// Ignores icons other than the current selection, so only a tap on the already selected icon
    /// launches it. It uses the same sequence as the play button: metrics, scene-unload
    /// notification, loading the Loading scene, then hiding the banner.
    /// </summary>
    public virtual void UserClickedIcon(string game_type)
    {
        if (game_type != selectedGame)
            return;
        persistentGameSelectedObj.game_selected = game_type;

        MetricsJavascriptInformationConverter metric_converter = new MetricsJavascriptInformationConverter();
        metric_converter.add_param("Machine", persistentGameSelectedObj.game_selected);
        metric_converter.track_event("MachineOpened", "Stats", "Machine", string.Empty);

        MetricsJavascriptInformationConverter.set_machine_name(selectedGame);

        SceneUnloadNotifier.on_scene_unload();

        Application.LoadLevel("Loading");

        AdSystem.hide_banner();
    }

	public virtual void ChangeSelectedGame(string selected_game)
    {
        selectedGame = selected_game;
        ChangeUIElementsBasedOnGameSelected(selectedGame);
    }

    public virtual void Update()
    {
        // Until the China_not_a_fresh_install pref is nonzero, the screen sends the player
        // straight into China on every frame, before any touch handling runs.
        if (sTools.Get_Pref("China_not_a_fresh_install", 0) == 0)
        {
            persistentGameSelectedObj.game_selected = "China";
            MetricsJavascriptInformationConverter metric_converter = new MetricsJavascriptInformationConverter();
            metric_converter.add_param("Machine", persistentGameSelectedObj.game_selected);
            metric_converter.track_event("MachineOpened", "Stats", "Machine", string.Empty);

            MetricsJavascriptInformationConverter.set_machine_name(selectedGame);

            SceneUnloadNotifier.on_scene_unload();
            Application.LoadLevel("Loading");

            AdSystem.hide_banner();
        }
        CheckForButtonPresses();
    }

    public virtual void ChangeUIElementsBasedOnGameSelected(string game_type)
    {
        // GameState.game_type is set first, because Set_All_Bonus_Indexes and the regen-rate
        // getters below read the shared game state.
        GameState.game_type = game_type;
        CollectionBonus.Set_All_Bonus_Indexes();
        ChangeGameLogo(game_type);
        AdjustUIElementsIfMachineIsLocked();
        
        MetricsJavascriptInformationConverter.advance_state(Application.loadedLevelName + ":" + game_type + "UI");
        // The displayed coins are the regenerated coins plus the stored total, which defaults to
        // the country's starting amount. Any other game type leaves the previous text unchanged.
        if (game_type == "China")
            coinsTextAmount.text = (GameState.CalculateCoinsGainedFromRegenRate() + sTools.Get_Pref(game_type + "_total_coins", ABVariables.STARTING_COINS_CHINA.Value)).ToString();
        else if (game_type == "Japan")
            coinsTextAmount.text = (GameState.CalculateCoinsGainedFromRegenRate() + sTools.Get_Pref(game_type + "_total_coins", ABVariables.STARTING_COINS_JAPAN.Value)).ToString();
        else if (game_type == "Europe")
            coinsTextAmount.text = (GameState.CalculateCoinsGainedFromRegenRate() + sTools.Get_Pref(game_type + "_total_coins", ABVariables.STARTING_COINS_EUROPE.Value)).ToString();
        int current_xp = sTools.Get_Pref(game_type + "_current_xp", 0);
        levelTextAmount.text = ConvertXpToLevel(current_xp).ToString();
        GetPrizeStats(game_type);
        // The percentage is cut to one decimal place rather than rounded. For example, 50 captures
        // out of 216 gives 23.148148 as a string, the dot is at index 2, and Substring(0, 4)
        // yields 23.1, shown as 23.1%.
        string string_prizes_total = ((current_num_prizes / total_num_prizes) * 100f).ToString();
        int index_of_decimal_point = string_prizes_total.IndexOf(".");
        prizeCollectionTextAmount.text = index_of_decimal_point <= 0 ? string_prizes_total : string_prizes_total.Substring(0, (index_of_decimal_point + 2));
        prizeCollectionTextAmount.text = prizeCollectionTextAmount.text + "%";
        coinRegenOfflineAmount.text = "1 coin per " + CollectionBonus.Get_Offline_Coin_Regen_Rate() + " min.";
        coinRegenOnlineAmount.text = "1 coin per " + CollectionBonus.Get_Online_Coin_Regen_Rate() + " sec.";
        int i = 0;
        // Every icon is reset to its cached size before the selected one is multiplied. With an
        // original scale of 1 and a selected scale of 1.2, the selected icon becomes 1.2 instead
        // of growing on each selection.
        while (i < GameState.game_types.Length)
        {
            if (m_map_icons[i])
                m_map_icons[i].transform.localScale = m_map_icon_original_scales[i];
            i++;
        }
        ChangeColorOfAllTextOnUI(Color.black);
        // An unknown game type maps to index 0, so the first icon gets highlighted in that case.
        m_map_icons[GetIndexForGameType(selectedGame)].transform.localScale = (m_map_icons[GetIndexForGameType(selectedGame)].transform.localScale * m_map_icon_selected_scale);
    }

    public virtual void AdjustUIElementsIfMachineIsLocked()
    {
        // Uses selectedGame rather than a parameter, so callers must assign selectedGame before
        // this runs.
        int index_of_language = GetIndexForGameType(selectedGame);
        GameState.m_machine_is_locked = MachineIsLocked(selectedGame);
        enable_unlocked_countries();
              
        GameObject current_gameobject;
        int j = 0;
        GameObject[] ref_m_locked_machine_gui_elements = m_locked_machine_gui_elements;
        for (int count = ref_m_locked_machine_gui_elements.Length; j < count; j++)
        {
            current_gameobject = ref_m_locked_machine_gui_elements[j];
            if (current_gameobject)
                current_gameobject.SetActiveRecursively(false);
        }
        if (GameState.m_machine_is_locked)
        {
            // The locked branch hides the country's logo object and points playButton at its lock
            // icon. It returns early, so ChangeGameLogo is not rerun and the logo stays hidden.
            m_locked_machine_gui_elements[index_of_language].SetActiveRecursively(true);
            unlockedMachineGUIElements.SetActiveRecursively(false);
            lockedMachineGUIElements.SetActiveRecursively(true);
            guiGameSpecificObjects[index_of_language].SetActiveRecursively(false);
            playButton = lock_icon[index_of_language];

            // Each stats line reads as obtained over one. Japan shows luggage and ticket, Europe
            // shows backpack and the Europe ticket, and both show the passport.
            if (GameState.game_type == "Japan")
            {
                ((TextMesh)luggage_stats_text.GetComponent(typeof(TextMesh))).text = ((MachineUnlockingManager)Camera.main.GetComponent(typeof(MachineUnlockingManager))).obtainedLuggage.ToString() + "/1";
                ((TextMesh)ticket_stats_text.GetComponent(typeof(TextMesh))).text = ((MachineUnlockingManager)Camera.main.GetComponent(typeof(MachineUnlockingManager))).obtainedTicket.ToString() + "/1";
            }
            else if (GameState.game_type == "Europe")
            {
                ((TextMesh)backpack_stats_text.GetComponent(typeof(TextMesh))).text = ((MachineUnlockingManager)Camera.main.GetComponent(typeof(MachineUnlockingManager))).obtainedBackpack.ToString() + "/1";
                ((TextMesh)ticket_europe_stats_text.GetComponent(typeof(TextMesh))).text = ((MachineUnlockingManager)Camera.main.GetComponent(typeof(MachineUnlockingManager))).obtainedTicketEurope.ToString() + "/1";
            }

            ((TextMesh)passport_stats_text.GetComponent(typeof(TextMesh))).text = ((MachineUnlockingManager)Camera.main.GetComponent(typeof(MachineUnlockingManager))).obtainedPassport.ToString() + "/1";           
            return;
        }
        guiGameSpecificObjects[index_of_language].SetActiveRecursively(true);
        unlockedMachineGUIElements.SetActiveRecursively(true);
        lockedMachineGUIElements.SetActiveRecursively(false);
        // ChangeGameLogo runs again here so that playButton is restored to the named play button
        // after a locked country may have replaced it with a lock icon.
        ChangeGameLogo(selectedGame);
    }

    private void ChangeColorOfAllTextOnUI(Color color)
    {
        // This recolours every object tagged Text in the scene, not just this screen's fields, and
        // each of them needs a renderer.
        GameObject[] objects_with_text_tag = GameObject.FindGameObjectsWithTag("Text");
        GameObject current_gameobject;
        int i = 0;
        GameObject[] ref_objects_with_text_tag = objects_with_text_tag;
        for (int count = ref_objects_with_text_tag.Length; i < count; i++)
        {
            current_gameobject = ref_objects_with_text_tag[i];
            current_gameobject.renderer.material.color = color;
        }
    }

    private void CheckForButtonPresses()
    {
        Ray ray;
        if (InputTools.Get_Touch_Count() > 0)
        {
            Touch touch = new Touch();
            // When GameState.testing_in_editor is set, a default Touch is passed to InputTools
            // instead of reading the real first touch.
            if (!GameState.testing_in_editor)
                touch = Input.GetTouch(0);
            ray = Camera.main.ScreenPointToRay(InputTools.Get_Position(touch));
            // A press is recorded when the touch begins and acted on only when it ends over the
            // same hit object, so dragging off a button cancels the press.
            if (InputTools.Phase_is_Began(touch))
            {
                if (InputTools.Raycast_Hit_Something(touch))
                    last_button_touched = InputTools.hit_object;
            }
            else if (InputTools.Phase_is_Ended(touch) && InputTools.Raycast_Hit_Something(touch) && last_button_touched == InputTools.hit_object)
                DoButtonAction(last_button_touched);
        }
        if ((Application.platform == RuntimePlatform.Android) && (typeof(GameState) != null) && (!GameState.specific_popup_open) && (!GameState.general_popup_open) && (Input.GetKeyDown(KeyCode.Escape)) && (m_exit_prompt != null))
        {
            // On Android, the back key toggles the exit prompt only while no specific or general
            // popup is open.
            m_exit_prompt.toggle_prompt();
        }
    }

    private void DoButtonAction(GameObject button_pressed)
    {
        // The branches compare object identity, so only the exact assigned GameObjects react. Each
        // item button opens the same popup with a different item key.
        if (button_pressed == playButton)
        {
            persistentGameSelectedObj.game_selected = selectedGame;

            MetricsJavascriptInformationConverter metric_converter = new MetricsJavascriptInformationConverter();
            metric_converter.add_param("Machine", selectedGame);
            metric_converter.track_event("MachineOpened", "Stats", "Machine", string.Empty);

            MetricsJavascriptInformationConverter.set_machine_name(selectedGame);
            
            SceneUnloadNotifier.on_scene_unload();
            Application.LoadLevel("Loading");

            AdSystem.hide_banner();
        }
        else if (button_pressed == luggageButton)
            ((UnlockSpecificItemPopupDialogueBehavior)unlockSpecificItemPopupDialogue.GetComponent(typeof(UnlockSpecificItemPopupDialogueBehavior))).ShowInfo("luggage");
        else if (button_pressed == passportButton)
            ((UnlockSpecificItemPopupDialogueBehavior)unlockSpecificItemPopupDialogue.GetComponent(typeof(UnlockSpecificItemPopupDialogueBehavior))).ShowInfo("passport");
        else if (button_pressed == ticketButton)
            ((UnlockSpecificItemPopupDialogueBehavior)unlockSpecificItemPopupDialogue.GetComponent(typeof(UnlockSpecificItemPopupDialogueBehavior))).ShowInfo("ticket");
        else if (button_pressed == backpackButton)
            ((UnlockSpecificItemPopupDialogueBehavior)unlockSpecificItemPopupDialogue.GetComponent(typeof(UnlockSpecificItemPopupDialogueBehavior))).ShowInfo("backpack");
        else if (button_pressed == europeTicketButton)
            ((UnlockSpecificItemPopupDialogueBehavior)unlockSpecificItemPopupDialogue.GetComponent(typeof(UnlockSpecificItemPopupDialogueBehavior))).ShowInfo("ticket_europe");
    }

    private void ChangeGameLogo(string game_type)
    {
        GameObject current_gui_object;
        int i = 0;
        GameObject[] ref_guiGameSpecificObjects = guiGameSpecificObjects;
        for (int count = ref_guiGameSpecificObjects.Length; i < count; i++)
        {
            current_gui_object = ref_guiGameSpecificObjects[i];
            // The name with its first three characters removed is compared to the country, so an
            // object named as three characters followed by Japan matches Japan. Names shorter than
            // three characters throw here.
            if (current_gui_object.name.Substring(3) == game_type)
            {
                current_gui_object.SetActiveRecursively(true);
                playButton = GameObject.Find(game_type + "PlayButton");
                if (!playButton)
                    Debug.Log("Could not find play button: " + game_type + "PlayButton");
            }
            else
                current_gui_object.SetActiveRecursively(false);
        }
    }

    private void enable_unlocked_countries()
    {
        // Starts at index 1, so the first entry of GameState.game_types never has its unlocked map
        // toggled. Each other map is shown exactly when MachineIsLocked reports that country as
        // open.
        for (int game_index = 1; game_index < GameState.game_types.Length; game_index++)
        {
            if (!m_unlocked_maps[game_index])
                Debug.LogError(GameState.game_types[game_index] + " unlocked map object not set");
            if (!MachineIsLocked(GameState.game_types[game_index]))
            {
                m_unlocked_maps[game_index].active = true;
                continue;
            }
            m_unlocked_maps[game_index].active = false;
        }
    }

    /// <summary>
    /// This is a linear search over GameState.game_types. An unmatched name logs a message and
    /// returns 0, so callers quietly fall back to the first entry's objects.
    /// </summary>
    private int GetIndexForGameType(string gameType)
    {
        for (int i = 0; i < GameState.game_types.Length; i++)
        {
            if (GameState.game_types[i] == gameType)
                return i;
        }
        Debug.Log("Game type not found. This cant be good.");
        return 0;
    }

    private bool MachineIsLocked(string gameType)
    {
        if (dont_lock_any_machine)
            return false;
        if (gameType == "China")
            return false;
        // CheckIfMachineShouldBeUnlocked runs before MachineIsUnlocked, so any pending unlock is
        // applied before the result is read. Unknown names log a message and count as locked.
        if (gameType == "Japan" || gameType == "Europe")
        {
            ((MachineUnlockingManager)Camera.main.GetComponent(typeof(MachineUnlockingManager))).CheckIfMachineShouldBeUnlocked(gameType);
            if (((MachineUnlockingManager)Camera.main.GetComponent(typeof(MachineUnlockingManager))).MachineIsUnlocked(gameType))
                return false;
        }
        else
            Debug.Log("Unknown game type.");
        return true;
    }

    public static int ConvertXpToLevel(int current_xp)
    {
        // Calling this static helper also updates Progression.current_level as a side effect,
        // which the result is read from.
        Progression.Loading_Determine_Level_And_Level_Reqs(current_xp);
        return Progression.current_level;
    }

    private void GetPrizeStats(string game_type)
    {
        int num_symbols_captures_row_counter = 0;
        int NUM_SYMBOLS = 4;
        int MAX_CAPTURES_PER_PRIZE = 6;
        int TOTAL_NUM_COLLECTABLES = 9;
        current_num_prizes = 0f;
        if (game_type == "Japan")
            TOTAL_NUM_COLLECTABLES = 10;
        if (game_type == "Europe")
            TOTAL_NUM_COLLECTABLES = 9;
        int i = 0;
        // Loops over collectables times symbols keys. For example, with four symbols, i = 13 reads
        // China_collectable31, and each value is capped at six.
        while (i < TOTAL_NUM_COLLECTABLES * NUM_SYMBOLS)
        {
            string collectable_key = game_type + "_collectable" + i / NUM_SYMBOLS + string.Empty + i % NUM_SYMBOLS;
            int prize_captures = sTools.Get_Pref(collectable_key, 0);
            if (prize_captures > MAX_CAPTURES_PER_PRIZE)
                prize_captures = MAX_CAPTURES_PER_PRIZE;
            current_num_prizes += prize_captures;
            i++;
        }
        // The total is symbols × collectables × cap, so China and Europe give 4 × 9 × 6 = 216 and
        // Japan gives 4 × 10 × 6 = 240.
        total_num_prizes = (NUM_SYMBOLS * TOTAL_NUM_COLLECTABLES * MAX_CAPTURES_PER_PRIZE);
    }

    public virtual void OnApplicationPause(bool paused)
    {
        // Refreshes only on resume, and only when GameState.time_script is set, so the regenerated
        // coins shown account for the time spent paused.
        if (paused || !GameState.time_script)
            return;
        ChangeUIElementsBasedOnGameSelected(GameState.game_type);
    }

    public virtual void Main()
    {
    }
}
