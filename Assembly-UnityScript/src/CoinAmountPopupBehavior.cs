/*
 * Shows a running coin total in this object's TextMesh. Repeated calls add to the total and
 * restart a five-second timer, and Update clears the text and the total once the timer runs out.
 */
using UnityEngine;

[System.Serializable]
public class CoinAmountPopupBehavior : MonoBehaviour
{
	private int amountOfCoins;
	private float timeSincePopup;

	public void DisplayPopup(int coinCount)
	{
		GameState.sound_script.play_menu_sfx("sell");

		// Example: calls of 5 and then 10 within five seconds show "+15".
		this.amountOfCoins += coinCount;
		TextMesh text_mesh		= this.gameObject.GetComponent(typeof(TextMesh)) as TextMesh;

		if (this.gameObject.renderer)
			this.gameObject.renderer.material.color = Color.black;

		if (Application.loadedLevelName == "GameSelection")
			text_mesh.text = "+" + this.amountOfCoins.ToString() + " coins\nreceived!";
		else
			text_mesh.text = "+" + this.amountOfCoins.ToString() + " coins received!";

		// Restarting the timer keeps the popup visible while more coins arrive.
		this.timeSincePopup = Time.time;
	}

	public void Update()
	{
		// if the popup has existed for more than five seconds, then make it disappear.
		if (Time.time - this.timeSincePopup > 5.0f)
		{
			TextMesh text_mesh		= this.gameObject.GetComponent(typeof(TextMesh)) as TextMesh;
			text_mesh.text  = string.Empty;

			// This runs every frame after the timeout, so the text and total stay cleared until
			// the next popup.
			this.amountOfCoins = 0;
		}
	}
}
