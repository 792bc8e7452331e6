/*
 * Turns a cumulative cross-promotion point total from the server into coins for the last game
 * played, awarding only the part not yet recorded. Points already received are stored per game
 * type under a _cp_points_rec key and summed across all game types. During play the difference is
 * paid through InAppBilling; on the selection and loading scenes it goes straight into saved
 * coins.
 */
using UnityEngine;
using System;

[Serializable]
public class CrossPromoPointHandler : MonoBehaviour
{
    public virtual void  Add_Free_Coins_To_Player(int total_cp_points_on_server)
    {
        if (total_cp_points_on_server < 1)
            return ;
        int cp_points_awarded_this_promo_code = 0;
        for (int i = 0, count = GameState.game_types.Length; i < count; ++i)
        {
            var game_type = GameState.game_types[i];
            cp_points_awarded_this_promo_code += sTools.Get_Pref(game_type + "_cp_points_rec", 0);
        }
        string last_game_played = sTools.Get_Pref("last_game_played", "unknown");
        if (last_game_played == "unknown")
            last_game_played = "China";
        // Example: a server total of 150, with 100 recorded for China and 20 for another game,
        // gives 30 new points. Reporting the same total again later gives 0, so the method
        // returns.
        int new_points_to_award = total_cp_points_on_server - cp_points_awarded_this_promo_code;
        int old_points_awarded_this_game = sTools.Get_Pref(last_game_played + "_cp_points_rec", 0);
        if (new_points_to_award < 1)
            return ;
        if (((Application.loadedLevelName != "GameSelection") && (Application.loadedLevelName != "Loading")))
        {
            var billing_object = GameObject.Find("IABAndroidManager");
            if (billing_object)
            {
                InAppBilling IABScript = (billing_object.GetComponent("InAppBilling") as InAppBilling);
                if (IABScript)
                {
                    IABScript.Apply_Purchase("+" + new_points_to_award + " Coins!", new_points_to_award);
                    // The record is raised only when the billing object is found, so otherwise the
                    // points stay pending for the next call.
                    sTools.Set_Pref(last_game_played + "_cp_points_rec", new_points_to_award + old_points_awarded_this_game);
                }
            }
        }
        else
        {
            int total_coins = sTools.Get_Pref(last_game_played + "_total_coins", 0);
            sTools.Set_Pref(last_game_played + "_total_coins", new_points_to_award + total_coins);
            sTools.Set_Pref(last_game_played + "_cp_points_rec", new_points_to_award + old_points_awarded_this_game);
            var game_selection_gui = GameObject.Find("GameSelectionGUI");
            if (game_selection_gui)
            {
                GameSelectionGUIBehavior gsGUIBehavior = game_selection_gui.GetComponent(typeof(GameSelectionGUIBehavior)) as GameSelectionGUIBehavior;
                gsGUIBehavior.ChangeUIElementsBasedOnGameSelected(gsGUIBehavior.selectedGame);
            }
        }
    }
    
    public virtual void  Main()
    {
    }
}
