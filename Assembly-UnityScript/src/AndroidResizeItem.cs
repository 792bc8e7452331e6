/*
 * Links one scene object to the changes it needs and passes the first change's values to that
 * object's interface or progression component as an override. Each transition method checks the
 * object and the list first, and logs a warning instead of acting when either is missing.
 */
using UnityEngine;
using System;

[Serializable]
public class AndroidResizeItem : MonoBehaviour
{
    [SerializeField]
    private GameObject m_game_object;
    [SerializeField]
    private AndroidResizeChange[] m_change_list;
    
    public virtual GameObject get_game_object()
    {
        return m_game_object;
    }
    
    public virtual AndroidResizeChange[] get_change_list()
    {
        return m_change_list;
    }
    
    public virtual void  camera_transition_point()
    {
        // Needs exactly one change, so a list of two or more also falls through to the warning.
        // The whole vector becomes the camera transition override.
        if (m_game_object && !(m_change_list == null) && (m_change_list.Length == 1) && m_change_list[0])
        {
            var main_menu = m_game_object.GetComponent(typeof(InGameUserInterfaceBehavior)) as InGameUserInterfaceBehavior;
            main_menu.override_camera_transition(m_change_list[0].get_change_values());
        }
        else
            Debug.LogWarning("camera_transition_point has a null refrence");
    }
    
    public virtual void  more_games_button_transition_point()
    {
        // Accepts one or more changes but uses only the x value of the first.
        if (m_game_object && !(m_change_list == null) && (m_change_list.Length > 0) && m_change_list[0])
        {
            var main_menu = m_game_object.GetComponent(typeof(InGameUserInterfaceBehavior)) as InGameUserInterfaceBehavior;
            main_menu.override_more_games_transition(m_change_list[0].get_change_values().x);
        }
        else
            Debug.LogWarning("more_games_button_transition_point has a null refrence");
    }
    
    public virtual void  leve_up_transition_points()
    {
        // As in the camera case, exactly one change is required; its vector becomes the level-up
        // coin icon's default position.
        if (m_game_object && !(m_change_list == null) && (m_change_list.Length == 1) && m_change_list[0])
        {
            var progression = m_game_object.GetComponent(typeof(Progression)) as Progression;
            progression.override_level_up_coin_icon_default_position(m_change_list[0].get_change_values());
        }
        else
            Debug.LogWarning("leve_up_transition_points has a null refrence");
    }
    
    public virtual void  Main()
    {
    }
}
