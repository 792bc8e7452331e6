/*
 * Sets up the game-selection scene. The first Awake in a run starts services once. Start then
 * records the game type, the sound setting and the device generation, and grants a ticket and a
 * passport to players whose saved China progress qualifies.
 */
using UnityEngine;

[System.Serializable]
public class GameSelectionSceneBehavior : MonoBehaviour {
	[SerializeField] private GameObject GAMESELECTIONGUIOBJ;

	/// <summary>
	/// Static, so it survives scene reloads and the services start only once per run.
	/// </summary>
	private static bool s_services_started = false;

	public void Awake () {
		Debug.Log(  Time.time + ": GameSelectionSceneBehavior.Awake()" );
		if (!s_services_started) {
			s_services_started = true;
			Start_Services();
		}
	}

	// Once a run, as the program starts: the install and update times, then analytics and the A/B test with the advertiser id.
	private static void Start_Services() {
		TimeUtility.update_legacy_timestamps();
		// Read before the install time is written, so a first launch counts as a new player.
		bool new_player = !PlayerPrefs.HasKey(TimeUtility.INSTALL_TIME);
		TimeUtility.Set_Install_Time_If_None_Exists();
		// Any change of version, up or down, marks an update time. A first launch, where the
		// default -1 is read, does too.
		if (PlayerPrefs.GetFloat("app_version", -1f) != AppInfo.Instance.Version) TimeUtility.Set_Update_Time();
		PlayerPrefs.SetFloat("app_version", AppInfo.Instance.Version);
		// Analytics start only when the advertiser id arrives; new_player is captured for that
		// later call.
		DeviceUtilities.OnAdvertiserIDObtained += delegate(string advertiser_id) {
			Metrics.initialize(advertiser_id, new_player);
			AppsFlyer.initialize(advertiser_id);
		};
		ABTestManager.OnInitialized += delegate { Debug.Log("A/B tests started"); };
	}

	public void Start () {
		GameState.game_type		  = "GameSelection";
		GameState.sound_is_on 	  = PlayerPrefs.GetInt("sound_onoff" , 1);
		GameState.device_generation = sTools.Get_Device_Generation();
		
		CheckToGiveUserTicketAfterMigrating();
		CheckToGiveUserPassportAfterMigrating();
	}

	private void CheckToGiveUserPassportAfterMigrating() {
		GameObject gameSelectionGUIObj  = GameObject.Find("GameSelectionGUI");
		if (gameSelectionGUIObj) {
			GameSelectionGUIBehavior script = (GameSelectionGUIBehavior)gameSelectionGUIObj.GetComponent(typeof(GameSelectionGUIBehavior));
			// Grants the passport when saved China XP converts to level 50 or more. This runs on
			// every Start of this scene.
			if (script && GameSelectionGUIBehavior.ConvertXpToLevel(sTools.Get_Pref("China_current_xp", 0)) >= 50) {
				MachineUnlockingManager unlock_manager = Camera.main.GetComponent(typeof(MachineUnlockingManager)) as MachineUnlockingManager;
				if (unlock_manager) unlock_manager.ObtainPassport();
			}
		} 
	}

	private void CheckToGiveUserTicketAfterMigrating() {
		int upgrade_index = 9;
		int num_upgrades = 4;
		// Builds the keys China_collectable90 to China_collectable93; all four must be above 0 to
		// grant the ticket.
		string upgradeUnlockedPrefix = "China_collectable" + upgrade_index + string.Empty;
		string player_previously_unlocked_upgrade = upgradeUnlockedPrefix + 0;
		string player_previously_unlocked_upgrade2 = upgradeUnlockedPrefix + 1;
		string player_previously_unlocked_upgrade3 = upgradeUnlockedPrefix + 2;
		string player_previously_unlocked_upgrade4 = upgradeUnlockedPrefix + 3;
		
		if(!string.IsNullOrEmpty(upgradeUnlockedPrefix) && PlayerPrefs.GetInt(player_previously_unlocked_upgrade, 0) > 0
		   && PlayerPrefs.GetInt(player_previously_unlocked_upgrade2, 0) > 0 && PlayerPrefs.GetInt(player_previously_unlocked_upgrade3, 0) > 0 
		   && PlayerPrefs.GetInt(player_previously_unlocked_upgrade4, 0) > 0) {
			MachineUnlockingManager unlock_manager = Camera.main.GetComponent(typeof(MachineUnlockingManager)) as MachineUnlockingManager;
			if (unlock_manager) unlock_manager.ObtainTicket();
		}

	}

	public void Update () { }
}
