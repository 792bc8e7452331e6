/*
 * Static helpers around PlayerPrefs, plus number-to-text formatting. The typed Get_Pref overloads
 * return the caller's default when the key is absent. The cycle and increment helpers use the int
 * overload to read a counter, change it and write it back. The formatting helpers insert thousands
 * separators and render a float with two decimals.
 */
using System;
using UnityEngine;

[Serializable]
public class sTools : MonoBehaviour
{
	public sTools () {}
	
	public static void Set_Pref (string key, int    val) { PlayerPrefs.SetInt   (key, val); }
	public static void Set_Pref (string key, float  val) { PlayerPrefs.SetFloat (key, val); }
	public static void Set_Pref (string key, string val) { PlayerPrefs.SetString(key, val); }
	public static int  Get_Pref (string key, int    default_value)
	{
		if(PlayerPrefs.HasKey(key)) return PlayerPrefs.GetInt(key);
		return default_value;
	}
	public static float  Get_Pref (string key, float    default_value)
	{
		if(PlayerPrefs.HasKey(key)) return PlayerPrefs.GetFloat(key);
		return default_value;
	}
	public static string Get_Pref (string key, string    default_value)
	{
		if(PlayerPrefs.HasKey(key)) return PlayerPrefs.GetString(key);
		return default_value;
	}
	
	public static string Get_Pref_Type(string key)
	{
		if (!PlayerPrefs.HasKey(key)) return "Key does not exist";
		// Probes with sentinel defaults: a value stored as another type reads back as the default,
		// so the first getter whose result differs reveals the type.
		if (PlayerPrefs.GetString(key, "deadkitty") != "deadkitty") return "string";
		if (PlayerPrefs.GetInt(key, 1234569987) != 1234569987) 		return "int";
		if (PlayerPrefs.GetFloat(key, 10000000000f) != 10000000000f) 	return "float";
		return "unknown";
	}
	
	public static int Get_Next_Cycle_Pref (string key, int total_values)
	{
		int pref_value = Get_Pref(key, 0);
		// Wraps to zero. With total_values 3, a stored 2 becomes 0, and a missing key yields 1. A
		// total_values of 0 throws DivideByZeroException.
		int new_pref_value = (pref_value+1) % total_values;
		PlayerPrefs.SetInt(key, new_pref_value);
		return new_pref_value;
	}
	
	public static int Increment_Pref(string key, int increment)
	{
		int new_pref_value = ( Get_Pref(key, 0) + increment);
		PlayerPrefs.SetInt(key, new_pref_value);
		return new_pref_value;
	}
	
	public static string Add_Commas_To_Number (int amount)
	{
		string number = amount.ToString();
		int length = number.Length;
		int every = 3;
		
		// offset counts the commas already inserted, so each cut lands three digits further left.
		// For example, 1234567 becomes 1234,567 and then 1,234,567.
		int offset = 0;
		while(length > every)
		{
			int subpoint = every + offset;
			number = number.Substring(0, number.Length - subpoint) + "," + number.Substring(number.Length-subpoint, subpoint);
			
			every += 3; offset += 1;
		}
		
		return number;
	}
	
	public static string Truncate_Number_Two_Digits(float amount)
	{
		string truncated_string;
		// The negated test also sends NaN to the ERROR branch.
		if(!(amount >= 0)) { Debug.Log("HEY MAN NEGATIVE NUMBERS NOT SETUP YET"); truncated_string = "ERROR";}
		else
		{
			// Multiplying by 100 and casting drops any further decimals. For example, 3.456 gives
			// 345 and prints 3.45, 0.5 prints .50, and 0.05 prints .05.
			int   truncated_int = (int)(amount*100f);
			string o_truncated_string = truncated_int.ToString();
		
			
			if (truncated_int >= 100) // 1.0 or greater pre-truncated		
			{
				truncated_string = o_truncated_string.Substring(0, o_truncated_string.Length - 2) + "." + o_truncated_string.Substring(o_truncated_string.Length-2, 2); 
			}
			else if (truncated_int < 100 && truncated_int >= 10) // 0.10-0.99
			{
				truncated_string = "." + o_truncated_string;
			}
			else
			{
				truncated_string = ".0" + o_truncated_string;
			} 
		}
		return truncated_string;		
	}
	
	public static int Get_Device_Generation()
	{
		return 4;
	}
	public static int Get_Num_Generations()
	{
		return 4;
	}
}
