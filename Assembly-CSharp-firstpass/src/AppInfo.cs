/*
 * Holds the app's version number and revision in a ScriptableObject that is loaded from Resources
 * on first access.
 */
using UnityEngine;

public class AppInfo : ScriptableObject
{
    [SerializeField] private float m_version;
    [SerializeField] private int m_revision;
	
	private static AppInfo s_instance;
	
	public static readonly string APP_INFO_PATH = @"Assets/Resources/AppInfo.asset";
	public static readonly string APP_INFO_FILENAME = "AppInfo";
	
	public static AppInfo Instance
	{
		get
		{
			// Tried again on each access while the asset is missing; once it loads, the same
			// object is returned every time.
			if (s_instance == null)
			{	
				s_instance = Resources.Load( APP_INFO_FILENAME ) as AppInfo;
            }

			return s_instance;
        }
    }

    public float Version
    {
        get { return m_version; }
    }

    public int Revision
    {
        get { return m_revision; }
    }
}
