/*
 * Builds, on Start, a flat grid of randomly picked coin prefabs, each scaled up, parented under
 * this object and tagged for the selection scene.
 */
using UnityEngine;

[System.Serializable]
public class GameSelectionCoinsFieldBehavior : MonoBehaviour
{
	public GameObject[] CoinPrefabs;
	public float angularVelocity = 1f;
	public float yPosition;
	public bool isBottomLayer = true;
	GameObject selectedCoinToBeFlipped;
	public GameSelectionCoinsFieldBehavior () {}
	public virtual void  Start (){ SpawnCoinsInBackground2(); }
	public virtual void  SpawnCoinsInBackground2 (){
		int rowAmount = 20;
		int columnAmount = 8;
		int valueOfJump = 20;
		float heightValue = 4.8f;
		GameObject coinObject = null;
		// Both loops run 20 times, giving 400 coins.
		for(int i = 0;i < rowAmount;i++) {
			for(int j = 0;j < valueOfJump;j++) {
				int chosenCoin = Random.Range(0,CoinPrefabs.Length);
				// Integer halving centres the grid: i=0 gives x=-10 and i=19 gives x=9; z works
				// the same way, and y stays at -3.
				coinObject = (GameObject)GameObject.Instantiate( CoinPrefabs[chosenCoin], new Vector3(i - rowAmount/2,-3,j - valueOfJump/2), Quaternion.identity);
				coinObject.transform.localScale = new Vector3(6f,6f,6f);
				coinObject.transform.parent = this.transform;
				coinObject.tag = "GameSelectionSceneCoin";
				
			}
			
		}
	}
	
	public virtual void  Main (){}
}
