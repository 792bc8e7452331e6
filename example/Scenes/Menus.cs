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

  /// <summary>A button: a child with a box collider to tap, at a local position in its panel.</summary>
  private static GameObject menu_button(GameObject parent, string name, float x, float y) {
    return menu_child(parent, name, new Vector3(x, y, 0f), typeof(MeshRenderer), typeof(TextMesh), typeof(BoxCollider));
  }
}
