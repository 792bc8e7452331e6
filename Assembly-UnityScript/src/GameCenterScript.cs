/*
 * Only the type of GameState.game_center_script: nothing on Android sets or calls it.
 */
[System.Serializable]
public class GameCenterScript : UnityEngine.MonoBehaviour {
}
