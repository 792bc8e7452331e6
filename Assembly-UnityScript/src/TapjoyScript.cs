/*
 * Starts Tapjoy shortly after the scene loads and again whenever the app resumes, then asks for
 * the player's point total. Add_Free_Coins_To_Player turns a cumulative total into coins exactly
 * as the cross-promotion handler does, but records received points under _tj_points_rec keys.
 */
using UnityEngine;
using System;
using System.Collections;

[Serializable]
public class TapjoyScript : MonoBehaviour
{
    /// <summary>
    /// Credentials handed to TapjoyAndroid.init on every initialisation.
    /// </summary>
    private string TAPJOY_ID = "YOUR_TAPJOY_APP_ID";
    private string SECRET_ID = "YOUR_TAPJOY_SECRET_KEY";
    private string m_tap_joy_id;
    
    /// <summary>
    /// Unity runs an IEnumerator Start as a coroutine; after 0.1 seconds it launches Init_TapJoy,
    /// which adds its own 0.1-second delay.
    /// </summary>
    public virtual IEnumerator Start()
    {
        yield return new WaitForSeconds(0.1f);
        StartCoroutine_Auto(Init_TapJoy());
        yield break;
    }
    
    public virtual IEnumerator Init_TapJoy()
    {
        yield return new WaitForSeconds(0.1f);
        TapjoyAndroid.init(TAPJOY_ID, SECRET_ID);
        // Three seconds pass between init and the point request, so the query comes after
        // initialisation.
        yield return new WaitForSeconds(3);
        TapjoyAndroid.getTapPoints();
    }
    
    public virtual void  Add_Free_Coins_To_Player(int total_tj_points_on_server)
    {
        if (total_tj_points_on_server < 1)
            return ;
        int tj_points_awarded_this_promo_code = 0;
        for (int i = 0, count = GameState.game_types.Length; i < count; ++i)
        {
            var game_type = GameState.game_types[i];
            tj_points_awarded_this_promo_code += sTools.Get_Pref(game_type + "_tj_points_rec", 0);
        }
        string last_game_played = sTools.Get_Pref("last_game_played", "unknown");
        if (last_game_played == "unknown")
            last_game_played = "China";
        // Example: a server total of 40 with 40 already recorded gives 0 and awards nothing. A
        // total of 55 gives 15 to the last game played, or to China when none is saved.
        int new_points_to_award = total_tj_points_on_server - tj_points_awarded_this_promo_code;
        int old_points_awarded_this_game = sTools.Get_Pref(last_game_played + "_tj_points_rec", 0);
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
                    sTools.Set_Pref(last_game_played + "_tj_points_rec", new_points_to_award + old_points_awarded_this_game);
                }
            }
        }
        else
        {
            int total_coins = sTools.Get_Pref(last_game_played + "_total_coins", 0);
            sTools.Set_Pref(last_game_played + "_total_coins", new_points_to_award + total_coins);
            sTools.Set_Pref(last_game_played + "_tj_points_rec", new_points_to_award + old_points_awarded_this_game);
            var game_selection_gui = GameObject.Find("GameSelectionGUI");
            if (game_selection_gui)
            {
                GameSelectionGUIBehavior gsGUIBehavior = game_selection_gui.GetComponent(typeof(GameSelectionGUIBehavior)) as GameSelectionGUIBehavior;
                gsGUIBehavior.ChangeUIElementsBasedOnGameSelected(gsGUIBehavior.selectedGame);
            }
        }
    }
    
    /// <summary>
    /// On resume, when paused is false, the full init and point request run again; going into pause
    /// does nothing.
    /// </summary>
    public virtual void  OnApplicationPause(bool paused)
    {
        if (!paused)
            StartCoroutine_Auto(Init_TapJoy());
    }
    
    public virtual void  Main()
    {
    }
}
