/*
 * The coin-drop bonus counts that TutorialPopup.Check_Tutorial reacts to (Pan_Player.Display_Coin_Bonus
 * passes the count): a triple drop, and the first count past it, which Apply_Coin_Bonus rewards with
 * a silver coin (the coin-attack tip).
 */
public enum ItemType {
	x3 = 3,
	Magnet = 4
}
