/// <summary>
/// Asks an Android Java class, through Unity's AndroidJavaClass bridge, whether Google Play
/// services are available and whether the user declined to install them; the class handle is
/// created on first use and cached in a static field.
/// </summary>
public class GooglePlayServices
{
    private const string CLASS_NAME = "com.dalratec.GooglePlayServicesActivityListener";
    private const string IS_AVAILABLE_METHOD_NAME = "is_google_play_available";
    private const string HAS_DECLINED_INSTALL_METHOD_NAME = "has_user_declined_install";

    private static UnityEngine.AndroidJavaClass s_plugin_class = null;

    public bool IsInstalled
    {
        get
        {
            return ClassInstance.CallStatic<bool>(IS_AVAILABLE_METHOD_NAME);
        }
    }

    public bool HasUserDeclinedInstall
    {
        get
        {
            return ClassInstance.CallStatic<bool>(HAS_DECLINED_INSTALL_METHOD_NAME);
        }
    }

    private static UnityEngine.AndroidJavaClass ClassInstance
    {
        get
        {
            if (s_plugin_class == null)
                s_plugin_class = new UnityEngine.AndroidJavaClass(CLASS_NAME);

            return s_plugin_class;
        }
    }
}
