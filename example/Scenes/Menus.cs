/*
 * The menus of the levels, as their scenes hold them: on the selection screen the unlock items'
 * buttons with their popup and the exit prompt; in the machines the collections screen, the unlock
 * popups, the options, the tutorial tips, the more-games, terms, privacy and Facebook buttons and
 * the quit screen. The in-game menus are panels beside the machine that the UI camera moves to
 * (InGameUserInterfaceBehavior: collections at x 5, options 10, more games -15, quit -20).
 */
using System;
using UnityEngine;

public static partial class Scenes {
  static partial void GameSelectionMenus() {
    GameSelectionGUIBehavior g = SelectionGUI;
    GameObject cam = g.transform.parent.gameObject;

    // The unlock items' buttons on the locked machines' panels, and the popup that each opens.
    GameObject popup = menu_child(cam, "UnlockSpecificItemPopup", new Vector3(0f, 0f, 8f), typeof(UnlockSpecificItemPopupDialogueBehavior));
    Levels.Inactive(popup);
    menu_item_popup(popup.GetComponent<UnlockSpecificItemPopupDialogueBehavior>());
    Levels.Set(g, "unlockSpecificItemPopupDialogue", popup);
    GameObject japan = g.transform.Find("JapanLockedMachineGUI").gameObject, europe = g.transform.Find("EuropeLockedMachineGUI").gameObject;
    Levels.Set(g, "luggageButton", menu_button(japan, "LuggageButton", -2f, -1.5f));
    Levels.Set(g, "ticketButton", menu_button(japan, "TicketButton", 2f, -1.5f));
    Levels.Set(g, "backpackButton", menu_button(europe, "BackpackButton", -2f, -1.5f));
    Levels.Set(g, "europeTicketButton", menu_button(europe, "EuropeTicketButton", 2f, -1.5f));
    Levels.Set(g, "passportButton", menu_button(g.transform.Find("LockedMachineGUIElements").gameObject, "PassportButton", 0f, -4.5f));

    // The exit prompt that the Back key slides in; its input blocker is behind its buttons.
    GameObject prompt = menu_child(cam, "ExitPrompt", new Vector3(0f, 0f, 7f), typeof(ExitPrompt));
    GameObject screen = menu_child(prompt, "PromptScreen", Vector3.zero, typeof(MeshRenderer));
    GameObject blocker = menu_child(prompt, "InputBlocker", new Vector3(0f, 0f, 0.5f), typeof(BoxCollider));
    blocker.transform.localScale = new Vector3(10f, 12f, 1f);
    blocker.GetComponent<BoxCollider>().enabled = false;
    var exit = prompt.GetComponent<ExitPrompt>();
    Levels.Set(exit, "m_prompt_screen", screen);
    Levels.Set(exit, "m_confirm_button", menu_button(screen, "ExitConfirmButton", -1f, 0f));
    Levels.Set(exit, "m_cancel_button", menu_button(screen, "ExitCancelButton", 1f, 0f));
    Levels.Set(exit, "m_input_blocker", blocker);
    Levels.Set(g, "m_exit_prompt", exit);
  }

  static partial void MachineMenus(string level) {
    InGameUserInterfaceBehavior ui = MachineUI;
    GameObject ui_cam = MachineUICamera;

    // HUD buttons: prizes (the collections screen), the options menu, more games.
    ui.OBJ_B_PRIZES = menu_button(ui_cam, "PrizesButton", 0f, 4.6f, 10f);   // at the top: the collections screen acts on the touch's end, and leaves this spot free
    ui.BUTTON_MENU = menu_button(ui_cam, "MenuButton", -2.5f, 4.6f, 10f);
    Levels.Set(ui, "OBJ_B_MORE_GAMES", menu_button(ui_cam, "MoreGamesButton", 2.5f, 4.6f, 10f));

    menu_collections(ui, MachineCollections);

    // Options: change game, sound on/off, resume; the Facebook like, terms and privacy below them
    // (a like moves terms and privacy up to where Facebook was, in the holder's units).
    GameObject options = panel("OptionsPanel", 10f, typeof(OptionsMenuPopupBehavior));
    var o = options.GetComponent<OptionsMenuPopupBehavior>();
    ui.BUTTON_MENU_RESUME_GAME = menu_button(options, "ResumeGameButton", 0f, 4f);
    o.buttonChangeGameMenu = menu_button(options, "ChangeGameButton", 0f, 2.8f);
    o.buttonSoundOnOff = menu_button(options, "SoundButton", 0f, 1.6f);
    o.BUTTON_ON = menu_child(o.buttonSoundOnOff, "SoundOnImage", Vector3.zero, typeof(MeshRenderer));
    o.BUTTON_OFF = menu_child(o.buttonSoundOnOff, "SoundOffImage", Vector3.zero, typeof(MeshRenderer));
    o.TEXT_BUTTON_ON_OFF = o.buttonSoundOnOff.GetComponent<TextMesh>();
    GameObject legal = menu_child(options, "LegalButtons", Vector3.zero);
    legal.transform.localScale = new Vector3(4f, 4f, 1f);
    ui.OBJ_B_FACEBOOK = menu_button(legal, "FacebookButton", 0f, 0f, 0f, 0.4f, 0.2f);
    ui.OBJ_B_TERMS_OF_SERVICE = menu_button(legal, "TermsOfServiceButton", -0.5f, -0.3f, 0f, 0.4f, 0.2f);
    ui.OBJ_B_PRIVACY_POLICY = menu_button(legal, "PrivacyPolicyButton", 0.5f, -0.3f, 0f, 0.4f, 0.2f);

    // More games: a store page for each of the studio's other apps.
    GameObject more = panel("MoreGamesPanel", -15f);
    Levels.Set(ui, "OBJ_B_MORE_GAMES_BACK", menu_button(more, "MoreGamesBackButton", 0f, -2.5f));
    string[] apps = { "OBJ_B_MG_COIN_DOZER", "OBJ_B_MG_COOKIE_DOZER", "OBJ_B_MG_PRIZE_CLAW", "OBJ_B_MG_COIN_DOZER_SEASONS", "OBJ_B_MG_HORSE_FRENZY", "OBJ_B_MG_DALRATEC" };
    for (int i = 0; i < apps.Length; i++) {
      Levels.Set(ui, apps[i], menu_button(more, "MoreGamesApp" + (i + 1), i % 2 == 0 ? -1.5f : 1.5f, 3f - 1.5f * (i / 2)));
    }

    // The quit screen that the Back key moves to.
    GameObject quit = panel("QuitPanel", -20f);
    Levels.Set(ui, "OBJ_B_QUIT_YES", menu_button(quit, "QuitYesButton", -1.5f, 0f));
    Levels.Set(ui, "OBJ_B_QUIT_NO", menu_button(quit, "QuitNoButton", 1.5f, 0f));
    o.buttonChangeGameQuit = menu_button(quit, "QuitChangeGameButton", 0f, -1.5f);

    // Tutorial tips (China), shown over the machine until a touch.
    TutorialPopup tutorial = Levels.Built<TutorialPopup>();
    tutorial.S_PROMPT_TRY_TAPPING = menu_prompt(ui_cam, "TryTappingPrompt");
    tutorial.S_PROMPT_DOUBLE_TRIPLE = menu_prompt(ui_cam, "DoubleTriplePrompt");
    tutorial.S_PROMPT_COIN_ATTACK = menu_prompt(ui_cam, "CoinAttackPrompt");

    // The unlock popups of a locked machine (in front of the HUD; the specific one opens from the general
    // one), and the popup that tells a machine has been unlocked.
    GameObject specific = menu_child(ui_cam, "UnlockSpecificItemPopup", new Vector3(0f, 0f, 8f), typeof(UnlockSpecificItemPopupDialogueBehavior));
    Levels.Inactive(specific);
    menu_item_popup(specific.GetComponent<UnlockSpecificItemPopupDialogueBehavior>());
    GameObject general = menu_child(ui_cam, "UnlockGeneralPopup", new Vector3(0f, 0f, 9f), typeof(UnlockGeneralPopupDialogueBehavior));
    Levels.Inactive(general);
    var g = general.GetComponent<UnlockGeneralPopupDialogueBehavior>();
    Levels.Set(g, "okButton", menu_button(general, "UnlockOkButton", 0f, -2.5f));
    Levels.Set(g, "unlockSpecificItemPopupDialogue", specific);
    Levels.Set(g, "m_use_europe_elements", level == "Europe");
    GameObject japan = menu_child(general, "UnlockJapanElements", Vector3.zero), europe = menu_child(general, "UnlockEuropeElements", Vector3.zero);
    Levels.Set(g, "m_japan_elements", japan);
    Levels.Set(g, "m_europe_elements", europe);
    Levels.Set(g, "luggageButton", menu_button(japan, "UnlockLuggageButton", -1.5f, 1f));
    Levels.Set(g, "ticketButton", menu_button(japan, "UnlockTicketButton", 1.5f, 1f));
    Levels.Set(g, "backpackButton", menu_button(europe, "UnlockBackpackButton", -1.5f, 1f));
    Levels.Set(g, "ticketEuropeButton", menu_button(europe, "UnlockTicketEuropeButton", 1.5f, 1f));
    Levels.Set(g, "passportButton", menu_button(general, "UnlockPassportButton", 0f, 1f));
    Levels.Set(g, "luggageAmount", menu_child(general, "UnlockLuggageAmount", new Vector3(-1.5f, 0f, 0f), typeof(MeshRenderer), typeof(TextMesh)));
    Levels.Set(g, "ticketAmount", menu_child(general, "UnlockTicketAmount", new Vector3(1.5f, 0f, 0f), typeof(MeshRenderer), typeof(TextMesh)));
    Levels.Set(g, "passportAmount", menu_child(general, "UnlockPassportAmount", new Vector3(0f, 0f, 0f), typeof(MeshRenderer), typeof(TextMesh)));
    Levels.Set(MachineGame, "unlockGeneralPopupDialogue", general);
    GameObject unlocked = menu_child(ui_cam, "MachineUnlockedPopup", new Vector3(0f, 0f, 9f), typeof(MeshRenderer), typeof(TextMesh));
    Levels.Inactive(unlocked);
    Levels.Set(MachineGame.GetComponent<MachineUnlockingManager>(), "machineUnlockedPopup", unlocked);

  }

  /// <summary>The collections screen: each set's row of prize counts (tapped to inspect and sell) and its lock icon (its bonus message), the sell area, the tier-unlocked banner.</summary>
  private static void menu_collections(InGameUserInterfaceBehavior ui, CollectionsManager cm) {
    GameObject panel = cm.transform.parent.gameObject;
    Levels.Set(ui, "COLLECTIONS_MANAGER", cm.gameObject);
    Levels.Set(ui, "PRIZE_COLLECTION_BACK_BUTTON", menu_button(panel, "PrizesBackButton", -1.5f, -3.2f));
    for (int i = 0; i < cm.COLLECTIONS_ARRAY.Length; i++) {
      Collection set = cm.COLLECTIONS_ARRAY[i];
      set.transform.localPosition = new Vector3(0f, 3.1f - 0.6f * i, 0f);
      for (int j = 0; j < set.A_COLLECTABLES_TEXT.Length; j++) {
        GameObject prize = set.A_COLLECTABLES_TEXT[j].gameObject;
        prize.tag = "Trinket";
        prize.transform.localPosition = new Vector3(-1.2f + j, 0f, 0f);
        prize.AddComponent<BoxCollider>().size = new Vector3(0.8f, 0.5f, 0.2f);
      }
      set.OBJ_LOCK = menu_button(set.gameObject, "Lock_" + set.COLLECTION_TYPE, -2.3f, 0f, 0f, 0.8f, 0.5f);
      set.OBJ_LOCK.tag = "Lock_Icon";
    }
    // The sell area waits below the screen until a prize or lock is tapped (it moves up to ADS_SELECTED_BACKGROUND_TRANS's height).
    GameObject holder = menu_child(panel, "InfoAreaHolder", new Vector3(0f, -8f, 0f));
    cm.OBJ_INFO_AREA = menu_child(holder, "InfoArea", new Vector3(0f, -2f, 0f));
    cm.ADS_SELECTED_BACKGROUND_TRANS = menu_child(holder, "InfoAreaShown", new Vector3(0f, 5.2f, 0f)).transform;
    cm.OBJ_B_SELL = menu_button(cm.OBJ_INFO_AREA, "SellButton", 1.5f, 0f);
    cm.OBJ_B_SELL_TEXT = menu_child(cm.OBJ_B_SELL, "SellButtonText", Vector3.zero, typeof(MeshRenderer), typeof(TextMesh));
    cm.OBJ_T_SELLING_WILL_LOCK = menu_child(cm.OBJ_INFO_AREA, "SellingWillLockText", new Vector3(-1f, 0.5f, 0f), typeof(MeshRenderer), typeof(TextMesh));
    cm.OBJ_LINE_1_COLLECTION_BONUS = menu_child(cm.OBJ_INFO_AREA, "CollectionBonusLine", new Vector3(-1f, 0.5f, 0f), typeof(MeshRenderer), typeof(TextMesh));
    cm.TEXT_LINE_2_BONUS_MESSAGE = menu_child(cm.OBJ_INFO_AREA, "BonusMessageText", new Vector3(-1f, 0.1f, 0f), typeof(MeshRenderer), typeof(TextMesh)).GetComponent<TextMesh>();
    cm.TEXT_LINE_3_TRADE_MESSAGE = menu_child(cm.OBJ_INFO_AREA, "TradeMessageText", new Vector3(-1f, -0.3f, 0f), typeof(MeshRenderer), typeof(TextMesh)).GetComponent<TextMesh>();
    cm.OBJ_UNLOCKED_TEXT_BACKGROUND = cm.OBJ_REWARD_UNLOCKED = menu_child(panel, "TierUnlockedBanner", new Vector3(0f, 0f, -0.5f), typeof(MeshRenderer));
    cm.TEXT_UNLOCKED = menu_child(cm.OBJ_REWARD_UNLOCKED, "TierUnlockedText", Vector3.zero, typeof(MeshRenderer), typeof(TextMesh)).GetComponent<TextMesh>();
    Levels.Inactive(cm.OBJ_REWARD_UNLOCKED);
    var unlock = cm.GetComponent<UnlockMachineCollection>();
    if (unlock != null) {
      menu_unlock_machine(unlock, cm);
    }
  }

  /// <summary>The machine-unlock page (China, Japan): a row below the sets, the airplane in the lock column and the ticket, luggage and passport (their counts) in the prizes'; in the sell area the small items that the airplane shows, each item's display, name, how to get it and Buy Now.</summary>
  private static void menu_unlock_machine(UnlockMachineCollection unlock, CollectionsManager cm) {
    GameObject row = menu_child(cm.gameObject, "UnlockMachineRow", new Vector3(0f, 3.1f - 0.6f * cm.COLLECTIONS_ARRAY.Length, 0f));
    unlock.OBJ_B_AIRPLANE = menu_button(row, "Airplane", -2.3f, 0f, 0f, 0.8f, 0.5f);
    string[] items = { "Ticket", "Luggage", "Passport" };
    for (int i = 0; i < items.Length; i++) {
      string field = items[i].ToUpper();
      GameObject item = menu_button(row, items[i] + "Item", -1.2f + i, 0f, 0f, 0.8f, 0.5f);
      Levels.Set(unlock, "OBJ_B_" + field, item);
      Levels.Set(unlock, "TEXT_" + field + "_COUNT", item.GetComponent<TextMesh>());
      GameObject small = menu_button(cm.OBJ_INFO_AREA, "Small" + items[i], -1f + i, -0.8f, 0f, 0.8f, 0.5f);
      Levels.Set(unlock, "OBJ_SMALL_" + field, small);
      GameObject display = menu_child(cm.OBJ_INFO_AREA, items[i] + "Display", new Vector3(-2f, 0.3f, 0f), typeof(MeshRenderer));
      Levels.Set(unlock, "OBJ_" + field + "_DISPLAY_IN_WIN", display);
      Levels.Inactive(small);
      Levels.Inactive(display);
    }
    unlock.OBJ_DISPLAY_NAME = menu_child(cm.OBJ_INFO_AREA, "ItemNameText", new Vector3(-2f, -0.3f, 0f), typeof(MeshRenderer), typeof(TextMesh)).GetComponent<TextMesh>();
    unlock.TEXT_HOW_TO_GET_ITEM = menu_child(cm.OBJ_INFO_AREA, "HowToGetItemText", new Vector3(0f, 0.1f, 0f), typeof(MeshRenderer), typeof(TextMesh)).GetComponent<TextMesh>();
    unlock.OBJ_B_BUY_NOW = menu_button(cm.OBJ_INFO_AREA, "BuyNowButton", 1.5f, 0f);
    Levels.Inactive(unlock.OBJ_B_BUY_NOW);
  }

  /// <summary>A tip: its circle (a touch there ends the pause), arrow and message, hidden until shown.</summary>
  private static ArrowPrompt menu_prompt(GameObject ui_cam, string name) {
    GameObject go = menu_child(ui_cam, name, new Vector3(0f, 0f, 9f), typeof(ArrowPrompt));
    var prompt = go.GetComponent<ArrowPrompt>();
    prompt.OBJ_CIRCLE = menu_button(go, name + "Circle", 0f, 0f, 0f, 2f, 2f);
    prompt.OBJ_ARROW_PARENT = menu_child(go, name + "ArrowParent", new Vector3(0f, 1.5f, 0f));
    prompt.OBJ_ARROW = menu_child(prompt.OBJ_ARROW_PARENT, name + "Arrow", Vector3.zero, typeof(MeshRenderer));
    prompt.TEXT_MESSAGE = menu_child(go, name + "Message", new Vector3(0f, -1.5f, 0f), typeof(MeshRenderer), typeof(TextMesh)).GetComponent<TextMesh>();
    Levels.Inactive(go);
    return prompt;
  }

  /// <summary>UnlockSpecificItemPopup: per item its group (purchase button and text, named as MachineUnlockingManager hides them), a background and a close button.</summary>
  private static void menu_item_popup(UnlockSpecificItemPopupDialogueBehavior popup) {
    GameObject go = popup.gameObject;
    Levels.Set(popup, "background", menu_child(go, "PopupBackground", new Vector3(0f, 0f, 0.5f), typeof(MeshRenderer)));
    Levels.Set(popup, "closeButton", menu_button(go, "PopupCloseButton", 2f, 3f));
    string[] items = { "Luggage", "Ticket", "Passport", "Backpack", "TicketEurope" };
    string[] names = { "Luggage", "Ticket", "Passport", "Backpack", "Ticket_Europe" };
    for (int i = 0; i < items.Length; i++) {
      string field = char.ToLower(items[i][0]) + items[i].Substring(1);
      GameObject group = menu_child(go, items[i] + "Objects", Vector3.zero, typeof(MeshRenderer), typeof(TextMesh));
      Levels.Set(popup, "gui" + items[i] + "Objects", group);
      Levels.Set(popup, "purchase" + items[i] + "Button", menu_button(group, names[i] + "_Purchase_Button", 0f, -2f));
      Levels.Set(popup, field + "PurchaseText", menu_child(group, names[i] + "_Text_Purchase_Description", new Vector3(0f, -1f, 0f), typeof(MeshRenderer), typeof(TextMesh)));
    }
  }

  /// <summary>A child at a local position.</summary>
  private static GameObject menu_child(GameObject parent, string name, Vector3 position, params Type[] components) {
    GameObject go = Levels.Child(parent, name, components);
    go.transform.localPosition = position;
    return go;
  }

  /// <summary>A button: a child with a box collider to tap (1 x 0.6 unless given), at a local position in its panel.</summary>
  private static GameObject menu_button(GameObject parent, string name, float x, float y, float z = 0f, float width = 1f, float height = 0.6f) {
    GameObject go = menu_child(parent, name, new Vector3(x, y, z), typeof(MeshRenderer), typeof(TextMesh), typeof(BoxCollider));
    go.GetComponent<BoxCollider>().size = new Vector3(width, height, 0.2f);
    return go;
  }
}
