/*
 * On Start, asks the IABAndroidManager object, if present, to connect_references; show_tapjoy_wall
 * opens the Tapjoy offer wall.
 */
using UnityEngine;
using System;

[Serializable]
public class InAppBillingHelper : MonoBehaviour
{
    
    public virtual void  Start()
    {
        var iabAndroidManager = GameObject.Find("IABAndroidManager");
        if (iabAndroidManager)
            iabAndroidManager.SendMessage("connect_references");
    }
    
    public virtual void  show_tapjoy_wall()
    {
        TapjoyAndroid.showOffers();
    }
    
    public virtual void  Main()
    {
    }
}
