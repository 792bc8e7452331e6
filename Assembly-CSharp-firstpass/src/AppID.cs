/// <summary>
/// Holds a named identifier whose value is either one string or a list of strings, as chosen by
/// m_type. Each getter returns null unless the stored type matches, so readers check Type first.
/// </summary>
[System.Serializable]
public class AppID
{
	/// <summary>
	/// Lookup is case-sensitive, so only the four listed spellings resolve; "STRING" would not be
	/// found.
	/// </summary>
	public static readonly System.Collections.Generic.Dictionary<string, DataTypes> NAME_TO_DATATYPE =
		new System.Collections.Generic.Dictionary<string, DataTypes>()
	{
		{ "String",		DataTypes.StringType },
		{ "string",		DataTypes.StringType },
		{ "String List",		DataTypes.StringListType },
		{ "string list",		DataTypes.StringListType },
	};
	
	[UnityEngine.SerializeField] private System.Collections.Generic.List<string> m_id_string_list;
	[UnityEngine.SerializeField] private string m_name = string.Empty;
	/// <summary>
	/// MaxTypes matches neither data type, so both getters return null until a real type is
	/// assigned.
	/// </summary>
	[UnityEngine.SerializeField] private DataTypes m_type = DataTypes.MaxTypes;
	[UnityEngine.SerializeField] private string m_id_string = string.Empty;

	public AppID(DataTypes type, string name)
	{
		m_type = type;
		m_name = name;
	}
	
	public string Name
	{
		get { return m_name; }
		set { m_name = value; }
	}
	
	public DataTypes Type
	{
		get { return m_type; }
	}

	public string StringID
	{
		get { if(m_type != DataTypes.StringType) return null; else return m_id_string; }
		// Writes are stored whatever m_type is; only reads are filtered by type.
		set { m_id_string = value; }
	}

	public System.Collections.Generic.List<string> StringListID
	{
		get { if(m_type != DataTypes.StringListType) return null; else return m_id_string_list; }
		set { m_id_string_list = value; }
	}

	public void change_type_and_clear_data(DataTypes new_type)
	{
		m_type = new_type;
		clear_all_data();
	}
	
	private void clear_all_data()
	{
		StringID = string.Empty;
		StringListID = null;
	}

	public enum DataTypes
	{
		StringType = 0,
		StringListType = 1,
		MaxTypes = 2,
	}
}
