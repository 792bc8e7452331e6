/*
 * Holds one configured change for a resize item: its change type, a vector of values and a delay
 * in seconds, all set in the Inspector and read only through getters.
 */
using UnityEngine;
using System;

[Serializable]
public class AndroidResizeChange : MonoBehaviour
{
    [SerializeField]
    private ChangeType m_change_type;
    [SerializeField]
    private Vector3 m_change_values;
    [SerializeField]
    private float m_start_later_seconds;
    
    public virtual ChangeType get_change_type()
    {
        return m_change_type;
    }
    
    public virtual Vector3 get_change_values()
    {
        return m_change_values;
    }
    
    public virtual float get_start_later()
    {
        return m_start_later_seconds;
    }
    
    public virtual void  Main()
    {
    }
}
