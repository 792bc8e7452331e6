/*
 * Bridges the game to an Android cross-promotion library through JNI. Start records this as the
 * static instance, keeps it across scenes, and creates the native manager with the current
 * activity, the app id and the device's unique identifier. Pausing the app puts the native manager
 * to sleep, and resuming wakes it.
 */
using UnityEngine;

public class CrossPromoManager : MonoBehaviour {
	
	private bool m_should_poll_crosspromo_featured_app = true;
	
	public AndroidJavaClass crossPromoManager;
	public AndroidJavaObject crossPromoManagerInstance;
	public AndroidJavaObject currentActivity;

    string app_id = "CROSS_PROMO_APP_ID";
	
	void Start() {
		s_instance = this;

        DontDestroyOnLoad(this);
        this.name = "CrossPromoManager";

        AndroidJNI.AttachCurrentThread();
		AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		currentActivity = playerClass.GetStatic<AndroidJavaObject>("currentActivity");
		
		crossPromoManager = new AndroidJavaClass("com.dalratec.crosspromo.CrossPromoManager");
		crossPromoManager.CallStatic("createInstance", currentActivity, app_id, SystemInfo.deviceUniqueIdentifier);
		crossPromoManagerInstance = crossPromoManager.CallStatic<AndroidJavaObject>("getInstance");

    }

    public void points_from_server(string a_points) {
        // int.Parse throws on text that is not an integer. The parsed amount goes by SendMessage
        // to the Add_Free_Coins_To_Player method of this object's scripts.
        gameObject.SendMessage("Add_Free_Coins_To_Player", int.Parse(a_points));
    }

    void OnApplicationPause(bool pause) {
        if(pause) {
            crossPromoManagerInstance.Call("sleep");
        } else {
            crossPromoManagerInstance.Call("wakeUp");
            m_should_poll_crosspromo_featured_app = true;
        }
    }

    private static CrossPromoManager s_instance = null;
    
    public static CrossPromoManager get_instance() {
        return s_instance;
	}

	/// <summary>
	/// Shows the featured app at most once per resume: the flag is cleared when the app is shown
	/// and set again when the app wakes.
	/// </summary>
	public void start_cross_promo() {
		if(m_should_poll_crosspromo_featured_app && crossPromoManagerInstance.Call<bool>("isFeaturedAppAvailable")) {
			crossPromoManagerInstance.Call("showFeaturedApp");
			m_should_poll_crosspromo_featured_app = false;
		}
	}
	
}
