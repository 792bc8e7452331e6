/*
 * The coin packs' offer action: a purchase credits its coins through the game's proxy, in the
 * machine being played or, elsewhere, in the saved coins of the last machine played.
 */
using UnityEngine;

[IAPOfferActionName("Coins")]
public class IAPOfferActionCoins : IAPOfferActionConsumable {
	[SerializeField]
	private int m_coins;

	public override bool initialize(string val) {
		return int.TryParse(val, out m_coins);
	}

	public override void unlock_from_purchase() {
		CoreTechJavascriptProxy.get_instance().purchase_coins(m_coins);
	}

	public override int get_num_consumables() {
		return m_coins;
	}
}
