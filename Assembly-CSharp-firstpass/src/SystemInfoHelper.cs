/*
 * Reads the device's OS version from SystemInfo.operatingSystem and Android settings.
 * GetOSVersionNumber extracts a dotted version string. The other helpers split it on '.' to read
 * single parts or compare it part by part against a wanted version.
 */
using UnityEngine;

public class SystemInfoHelper : MonoBehaviour
{
	public static string GetOSVersionNumber()
	{
		string str = SystemInfo.operatingSystem;
		// Strips an Android prefix and keeps the text up to the first space, so the remaining text
		// must contain a space. For example, "Android OS 4.4.2 / API-19" becomes "4.4.2".
		str = str.Replace("Android OS ", "");
		str = str.Substring(0, str.IndexOf(" "));
		
		string strBackwards = "";
		char[] versionChars = new char[str.Length];
		// Copies the characters after the last space, in their original order, by collecting them
		// backwards and reversing them.
		for(int i = str.Length - 1; i >= 0; i--)
		{
			if(str[i] == ' ')
			{
				break;
			}
			
			strBackwards += str[i];
		}
		
		versionChars = strBackwards.ToCharArray();
		System.Array.Reverse(versionChars);
		
		return new string(versionChars);
	}
	
	public static int GetOSVersionSubset(int set)
	{
		string versionNumber = GetOSVersionNumber();
		string[] sets = versionNumber.Split(new char[]{'.'});
		
		// An out-of-range index returns -1; a part that isn't a number returns 0, since TryParse
		// leaves 0 on failure.
		if(set >= sets.Length || set < 0)
		{
			return -1;
		}
		
		int result = 0;
		int.TryParse(sets[set], out result);
		
		return result;
	}
	
	public static int GetNumberOfOSVersionSets()
	{
		string versionNumber = GetOSVersionNumber();
		string[] sets = versionNumber.Split(new char[]{'.'});
		
		return sets.Length;
	}
	
	public static bool OSVersionIsGreaterOrEqualToThisVersion(string ver)
	{
		string[] sets = ver.Split(new char[]{'.'});
		
		// Each device part comes from its own call, so the OS string is parsed again for every
		// part.
		int[] deviceSets = new int[sets.Length];
		for(int i = 0; i < sets.Length; i++)
		{
			deviceSets[i] = SystemInfoHelper.GetOSVersionSubset(i);
		}
		
		// Decides at the first part that differs, and equal versions return true. Device 4.4.2
		// against "4.3" gives true at the second part, and against "5" gives false at the first.
		// Device "4" against "4.1" gives false, because the missing part reads as -1.
		for(int i = 0; i < sets.Length; i++)
		{
			int wantedSet = 0;
			int.TryParse(sets[i], out wantedSet);
			
			if(deviceSets[i] < wantedSet)
			{
				return false;
			}
			else if(deviceSets[i] > wantedSet)
			{
				return true;
			}
		}
		
		return true;
	}
	
	public static string get_android_id()
	{
		try
		{
			// Any exception from the Java calls is logged, and the method then returns an empty
			// string.
			AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaClass Secure = new AndroidJavaClass("android.provider.Settings$Secure");
			AndroidJavaObject currentActivity = player.GetStatic<AndroidJavaObject>("currentActivity");
			AndroidJavaObject contentResolver = currentActivity.Call<AndroidJavaObject>("getContentResolver");
			string ANDROID_ID = Secure.GetStatic<string>("ANDROID_ID");
			string androidId = Secure.CallStatic<string>("getString", contentResolver, ANDROID_ID );
			
			return androidId;
		}
		catch(System.Exception e)
		{
			Debug.Log(e);
		}
		
		return string.Empty;
	}
}
