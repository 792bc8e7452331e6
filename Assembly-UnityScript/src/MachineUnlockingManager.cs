[System.Serializable]
public class MachineUnlockingManager : UnityEngine.MonoBehaviour {
	[System.NonSerialized]
	public int obtainedLuggage = 0;
	[System.NonSerialized]
	public int obtainedPassport = 0;
	[System.NonSerialized]
	public int obtainedTicket = 0;
	[System.NonSerialized]
	public int obtainedBackpack = 0;	
	[System.NonSerialized]
	public int obtainedTicketEurope = 0;
	[System.NonSerialized]
	private int japanMachineUnlocked = 0;
	[System.NonSerialized]
	private int europeMachineUnlocked = 0;
	[UnityEngine.SerializeField]
	private bool animatePopup = false;
	[UnityEngine.SerializeField]
	private UnityEngine.GameObject machineUnlockedPopup;
	[UnityEngine.SerializeField]
	private float animationPopupLengthInSeconds = 1.5f;	// how long to animate in growth
	[UnityEngine.SerializeField]
	private float timePopupWaitsUntilDies = 2;		// how long we should display
	private float originalXFormOfPopup_scalex;
	private float originalXFormOfPopup_scaley;
	private float originalXFormOfPopup_scalez;
	private float cumulativeTime;
	private int state = 0;
	[System.NonSerialized]
	public static string[] item_names = new string[] {"luggage", "passport", "ticket", "backpack", "ticket_europe"};
	
	public virtual void Awake () {
		GameState.machine_unlocking_manager_script = this;
		obtainedLuggage = sTools.Get_Pref("obtained_luggage",0);
		obtainedPassport = sTools.Get_Pref("obtained_passport",0);
		obtainedTicket = sTools.Get_Pref("obtained_ticket",0);
		japanMachineUnlocked = sTools.Get_Pref("japan_machine_is_unlocked",0);
		obtainedBackpack = sTools.Get_Pref("obtained_backpack",0);
		obtainedTicketEurope = sTools.Get_Pref("obtained_ticket_europe",0);
		europeMachineUnlocked = sTools.Get_Pref("europe_machine_is_unlocked",0);
		CheckIfMachineShouldBeUnlocked(null);
	}
	
	public virtual void Update() {
		if (animatePopup && GameState.progression_script && GameState.progression_script.m_level_up_animation_on_screen == false && !GameState.progression_script.m_regen_up_animation_on_screen) {
			AnimatePopup();
		}
	}
	
	public virtual void update_gui() {
		UnityEngine.GameObject unlockMatchingItemPopupGeneric = UnityEngine.GameObject.Find("UnlockGeneralPopup");
		if (unlockMatchingItemPopupGeneric) {
			unlockMatchingItemPopupGeneric.SendMessage("UpdateUIStatsOnDialogue");
		}
		
		UnityEngine.GameObject unlockSpecificItemPopup = UnityEngine.GameObject.Find("UnlockSpecificItemPopup");
		if (unlockSpecificItemPopup) {
			unlockSpecificItemPopup.SendMessage("HidePurchaseButton");
		}
		
		UnityEngine.GameObject unlockingMachineCollectionManager = UnityEngine.GameObject.Find("Menu_Collections_Manager");
		if (unlockingMachineCollectionManager) {
			unlockingMachineCollectionManager.SendMessage("Update_Unlocking_Display_Values", UnityEngine.SendMessageOptions.DontRequireReceiver);
		}
	}
	
	/// <summary>checks to see if the machine is unlocked</summary>
	/// <param name="game_type">sets if we are China or Japan</param>
	public virtual bool MachineIsUnlocked (string game_type) {
		if (game_type == "China") {
			return true;
		} else if (game_type == "Japan") {
			return japanMachineUnlocked==1; 
		} else if (game_type == "Europe"){
			return europeMachineUnlocked==1;
		} else {
			UnityEngine.Debug.LogError("No matching game type for: " + game_type);
			return false;	
		}
	}
		
	public virtual void CheckIfMachineShouldBeUnlocked (string game_type) {
		if (game_type == "Japan") {
			if (obtainedLuggage == 1 && obtainedTicket == 1 && obtainedPassport == 1) {
				japanMachineUnlocked = 1;
				sTools.Set_Pref("japan_machine_is_unlocked",1);
			}		
		} else if (game_type == "Europe"){
			if (obtainedBackpack == 1 && obtainedTicketEurope == 1 && obtainedPassport == 1) {
				europeMachineUnlocked = 1;
				sTools.Set_Pref("europe_machine_is_unlocked",1);
			}		
		} else { // all machines, check all unlocking methods.
			if (obtainedBackpack == 1 && obtainedTicketEurope == 1 && obtainedPassport == 1) {
				europeMachineUnlocked = 1;
				sTools.Set_Pref("europe_machine_is_unlocked",1);
			}//end europe check
			
			if (obtainedLuggage == 1 && obtainedTicket == 1 && obtainedPassport == 1) {
				japanMachineUnlocked = 1;
				sTools.Set_Pref("japan_machine_is_unlocked",1);
			}//end japan check
		}//end if
	}//end func
		
	public virtual void ObtainLuggage () {		
		if (obtainedLuggage == 1) {
			UnityEngine.Debug.Log("Already have luggage.");
			return;
		}	
		sTools.Set_Pref("obtained_luggage",1);
		UnityEngine.GameObject go = null;
		obtainedLuggage = 1;
		if (obtainedLuggage == 1 && obtainedTicket == 1 && obtainedPassport == 1 && GameState.game_type == "China") {
			// this setting sets up to animate the popup and unlock the panel.
			animatePopup = true;
		}
		
		string tag_of_cur_scene = null;
		
		UnityEngine.GameObject persistent_go = UnityEngine.GameObject.Find("PersistentGameSelected(Clone)");
		PersistentGameSelected pers_game_selected = null;
		if (persistent_go) {
			pers_game_selected = persistent_go.GetComponent(typeof(PersistentGameSelected)) as PersistentGameSelected;
			if (pers_game_selected) {
				tag_of_cur_scene = pers_game_selected.game_selected;
			}
		}
		
		// update the GUI if we are in the game selection panel.
		if (tag_of_cur_scene == "GameSelection") {
			UnityEngine.Camera cam = UnityEngine.Camera.main;
			GameSelectionGUIBehavior gameSelectionGUIBehavior = cam.GetComponentInChildren(typeof(GameSelectionGUIBehavior)) as GameSelectionGUIBehavior;
			UnityEngine.TextMesh luggage_stats_text = gameSelectionGUIBehavior.luggage_stats_text.GetComponent(typeof(UnityEngine.TextMesh)) as UnityEngine.TextMesh;
			luggage_stats_text.text = obtainedLuggage.ToString() + "/1";

			// this will make the button we clicked hide.  :)
			go = UnityEngine.GameObject.Find("Luggage_Purchase_Button");
			if (go) {
				go.active = false;
			}

			// this will make all the text that surrounds the button hide.
			go = UnityEngine.GameObject.Find("Luggage_Text_Purchase_Description");
			if (go) {
				go.active = false;
			}			
			
			go = UnityEngine.GameObject.Find("GameSelectionGUI");
			if (go) {
				GameSelectionGUIBehavior gameSelectionGUIBehaviorScript = go.GetComponent("GameSelectionGUIBehavior") as GameSelectionGUIBehavior;
				if (gameSelectionGUIBehaviorScript) {
					gameSelectionGUIBehaviorScript.AdjustUIElementsIfMachineIsLocked();
				}
			}
		}
		
		// check to see if the user bought enough pieces to unlock the game machine if they're clicked on it in the game selection panel.
		// this will definately do Spawner things, so it needs to happen at either purchase or when the scene loads again.
		if (tag_of_cur_scene == "Japan") {
			if (obtainedLuggage == 1 && obtainedTicket == 1 && obtainedPassport == 1) {			
				go = UnityEngine.GameObject.Find("PersistentGameSelected(Clone)");
				if (go) {
					if (pers_game_selected) {
						pers_game_selected.game_selected = "GameSelection";
						SceneUnloadNotifier.on_scene_unload();
						UnityEngine.Application.LoadLevel("Loading");
						AdSystem.hide_banner();
					}
					else {
						UnityEngine.Debug.Log("Could not find game persistent game selected object.");
					}
				}
			}
		}

		// update the popup screen.
		if (UnityEngine.Application.loadedLevelName == "China" || UnityEngine.Application.loadedLevelName == "Japan") {
			GameState.unlock_machine_collection_script.Update_Unlocking_Display_Values();
			GameState.unlock_machine_collection_script.Luggage_Display();
		}
		
		update_gui();
	}
	
	public virtual void ObtainBackpack () {		
		if (obtainedBackpack == 1) {
			UnityEngine.Debug.Log("Already have backpack.");
			return;
		}	
		sTools.Set_Pref("obtained_backpack",1);
		UnityEngine.Debug.Log("Obtained Backpack");
		obtainedBackpack = 1;
		UnityEngine.GameObject go = null;
		if (obtainedBackpack == 1 && obtainedTicketEurope == 1 && obtainedPassport == 1 && GameState.game_type == "Japan") {
			// this setting sets up to animate the popup and unlock the panel.
			animatePopup = true;
		}

		string tag_of_cur_scene = null;
		
		UnityEngine.GameObject persistent_go = UnityEngine.GameObject.Find("PersistentGameSelected(Clone)");
		PersistentGameSelected pers_game_selected = null;
		if (persistent_go) {
			pers_game_selected = persistent_go.GetComponent(typeof(PersistentGameSelected)) as PersistentGameSelected;
			if (pers_game_selected) {
				tag_of_cur_scene = pers_game_selected.game_selected;
			}			
		}
		
		// update the GUI if we are in the game selection panel.
		if (tag_of_cur_scene == "GameSelection") {
			UnityEngine.Camera cam = UnityEngine.Camera.main;
			GameSelectionGUIBehavior gameSelectionGUIBehavior = cam.GetComponentInChildren(typeof(GameSelectionGUIBehavior)) as GameSelectionGUIBehavior;
			UnityEngine.TextMesh backpack_stats_text = gameSelectionGUIBehavior.backpack_stats_text.GetComponent(typeof(UnityEngine.TextMesh)) as UnityEngine.TextMesh;
			backpack_stats_text.text = obtainedBackpack.ToString() + "/1";

			// this will make the button we clicked hide.  :)
			go = UnityEngine.GameObject.Find("Backpack_Purchase_Button");
			if (go) {
				go.active = false;
			}

			// this will make all the text that surrounds the button hide.
			go = UnityEngine.GameObject.Find("Backpack_Text_Purchase_Description");
			if (go) {
				go.active = false;
			}
			
			go = UnityEngine.GameObject.Find("GameSelectionGUI");
			if (go) {
				GameSelectionGUIBehavior gameSelectionGUIBehaviorScript = go.GetComponent("GameSelectionGUIBehavior") as GameSelectionGUIBehavior;
				if (gameSelectionGUIBehaviorScript) {
					gameSelectionGUIBehaviorScript.AdjustUIElementsIfMachineIsLocked();
				}
			}			
		}
		
		// check to see if the user bought enough pieces to unlock the game machine if they're clicked on it in the game selection panel.
		// this will definately do Spawner things, so it needs to happen at either purchase or when the scene loads again.
		if (tag_of_cur_scene == "Europe") {
			if (obtainedBackpack == 1 && obtainedTicketEurope == 1 && obtainedPassport == 1) {
				go = UnityEngine.GameObject.Find("PersistentGameSelected(Clone)");
				if (go) {
					if (pers_game_selected) {
						pers_game_selected.game_selected = "GameSelection";
						SceneUnloadNotifier.on_scene_unload();
						UnityEngine.Application.LoadLevel("Loading");
						AdSystem.hide_banner();
					}
					else {
						UnityEngine.Debug.Log("Could not find game persistent game selected object.");
					}					
				}
			}
		}
		
		//	update the popup screen.
		if (UnityEngine.Application.loadedLevelName == "China" || UnityEngine.Application.loadedLevelName == "Japan") {
			GameState.unlock_machine_collection_script.Update_Unlocking_Display_Values();
			GameState.unlock_machine_collection_script.Luggage_Display();
		}
		
		update_gui();
	}
	
	public virtual void ObtainTicket () {		
		if (obtainedTicket == 1) {
			return;
		}		
		
		obtainedTicket = 1;
		sTools.Set_Pref("obtained_ticket",1);
		UnityEngine.GameObject go = null;
		if (obtainedLuggage == 1 && obtainedTicket == 1 && obtainedPassport == 1 && GameState.game_type == "China") {
			// this setting sets up to animate the popup and unlock the panel.
			animatePopup = true;
		}

		string tag_of_cur_scene = null;
		
		UnityEngine.GameObject persistent_go = UnityEngine.GameObject.Find("PersistentGameSelected(Clone)");
		PersistentGameSelected pers_game_selected = null;
		if (persistent_go) {
			pers_game_selected = persistent_go.GetComponent(typeof(PersistentGameSelected)) as PersistentGameSelected;
			if (pers_game_selected) {				
				tag_of_cur_scene = pers_game_selected.game_selected;
			}
		}
		
		// update the GUI if we are in the game selection panel.
		if (tag_of_cur_scene == "GameSelection") {
			UnityEngine.Camera cam = UnityEngine.Camera.main;
			GameSelectionGUIBehavior gameSelectionGUIBehavior = cam.GetComponentInChildren(typeof(GameSelectionGUIBehavior)) as GameSelectionGUIBehavior;			
			UnityEngine.TextMesh ticket_stats_text = gameSelectionGUIBehavior.ticket_stats_text.GetComponent(typeof(UnityEngine.TextMesh)) as UnityEngine.TextMesh;			
			ticket_stats_text.text = obtainedTicket.ToString() + "/1";

			// this will make the button we clicked hide.  :)
			go = UnityEngine.GameObject.Find("Ticket_Purchase_Button");
			if (go) {
				go.active = false;
			}

			// this will make all the text that surrounds the button hide.
			go = UnityEngine.GameObject.Find("Ticket_Text_Purchase_Description");
			if (go) {
				go.active = false;
			}			
			
			go = UnityEngine.GameObject.Find("GameSelectionGUI");
			if (go) {
				GameSelectionGUIBehavior gameSelectionGUIBehaviorScript = go.GetComponent("GameSelectionGUIBehavior") as GameSelectionGUIBehavior;
				if (gameSelectionGUIBehaviorScript) {
					gameSelectionGUIBehaviorScript.AdjustUIElementsIfMachineIsLocked();
				}
			}
		}
		
		// check to see if the user bought enough pieces to unlock the game machine if they're clicked on it in the game selection panel.
		// this will definately do Spawner things, so it needs to happen at either purchase or when the scene loads again.
		if (tag_of_cur_scene == "Japan") {
			if (obtainedLuggage == 1 && obtainedTicket == 1 && obtainedPassport == 1) {				
				if (pers_game_selected) {
					pers_game_selected.game_selected = "GameSelection";
					SceneUnloadNotifier.on_scene_unload();
					UnityEngine.Application.LoadLevel("Loading");
					AdSystem.hide_banner();					
				}
				else {
					UnityEngine.Debug.Log("Could not find game persistent game selected object.");
				}
			}
		}

		// update the popup screen.
		if (UnityEngine.Application.loadedLevelName == "China" || UnityEngine.Application.loadedLevelName == "Japan") {
			GameState.unlock_machine_collection_script.Update_Unlocking_Display_Values();
			GameState.unlock_machine_collection_script.Ticket_Display();
		}
		
		update_gui();
	}
	
	public virtual void ObtainTicketEurope () {		
		if (obtainedTicketEurope == 1) {
			return;
		}		
		
		obtainedTicketEurope = 1;
		sTools.Set_Pref("obtained_ticket_europe",1);
		UnityEngine.GameObject go = null;
		if (obtainedBackpack == 1 && obtainedTicketEurope == 1 && obtainedPassport == 1 && GameState.game_type == "Japan" ) {
			// this setting sets up to animate the popup and unlock the panel.
			animatePopup = true;
		}

		string tag_of_cur_scene = null;
		
		UnityEngine.GameObject persistent_go = UnityEngine.GameObject.Find("PersistentGameSelected(Clone)");
		PersistentGameSelected pers_game_selected = null;
		if (persistent_go) {
			pers_game_selected = persistent_go.GetComponent(typeof(PersistentGameSelected)) as PersistentGameSelected;
			if (pers_game_selected) {				
				tag_of_cur_scene = pers_game_selected.game_selected;
			}
		}

		// update the GUI if we are in the game selection panel.
		if (tag_of_cur_scene == "GameSelection") {
			UnityEngine.Camera cam = UnityEngine.Camera.main;
			GameSelectionGUIBehavior gameSelectionGUIBehavior = cam.GetComponentInChildren(typeof(GameSelectionGUIBehavior)) as GameSelectionGUIBehavior;			
			UnityEngine.TextMesh ticket_europe_stats_text = gameSelectionGUIBehavior.ticket_europe_stats_text.GetComponent(typeof(UnityEngine.TextMesh)) as UnityEngine.TextMesh;			
			ticket_europe_stats_text.text = obtainedTicketEurope.ToString() + "/1";

			// this will make the button we clicked hide.  :)
			go = UnityEngine.GameObject.Find("Ticket_Europe_Purchase_Button");
			if (go) {
				go.active = false;
			}

			// this will make all the text that surrounds the button hide.
			go = UnityEngine.GameObject.Find("Ticket_Europe_Text_Purchase_Description");
			if (go) {
				go.active = false;
			}			
			
			go = UnityEngine.GameObject.Find("GameSelectionGUI");
			if (go) {
				GameSelectionGUIBehavior gameSelectionGUIBehaviorScript = go.GetComponent("GameSelectionGUIBehavior") as GameSelectionGUIBehavior;
				if (gameSelectionGUIBehaviorScript) {
					gameSelectionGUIBehaviorScript.AdjustUIElementsIfMachineIsLocked();
				}
			}
		}
		
		// check to see if the user bought enough pieces to unlock the game machine if they're clicked on it in the game selection panel.
		// this will definately do Spawner things, so it needs to happen at either purchase or when the scene loads again.
		if (tag_of_cur_scene == "Europe"){
			if (obtainedBackpack == 1 && obtainedTicketEurope == 1 && obtainedPassport == 1) {				
				if (pers_game_selected) {
					pers_game_selected.game_selected = "GameSelection";
					SceneUnloadNotifier.on_scene_unload();
					UnityEngine.Application.LoadLevel("Loading");
					AdSystem.hide_banner();					
				}
				else {
					UnityEngine.Debug.Log("Could not find game persistent game selected object.");
				}					
			}
		}

		// update the popup screen.
		if (UnityEngine.Application.loadedLevelName == "China" || UnityEngine.Application.loadedLevelName == "Japan") {
			GameState.unlock_machine_collection_script.Update_Unlocking_Display_Values();
			GameState.unlock_machine_collection_script.Ticket_Display();
		}
		
		update_gui();
	}
	
	public virtual void ObtainPassport () {		
		if (obtainedPassport == 1) {
			return;
		}		
		
		obtainedPassport = 1;
		sTools.Set_Pref("obtained_passport",1);
		UnityEngine.GameObject go = null;
		if (obtainedLuggage == 1 && obtainedTicket == 1 && obtainedPassport == 1 && GameState.game_type == "China") {
			// this setting sets up to animate the popup and unlock the panel.
			animatePopup = true;
		} else if (obtainedBackpack == 1 && obtainedTicketEurope == 1 && obtainedPassport == 1 && GameState.game_type == "Japan"){
			// this setting sets up to animate the popup and unlock the panel.
			animatePopup = true;
		}

		string tag_of_cur_scene = null;
		
		UnityEngine.GameObject persistent_go = UnityEngine.GameObject.Find("PersistentGameSelected(Clone)");
		PersistentGameSelected pers_game_selected = null;
		if (persistent_go) {
			pers_game_selected = persistent_go.GetComponent(typeof(PersistentGameSelected)) as PersistentGameSelected;
			if (pers_game_selected) {				
				tag_of_cur_scene = pers_game_selected.game_selected;
			}
		}

		// update the GUI if we are in the game selection panel.
		if (tag_of_cur_scene == "GameSelection") {
			UnityEngine.Camera cam = UnityEngine.Camera.main;
			GameSelectionGUIBehavior gameSelectionGUIBehavior = cam.GetComponentInChildren(typeof(GameSelectionGUIBehavior)) as GameSelectionGUIBehavior;			
			UnityEngine.TextMesh passport_stats_text = gameSelectionGUIBehavior.passport_stats_text.GetComponent(typeof(UnityEngine.TextMesh)) as UnityEngine.TextMesh;			
			passport_stats_text.text = obtainedPassport.ToString() + "/1";

			// this will make the button we clicked hide.  :)
			go = UnityEngine.GameObject.Find("Passport_Purchase_Button");
			if (go) {
				go.active = false;
			}

			// this will make all the text that surrounds the button hide.
			go = UnityEngine.GameObject.Find("Passport_Text_Purchase_Description");
			if (go) {
				go.active = false;
			}			
			
			go = UnityEngine.GameObject.Find("GameSelectionGUI");
			if (go) {
				GameSelectionGUIBehavior gameSelectionGUIBehaviorScript = go.GetComponent("GameSelectionGUIBehavior") as GameSelectionGUIBehavior;
				if (gameSelectionGUIBehaviorScript) {
					gameSelectionGUIBehaviorScript.AdjustUIElementsIfMachineIsLocked();
				}
			}
		}
		
		// check to see if the user bought enough pieces to unlock the game machine if they're clicked on it in the game selection panel.
		// this will definately do Spawner things, so it needs to happen at either purchase or when the scene loads again.
		if (tag_of_cur_scene == "Japan"){
			if (obtainedLuggage == 1 && obtainedTicket == 1 && obtainedPassport == 1) {				
				if (pers_game_selected){
					pers_game_selected.game_selected = "GameSelection";
					SceneUnloadNotifier.on_scene_unload();
					UnityEngine.Application.LoadLevel("Loading");
					AdSystem.hide_banner();					
				}
				else {
					UnityEngine.Debug.Log("Could not find game persistent game selected object.");
				}							
			}
		} else if (tag_of_cur_scene == "Europe"){
			if (obtainedBackpack == 1 && obtainedTicketEurope == 1 && obtainedPassport == 1) {				
				if (pers_game_selected) {
					pers_game_selected.game_selected = "GameSelection";
					SceneUnloadNotifier.on_scene_unload();
					UnityEngine.Application.LoadLevel("Loading");
					AdSystem.hide_banner();					
				}
				else {
					UnityEngine.Debug.Log("Could not find game persistent game selected object.");
				}					
			}
		}

		// update the popup screen.
		if (UnityEngine.Application.loadedLevelName == "China" || UnityEngine.Application.loadedLevelName == "Japan") {
			GameState.unlock_machine_collection_script.Update_Unlocking_Display_Values();
			GameState.unlock_machine_collection_script.Passport_Display();
		}
		
		update_gui();
	}

	/// <summary>checks to see if the user has not yet obtained a ticket, has progressed far enough and still misses a background collectable</summary>
	public virtual bool MeetsCritieraToSpawnPrizeForTicket () {
		int i;

		// first check if the player has obtained the ticket.
		if (GameState.game_type == "China") {
			if (obtainedTicket != 0){
				return false;
			}
			
			// only start spawning tickets when the user has progressed far enough.
			if (Progression.current_level < 40){
				return false;
			}
			
			// spawn tickets only while a piece of the Japanese background is still missing
			for (i=0; i < 4; ++i) {
				if (sTools.Get_Pref("China_collectable" + GameState.collections_manager_script.JAPANESE_INDEX.ToString() + i, 0) < 1) {
					return true;
				}
			}
			return false;
		} else if (GameState.game_type == "Japan") {
			if (obtainedTicketEurope != 0) {
				return false;
			}
			
			// only start spawning tickets when the user has progressed far enough.
			if (Progression.current_level < 40){
				return false;
			}
			
			// spawn tickets only while a piece of the ships background is still missing
			for (i=0; i < 4; ++i) {
				if (sTools.Get_Pref( "Japan_collectable" + GameState.collections_manager_script.SHIPS_INDEX.ToString() + i , 0) < 1) {
					return true;
				}
			}
			return false;
		}
		return false;
	}

	/// <summary>checks to see if there's room on screen for the prize.</summary>
	public virtual bool MeetsCriteriaToSpawnLuggagePrize () {
		if (GameState.game_type == "China") {
			if (obtainedLuggage != 0) {
				return false;
			}

			// only start spawning luggage when the user has progressed far enough.
			if (Progression.current_level < 10){
				return false;
			}
			
			int i=0;
			for (i=0; i < GameState.collections_manager_script.a_obj_trinkets_in_play_area.length; ++i) {
				UnityEngine.GameObject trinket = (UnityEngine.GameObject)GameState.collections_manager_script.a_obj_trinkets_in_play_area[i];

				if (trinket.name == "Luggage(Clone)") {
					return false;
				}
			}
			return true;
		} else if(GameState.game_type == "Japan") {
			if (obtainedBackpack != 0) {
				return false;
			}

			// only start spawning backpacks when the user has progressed far enough.
			if (Progression.current_level < 10){
				return false;
			}
			
			int i=0;
			for (i=0; i < GameState.collections_manager_script.a_obj_trinkets_in_play_area.length; ++i) {
				
				UnityEngine.GameObject trinket = (UnityEngine.GameObject)GameState.collections_manager_script.a_obj_trinkets_in_play_area[i];		
				
				if (trinket.name == "Backpack(Clone)") {
					return false;
				}
			}
			return true;
		} else {
			return false;
		}
	}

	/// <summary>grows the machine unlocked popup in, keeps it on screen for a while, then hides it</summary>
	public virtual void AnimatePopup () {
		if (!machineUnlockedPopup) {
			UnityEngine.Debug.Log("Machine unlocked popup is not hooked up.");
			animatePopup = false;
			return;
		}
		
		// This block activates the popup, and also stores its orignal scale.
		if (state == 0) {
			machineUnlockedPopup.active = true;
			originalXFormOfPopup_scalex = machineUnlockedPopup.transform.localScale.x;
			originalXFormOfPopup_scaley = machineUnlockedPopup.transform.localScale.y;
			originalXFormOfPopup_scalez = machineUnlockedPopup.transform.localScale.z;
			machineUnlockedPopup.transform.localScale = new UnityEngine.Vector3(0,0,0);
			cumulativeTime = 0;
			state+=1;
			return;			
		}
		
		if (state == 1) {
			cumulativeTime += UnityEngine.Time.deltaTime;
			float amt = UnityEngine.Mathf.Sin( (cumulativeTime/animationPopupLengthInSeconds)*UnityEngine.Mathf.PI/2f );
					
			if (cumulativeTime >= animationPopupLengthInSeconds) {
				state+=1;
				cumulativeTime = 0;
				amt = 1;
			}
					
			UnityEngine.Vector3 vec = machineUnlockedPopup.transform.localScale;
			vec.x = amt * originalXFormOfPopup_scalex;
			machineUnlockedPopup.transform.localScale = vec; 
					
			vec = machineUnlockedPopup.transform.localScale;
			vec.y = amt * originalXFormOfPopup_scaley;
			machineUnlockedPopup.transform.localScale = vec; 
					
			vec = machineUnlockedPopup.transform.localScale;
			vec.z = amt * originalXFormOfPopup_scalez;
			machineUnlockedPopup.transform.localScale = vec;
					
			return;
		}
		
		
		if (state == 2) {
			cumulativeTime += UnityEngine.Time.deltaTime;
			if (cumulativeTime >= timePopupWaitsUntilDies){
				state+=1;
			}
		} else if (state == 3) {
			machineUnlockedPopup.active = false;
			UnityEngine.Vector3 vec = machineUnlockedPopup.transform.localScale;
			vec.x = originalXFormOfPopup_scalex;
			machineUnlockedPopup.transform.localScale = vec; 
			vec = machineUnlockedPopup.transform.localScale;
			vec.y = originalXFormOfPopup_scaley;
			machineUnlockedPopup.transform.localScale = vec; 
			vec = machineUnlockedPopup.transform.localScale;
			vec.z = originalXFormOfPopup_scalez;
			machineUnlockedPopup.transform.localScale = vec;			
			state = 0;
			animatePopup = false;
		} else {
			UnityEngine.Debug.Log("Invalid state."); // this is used to in case you accidentally mess up the 'state' code
		}
		return;
	}

	public virtual void Main() {
	}
}
