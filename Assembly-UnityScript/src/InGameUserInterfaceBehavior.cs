/*
 * Drives the in-game HUD and menus of a machine scene by sliding one camera along its x axis
 * between side-by-side panels: machine at 0, menu at -5, collections at 5, options at 10, coin
 * shop at -10, more games at -15 and quit at -20. Update turns the first touch into Button_Down,
 * Button_Up and Button_Cancel calls. Button_Up acts on whichever assigned GameObject was hit: it
 * opens store pages, starts purchases, shows ads or moves the camera, then logs a metrics event.
 * The instance registers itself in GameState on Awake, grants offline coin regeneration, and pays
 * a one-time Facebook reward tracked in PlayerPrefs.
 */
using UnityEngine;
using System.Collections;
using System;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using Boo.Lang;

[System.Serializable]
public class InGameUserInterfaceBehavior : MonoBehaviour
{
	private string m_facebook_url = "http://www.facebook.com/pages/Example-Studio/100000000000000";
	/// <summary>
	/// The Facebook button is destroyed once a like is recorded, so code that uses it first tests
	/// it for null.
	/// </summary>
	public GameObject OBJ_B_FACEBOOK;
	public GameObject OBJ_B_TERMS_OF_SERVICE;
	public GameObject OBJ_B_PRIVACY_POLICY;

	public GameObject OBJ_B_SOUND;
	
	public GameObject OBJ_B_MG_COIN_DOZER;
	public GameObject OBJ_B_MG_COOKIE_DOZER;
	public GameObject OBJ_B_MG_PRIZE_CLAW;
	public GameObject OBJ_B_MG_COIN_DOZER_SEASONS;
	public GameObject OBJ_B_MG_HORSE_FRENZY;
	public GameObject OBJ_B_MG_DALRATEC;
	
	[SerializeField] private GameObject OBJ_B_MORE_GAMES;
	[SerializeField] private GameObject OBJ_B_MORE_GAMES_BACK;
	
	[SerializeField] private GameObject OBJ_B_QUIT_YES;
	[SerializeField] private GameObject OBJ_B_QUIT_NO;
	
	public GameObject BUTTON_MENU;
	public GameObject BUTTON_MENU_RESUME_GAME;
	
	[SerializeField] private GameObject COLLECTIONS_MANAGER;

	public GameObject OBJ_FREE_COINS;
	
	public GameObject OBJ_B_IAP_OPEN_SHOP;
	
	public GameObject OBJ_B_IAP_GET_COINS_LVL_1;
	public GameObject OBJ_B_IAP_GET_COINS_LVL_2;
	public GameObject OBJ_B_IAP_GET_COINS_LVL_3;
	public GameObject OBJ_B_IAP_GET_COINS_LVL_4;
	/// <summary>
	/// Resting scale of the four coin purchase buttons, restored by Button_Cancel after a press.
	/// </summary>
	public Vector3 m_original_iap_scale;
	/// <summary>
	/// Scale shown while a coin purchase button is held down, set by Button_Down.
	/// </summary>
	public Vector3 m_pressed_iap_scale;
	
	public GameObject OBJ_B_IAP_BACK;
	public GameObject OBJ_B_PRIZES;
	
	public GameObject PRIZE_COLLECTION_BACK_BUTTON;
	public Transform TRANS_CAMERA;
	public Camera OBJ_UI_CAMERA;
	public GameObject OBJ_T_COMMUNICATING;
	public TextMesh TEXT_COMMUNICATING;
	public GameObject OBJ_INTERNET_STATE_MESSAGE;
	


	
	/// <summary>
	/// True once the button under the finger has been released from its pressed look. Update uses
	/// it to re-press the button when the finger slides back onto it.
	/// </summary>
	private bool m_original_button_cancelled = false;
	/// <summary>
	/// Object hit when the current touch began, or null if the touch began on nothing. A release
	/// counts as a click only over this same object.
	/// </summary>
	private GameObject m_down_button;
	private bool m_showing_more_games_button = false;
	
	private bool was_new_player = false;
	
	[SerializeField] private float MORE_GAMES_ENTRANCE_SPEED;
	[SerializeField] private float MORE_GAMES_FINAL_POSITION;
	
	/// <summary>
	/// Time of the last free-coins or quit press. It starts at -6, so with an interstitial showing
	/// and no press yet, Time.time - (-6) is already at least 5 and taps are not blocked.
	/// </summary>
	private float m_exit_or_tapjoy_last_pressed_time = -6;
	
	public Vector3 CAMERA_POS_MACHINE;
	public Vector3 CAMERA_ANGLE_MACHINE;
	
	public Vector3 CAMERA_POS_MENU;
	public Vector3 CAMERA_ANGLE_MENU;
	
	/// <summary>
	/// Set in Start: 0 for China, 1 for Japan or Europe, -1 otherwise.
	/// </summary>
	public int game_type;
	
	/// <summary>
	/// Realtime of the previous regeneration loop pass. A gap of more than 4 seconds since then
	/// means the app was suspended.
	/// </summary>
	private float m_time_of_last_check;
	
	public virtual void Awake()
	{
		// Published through GameState so other scripts can move the camera or forward hardware
		// button presses to this instance.
		GameState.ingameui_script = this;
	}
	
	public virtual void More_Games_Enabled_Setup()
	{
		// If no install time is recorded, it defaults to now, so time played is about zero and the
		// button is shifted. The shift is relative, so every call that passes the check raises it
		// a further 20 local units.
		if (OBJ_B_MORE_GAMES) {
			var time_played = System.DateTime.Now.Subtract(TimeUtility.get_install_datetime("install_time", System.DateTime.Now));
			if (!(time_played.TotalHours >= ABVariables.HOURS_UNTIL_MORE_GAMES.Value)) {
				var new_more_games_position = OBJ_B_MORE_GAMES.transform.localPosition.y + 20;
				var more_games_position = OBJ_B_MORE_GAMES.transform.localPosition;
				more_games_position.y = new_more_games_position;
				OBJ_B_MORE_GAMES.transform.localPosition = more_games_position;
			}
		}
	}
	
	public virtual void override_camera_transition(Vector3 machine_position)
	{
		CAMERA_POS_MACHINE = machine_position;
	}
	
	public virtual void override_more_games_transition(float final_position)
	{
		MORE_GAMES_FINAL_POSITION = final_position;
		// Reapplies the hour check after the new final position is stored.
		More_Games_Enabled_Setup();
	}

	public virtual IEnumerator Start()
	{
		// The mapping uses GameState.game_type, not the loaded level name.
		if (GameState.game_type == "China") game_type = 0; else if ((GameState.game_type == "Japan") || (GameState.game_type == "Europe")) game_type = 1; else {
			Debug.Log("Unknown game type.");
			game_type = -1;
		}
		More_Games_Enabled_Setup();
		// The combine message and the banner wait half a second after setup. RequireReceiver makes
		// Unity log an error if the found object has no ActivateCombineChildren handler.
		yield return new WaitForSeconds(0.50f);
		var ChildrenCombiner = GameObject.Find("CombineChildrenObject");
		if (Boo.Lang.Runtime.RuntimeServices.ToBool(ChildrenCombiner)) ChildrenCombiner.SendMessage("ActivateCombineChildren", SendMessageOptions.RequireReceiver);
		AdSystem.show_banner();
	}
	
	/// <summary>
	/// Static so any script can gate a network action on it. When offline it also shows the
	/// "Internet Connection Required" popup, so callers only need to return.
	/// </summary>
	public static bool internet_available()
	{
		if (NetworkStateManager.isConnected) return true;
		PopupMessage.show(PopupMessage.PopupType.SimpleText, "Internet Connection \n Required");
		return false;
	}
	
	public virtual void Set_Position_To_Collections_Active()
	{
		// Resets to the menu first so every screen change starts from a known x, then moves the
		// camera to the collections panel at x 5.
		MetricsJavascriptInformationConverter.advance_state(Application.loadedLevelName + ":" + "CollectionsScreen");
		Reset_Camera_To_Menu();
		var camera_position = TRANS_CAMERA.position;
		camera_position.x = 5;
		TRANS_CAMERA.position = camera_position;
	}
	
	public virtual void Set_Position_To_Options_Menu()
	{
		MetricsJavascriptInformationConverter.advance_state(Application.loadedLevelName + ":" + "Options");
		// Skipped when no camera is assigned, though the metrics state still advances.
		if (Boo.Lang.Runtime.RuntimeServices.ToBool(TRANS_CAMERA)) {
			Reset_Camera_To_Menu();
			var camera_position = TRANS_CAMERA.position;
			camera_position.x = 10;
			TRANS_CAMERA.position = camera_position;
		}
	}
	
	public virtual void Reset_Camera_To_Menu()
	{
		var camera_position = TRANS_CAMERA.position;
		camera_position.x = -5;
		TRANS_CAMERA.position = camera_position;
	}
	
	public virtual void Reset_Camera_To_Machine()
	{
		MetricsJavascriptInformationConverter.advance_state(Application.loadedLevelName + ":" + "Machine");
		var camera_position = TRANS_CAMERA.position;
		camera_position.x = 0;
		TRANS_CAMERA.position = camera_position;
	}

	/// <summary>
	/// Runs on resume, for example after coming back from the browser opened by the Facebook
	/// button, so the like reward is checked again.
	/// </summary>
	public virtual void OnApplicationPause(bool paused)
	{
		if (!paused) {
			if (was_new_player) was_new_player = false;
			Check_Liked_On_Facebook();
		}
	}

	public virtual IEnumerator Offline_Multasking_Coin_Regeneration()
	{
		float minutes_passed;
		int coins_gained;
		int regen_limit;
		while (true) {
			// The body runs only when more than 4 seconds passed since the last pass. With
			// 1-second waits, that happens after a suspension or on the first pass once the app
			// has run over 4 seconds. For example, 30 minutes passed at a rate of 5 gives 6 coins.
			if (!((Time.realtimeSinceStartup - m_time_of_last_check) <= 4)) {
				minutes_passed = (float)GameState.time_script.Get_Minutes_Passed();
				coins_gained = (int)(minutes_passed / CollectionBonus.Get_Offline_Coin_Regen_Rate());
				regen_limit = GameState.Get_Coin_Regen_Limit();
				// The welcome screen appears whenever coins were earned, even if the player is
				// already at the limit.
				if (coins_gained > 0) GameState.welcome_screen_script.Show_Welcome_Screen(coins_gained);
				// Coins are capped at the regen limit. With 100 coins, a limit of 120 and 30
				// earned, only 20 are added. Nothing is added at or above the limit.
				if ((coins_gained > 0) && (GameState.player_coins < regen_limit)) if ((GameState.player_coins + coins_gained) > regen_limit) StartCoroutine_Auto(GameState.pan_player_script.Add_Coin_To_Player(regen_limit - GameState.player_coins, true)); else StartCoroutine_Auto(GameState.pan_player_script.Add_Coin_To_Player(coins_gained, true));
			}
			m_time_of_last_check = Time.realtimeSinceStartup;
			// Logoff time is saved only after the welcome screen reports the regenerated coins
			// were awarded, so an unawarded period is not overwritten.
			if (Boo.Lang.Runtime.RuntimeServices.ToBool(GameState.welcome_screen_script.regen_coins_added)) GameState.time_script.Set_Logoff_Date_And_Time(); else Debug.LogWarning("Warning: tried to save Logoff Time before award regened coins in InGameUserInterface");
			yield return new WaitForSeconds(1);
		}
	}

	public virtual void Update()
	{
		if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(typeof(GameState), null) == false) {
			// Game tapping runs every frame before UI touch handling.
			if (Boo.Lang.Runtime.RuntimeServices.ToBool(GameState.game_script)) GameState.game_script.Game_Script_Tapping();
		}
		if (InputTools.Get_Touch_Count() > 0) {
			Touch touch;
			touch = new Touch();
			// In the editor the default Touch is passed and InputTools supplies position and
			// phase.
			if (!GameState.testing_in_editor) touch = Input.GetTouch(0);
			var ray = Camera.main.ScreenPointToRay(InputTools.Get_Position(touch));
			if (InputTools.Phase_is_Began(touch)) {
				if (InputTools.Raycast_Hit_Something(touch)) {
					m_down_button = InputTools.hit_object;
					Button_Down(InputTools.hit_object);
				} else m_down_button = null;
			} else if (InputTools.Phase_is_Ended(touch)) {
				if (InputTools.Raycast_Hit_Something(touch) && InputTools.hit_object == m_down_button) Button_Up(InputTools.hit_object); else Button_Cancel(m_down_button);
			} else if (InputTools.Raycast_Hit_Something(touch)) if (InputTools.hit_object != m_down_button) {
				if (!m_original_button_cancelled) Button_Cancel(m_down_button);
			} else if (m_original_button_cancelled) Button_Down(InputTools.hit_object);
		}
	}

	public virtual void Button_Down(GameObject touched_object)
	{
		// Cleared before the purchase check, so drag tracking works for every button and not only
		// the coin buttons.
		m_original_button_cancelled = false;
		// The pressed scale is shown only when the store is ready and no purchase is running.
		if (!(IAPManager.Instance.ReadyForPurchases && !(IAPManager.Instance.PurchaseInProgress))) return;
		if (touched_object == OBJ_B_IAP_GET_COINS_LVL_1) touched_object.transform.localScale = m_pressed_iap_scale; else if (touched_object == OBJ_B_IAP_GET_COINS_LVL_2) touched_object.transform.localScale = m_pressed_iap_scale; else if (touched_object == OBJ_B_IAP_GET_COINS_LVL_3) touched_object.transform.localScale = m_pressed_iap_scale; else if (touched_object == OBJ_B_IAP_GET_COINS_LVL_4) touched_object.transform.localScale = m_pressed_iap_scale;
	}
	
	public virtual void Button_Up(GameObject touched_object)
	{
		if (!Boo.Lang.Runtime.RuntimeServices.ToBool(touched_object)) return;
		// Restores the pressed scale before any early return below, so a blocked tap never leaves
		// a button shrunk.
		Button_Cancel(touched_object);
		if (GameState.paused) return;
		// While an interstitial shows, taps are blocked outright unless the A/B flag is set. With
		// the flag, they are blocked only within 5 seconds of the free-coins or quit press.
		if (AdSystem.is_interstitial_active()) if (ABTestFunctions.dont_disable_UI_while_interstitial_is_active) {
			if (!((Time.time - m_exit_or_tapjoy_last_pressed_time) >= 5)) return;
		} else return;
		var known_button = true;
		// Early returns inside the branches below skip the metrics event at the end.
		if (touched_object == OBJ_B_PRIZES) {
			if (!Boo.Lang.Runtime.RuntimeServices.ToBool(GameState.collections_manager_script)) return;
			GameState.collections_manager_script.enabled = true;
			GameState.collections_manager_script.Set_Collectable_Counts_Display();
			Set_Position_To_Collections_Active();
			// The collection unlocking display is refreshed only for the China game type.
			if ((GameState.game_type == "China") && (Boo.Lang.Runtime.RuntimeServices.ToBool(COLLECTIONS_MANAGER))) COLLECTIONS_MANAGER.SendMessage("Update_Unlocking_Display_Values");
		} else if (touched_object == PRIZE_COLLECTION_BACK_BUTTON) {
			if (!Boo.Lang.Runtime.RuntimeServices.ToBool(GameState.collections_manager_script)) return;
			GameState.collections_manager_script.Exit_Collections_Screen();
			Reset_Camera_To_Machine();
		} else if (touched_object == BUTTON_MENU) Set_Position_To_Options_Menu(); else if (touched_object == BUTTON_MENU_RESUME_GAME) Reset_Camera_To_Machine(); else if (touched_object == OBJ_FREE_COINS) {
			if (!Boo.Lang.Runtime.RuntimeServices.ToBool(InGameUserInterfaceBehavior.internet_available())) return;
			AdSystem.show_interstitial("default_incentivized");
			m_exit_or_tapjoy_last_pressed_time = Time.time;
		} else {
			if (touched_object == OBJ_B_IAP_OPEN_SHOP) {
				Reset_Camera_To_Menu();
				if (!Boo.Lang.Runtime.RuntimeServices.ToBool(TRANS_CAMERA)) return;
				MetricsJavascriptInformationConverter.advance_state(Application.loadedLevelName + ":" + "CoinShop");
				// The shop panel is placed with localPosition, unlike most other panels, which use
				// world position.
				var camera_position = TRANS_CAMERA.localPosition;
				camera_position.x = -10;
				TRANS_CAMERA.localPosition = camera_position;
			} else if (touched_object == OBJ_B_IAP_GET_COINS_LVL_1) {
				// Each coin level buys its matching product, and only when online.
				if ((InGameUserInterfaceBehavior.internet_available())) GameState.IAB_script.purchase_product(InAppBilling.IAB_Level_1_Coins_Free);
			} else if (touched_object == OBJ_B_IAP_GET_COINS_LVL_2) {
				if ((InGameUserInterfaceBehavior.internet_available())) GameState.IAB_script.purchase_product(InAppBilling.IAB_Level_2_Coins_Free);
			} else if (touched_object == OBJ_B_IAP_GET_COINS_LVL_3) {
				if ((InGameUserInterfaceBehavior.internet_available())) GameState.IAB_script.purchase_product(InAppBilling.IAB_Level_3_Coins_Free);
			} else if (touched_object == OBJ_B_IAP_GET_COINS_LVL_4) {
				if ((InGameUserInterfaceBehavior.internet_available())) GameState.IAB_script.purchase_product(InAppBilling.IAB_Level_4_Coins_Free);
			} else if (touched_object == OBJ_B_IAP_BACK) Reset_Camera_To_Machine(); else if (touched_object == OBJ_B_MORE_GAMES_BACK) Reset_Camera_To_Machine(); else if (touched_object == OBJ_B_MORE_GAMES) {
				AdSystem.show_interstitial("more_games_main");
				MetricsJavascriptInformationConverter.advance_state(Application.loadedLevelName + ":" + "MoreGames");
				var camera_position = TRANS_CAMERA.position;
				camera_position.x = -15;
				TRANS_CAMERA.position = camera_position;
			} else if (touched_object == OBJ_B_QUIT_YES) {
				// The press time starts the 5-second tap block used while the quit interstitial
				// shows.
				AdSystem.quit_game();
				m_exit_or_tapjoy_last_pressed_time = Time.time;
			} else if (touched_object == OBJ_B_QUIT_NO) Reset_Camera_To_Machine(); else if (touched_object == OBJ_B_MG_COIN_DOZER) {
				if (InGameUserInterfaceBehavior.internet_available()) UtilityToolsAndroid.openMarket(URLData.CoinDozerMarketplaceURL, Platforms.IsAmazon);
			} else if (touched_object == OBJ_B_MG_COOKIE_DOZER) {
				if (InGameUserInterfaceBehavior.internet_available()) UtilityToolsAndroid.openMarket(URLData.CookieDozerURL, Platforms.IsAmazon);
			} else if (touched_object == OBJ_B_MG_PRIZE_CLAW) {
				if (InGameUserInterfaceBehavior.internet_available()) UtilityToolsAndroid.openMarket(URLData.PrizeClawURL, Platforms.IsAmazon);
			} else if (touched_object == OBJ_B_MG_COIN_DOZER_SEASONS) {
				if (InGameUserInterfaceBehavior.internet_available()) UtilityToolsAndroid.openMarket(URLData.CoinDozerSeasonsURL, Platforms.IsAmazon);
			} else if (touched_object == OBJ_B_MG_HORSE_FRENZY) {
				if (InGameUserInterfaceBehavior.internet_available()) UtilityToolsAndroid.openMarket(URLData.HorseFrenzyURL, Platforms.IsAmazon);
			} else if (touched_object == OBJ_B_MG_DALRATEC) {
				// This entry opens a fixed web page instead of a store listing.
				if (InGameUserInterfaceBehavior.internet_available()) Application.OpenURL("http://studio.example/");
			} else if (Boo.Lang.Runtime.RuntimeServices.ToBool(OBJ_B_FACEBOOK) && (touched_object == OBJ_B_FACEBOOK)) {
				if (InGameUserInterfaceBehavior.internet_available()) {
					var game_type_value = 1;
					int j;
					// The stored value is the 1-based index of the current game type in
					// GameState.game_types. A match at index 2 stores 3, and 1 is kept if none
					// match. Check_Liked_On_Facebook reverses this to pay the reward.
					for (j = 0; j < UnityScript.Lang.Extensions.get_length(((System.Array)(GameState.game_types))); j++) if (GameState.game_type == GameState.game_types[j]) game_type_value = j + 1;
					PlayerPrefs.SetInt("liked_on_facebook", game_type_value);
					UnityEngine.MonoBehaviour.Destroy(OBJ_B_FACEBOOK);
					// Moves the terms and privacy buttons to the same mirrored spots
					// Check_Liked_On_Facebook uses, filling the space left by the removed button.
					if (!(OBJ_B_TERMS_OF_SERVICE == null)) {
						var terms_position = OBJ_B_TERMS_OF_SERVICE.transform.localPosition;
						terms_position.x = 0.2528508f;
						OBJ_B_TERMS_OF_SERVICE.transform.localPosition = terms_position;
						terms_position = OBJ_B_TERMS_OF_SERVICE.transform.localPosition;
						terms_position.y = -0.5419107f;
						OBJ_B_TERMS_OF_SERVICE.transform.localPosition = terms_position;
					}
					if (!(OBJ_B_PRIVACY_POLICY == null)) {
						var privacy_position = OBJ_B_PRIVACY_POLICY.transform.localPosition;
						privacy_position.x = -0.2528508f;
						OBJ_B_PRIVACY_POLICY.transform.localPosition = privacy_position;
						privacy_position = OBJ_B_PRIVACY_POLICY.transform.localPosition;
						privacy_position.y = -0.5419107f;
						OBJ_B_PRIVACY_POLICY.transform.localPosition = privacy_position;
					}
					Application.OpenURL(m_facebook_url);
				}
			} else if (Boo.Lang.Runtime.RuntimeServices.ToBool(OBJ_B_TERMS_OF_SERVICE) && (touched_object == OBJ_B_TERMS_OF_SERVICE)) {
				if (InGameUserInterfaceBehavior.internet_available()) Application.OpenURL(URLData.TermsOfServiceURL);
			} else if (Boo.Lang.Runtime.RuntimeServices.ToBool(OBJ_B_PRIVACY_POLICY) && (touched_object == OBJ_B_PRIVACY_POLICY)) {
				if (InGameUserInterfaceBehavior.internet_available()) Application.OpenURL(URLData.PrivacyPolicyURL);
			} else if ((Application.loadedLevelName == "China") || (Application.loadedLevelName == "Japan")) {
				if (!Boo.Lang.Runtime.RuntimeServices.ToBool(GameState.unlock_machine_collection_script)) return;
				if ((touched_object == GameState.unlock_machine_collection_script.OBJ_B_TICKET) || (touched_object == GameState.unlock_machine_collection_script.OBJ_SMALL_TICKET)) GameState.unlock_machine_collection_script.Ticket_Display(); else if ((touched_object == GameState.unlock_machine_collection_script.OBJ_B_LUGGAGE) || (touched_object == GameState.unlock_machine_collection_script.OBJ_SMALL_LUGGAGE)) GameState.unlock_machine_collection_script.Luggage_Display(); else if ((touched_object == GameState.unlock_machine_collection_script.OBJ_B_PASSPORT) || (touched_object == GameState.unlock_machine_collection_script.OBJ_SMALL_PASSPORT)) GameState.unlock_machine_collection_script.Passport_Display(); else if (touched_object == GameState.unlock_machine_collection_script.OBJ_B_BUY_NOW) {
					if ((InGameUserInterfaceBehavior.internet_available())) GameState.unlock_machine_collection_script.Buy_Now_Button_Pressed();
				} else if (touched_object == GameState.unlock_machine_collection_script.OBJ_B_AIRPLANE) GameState.unlock_machine_collection_script.Airplane_Display(); else known_button = false;
			} else known_button = false;
		}
		// Only recognised buttons are logged, with the level and the object's name.
		if (known_button) {
			var event_data = new MetricsJavascriptInformationConverter();
			event_data.add_param("Machine", Application.loadedLevelName);
			event_data.add_param("Button", touched_object.name);
			event_data.track_event("ButtonPressed", "Monetization", "UI", "HUD");
		}
	}
	
	public virtual void Button_Cancel(GameObject touched_object)
	{
		// Marks the press as released even for buttons that do not change scale, which keeps the
		// drag logic in Update consistent.
		if (!Boo.Lang.Runtime.RuntimeServices.ToBool(touched_object)) return;
		m_original_button_cancelled = true;
		if (touched_object == OBJ_B_IAP_GET_COINS_LVL_1) touched_object.transform.localScale = m_original_iap_scale; else if (touched_object == OBJ_B_IAP_GET_COINS_LVL_2) touched_object.transform.localScale = m_original_iap_scale; else if (touched_object == OBJ_B_IAP_GET_COINS_LVL_3) touched_object.transform.localScale = m_original_iap_scale; else if (touched_object == OBJ_B_IAP_GET_COINS_LVL_4) touched_object.transform.localScale = m_original_iap_scale;
	}
	
	/// <summary>
	/// A pos of 0 opens the quit panel at local x -20. A pos of 5, the collections x, also closes
	/// collections before returning. Any other value returns to the machine.
	/// </summary>
	public virtual void hardware_button_pressed(float pos)
	{
		Reset_Camera_To_Menu();
		if (pos == 0) {
			MetricsJavascriptInformationConverter.advance_state(Application.loadedLevelName + ":" + "QuitScreen");
			var camera_position = TRANS_CAMERA.localPosition;
			camera_position.x = -20;
			TRANS_CAMERA.localPosition = camera_position;
		} else if (pos == 5) {
			GameState.collections_manager_script.Exit_Collections_Screen();
			Reset_Camera_To_Machine();
		} else Reset_Camera_To_Machine();
	}
	
	public virtual float current_position()
	{
		// World x of the camera, which identifies the visible panel by the x values set above.
		return TRANS_CAMERA.position.x;
	}

	public virtual void Check_Liked_On_Facebook()
	{
		var liked_on_facebook = PlayerPrefs.GetInt("liked_on_facebook", 0);
		// The Facebook button is removed once a like is recorded (including -1 after payout), when
		// the machine is locked or when offline. Terms and privacy then take over its space.
		if ((liked_on_facebook != 0) || (GameState.m_machine_is_locked || (Application.internetReachability == NetworkReachability.NotReachable))) {
			if (!(OBJ_B_TERMS_OF_SERVICE == null)) {
				var terms_position = OBJ_B_TERMS_OF_SERVICE.transform.localPosition;
				terms_position.x = 0.2528508f;
				OBJ_B_TERMS_OF_SERVICE.transform.localPosition = terms_position;
				terms_position = OBJ_B_TERMS_OF_SERVICE.transform.localPosition;
				terms_position.y = -0.5419107f;
				OBJ_B_TERMS_OF_SERVICE.transform.localPosition = terms_position;
			}
			if (!(OBJ_B_PRIVACY_POLICY == null)) {
				var privacy_position = OBJ_B_PRIVACY_POLICY.transform.localPosition;
				privacy_position.x = -0.2528508f;
				OBJ_B_PRIVACY_POLICY.transform.localPosition = privacy_position;
				privacy_position = OBJ_B_PRIVACY_POLICY.transform.localPosition;
				privacy_position.y = -0.5419107f;
				OBJ_B_PRIVACY_POLICY.transform.localPosition = privacy_position;
			}
			UnityEngine.MonoBehaviour.Destroy(OBJ_B_FACEBOOK);
		}
		// Pays 10 coins once, when the stored index maps back to the current game type and the
		// proxy exists. Setting -1 stops a repeat payout and keeps the button hidden on later
		// checks.
		if ((liked_on_facebook > 0) && (GameState.game_types[liked_on_facebook - 1] == GameState.game_type) && !(CoreTechJavascriptProxy.get_instance() == null)) {
			CoreTechJavascriptProxy.get_instance().purchase_coins(10);
			PlayerPrefs.SetInt("liked_on_facebook", -1);
		}
	}

	public virtual void Main()
	{
	}
}
