[System.Serializable]
public class PersistentGameSelected : UnityEngine.MonoBehaviour {
	public string game_selected = "None";	
	
	public override void Start () {
		UnityEngine.Object.DontDestroyOnLoad(this);
	}
	
	public override void Main() {
	}
}
