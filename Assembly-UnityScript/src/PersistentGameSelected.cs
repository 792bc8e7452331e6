/// <summary>
/// Holds the selected game name and keeps it alive across scene loads.
/// </summary>
[System.Serializable]
public class PersistentGameSelected : UnityEngine.MonoBehaviour {
	public string game_selected = "None";	
	
	public virtual void Start () {
		UnityEngine.Object.DontDestroyOnLoad(this);
	}
	
	public virtual void Main() {
	}
}
