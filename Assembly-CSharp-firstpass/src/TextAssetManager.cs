/*
 * Loads JSON text assets from Resources into Hashtables and caches them by name, so later
 * get_hashtable calls reuse the loaded table.
 */
using UnityEngine;
using System;
using System.Collections;

public class TextAssetManager : MonoBehaviour
{
	static Hashtable s_tables = new Hashtable();

	public static Hashtable get_hashtable(string name)
	{
		Hashtable table = (Hashtable)(s_tables[name]);
		
		// A failed load stores null, so the next call for that name tries the load again.
		if(table == null)
		{
			table = load_hashtable_from_json(name);
			s_tables[name] = table;
		}
		
		if(table != null)
		{
			return table;
		}

		return null;
	}
	
	public static Hashtable load_hashtable_from_json(string asset_name)
	{
		try
		{
			// A missing or non-text asset leaves resource null; the exception that follows is
			// logged and null is returned.
			TextAsset resource = Resources.Load(asset_name) as TextAsset;
			Hashtable table = MiniJsonExtensions.hash_table_from_json(resource.text);
			
			return table;
		}
		catch(Exception e)
		{
			Debug.LogError("error loading file: " + e.ToString());
		}
		
		return null;
	}
}
