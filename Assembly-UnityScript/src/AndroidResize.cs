/*
 * Pairs one aspect ratio setting with the resize items to apply for it, both exposed through
 * getters; the ratio is returned as its enum's integer value.
 */
using UnityEngine;
using System;

[Serializable]
public class AndroidResize : MonoBehaviour
{
    [SerializeField]
    private AndroidAspectRatio m_aspect_ratio;
    [SerializeField]
    private AndroidResizeItem[] m_resize_item_list;
    
    public virtual AndroidResizeItem[] get_resize_item_list()
    {
        return m_resize_item_list;
    }
    
    public virtual int get_aspect_ratio()
    {
        return (int)(m_aspect_ratio);
    }
    
    public virtual void  Main()
    {
    }
}
