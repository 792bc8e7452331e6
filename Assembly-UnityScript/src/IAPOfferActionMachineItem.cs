/*
 * The unlock items' offer action: a purchase grants one machine item (luggage, backpack, ticket,
 * ticket_europe, passport) through the game's proxy. The item is owned once its "obtained_" pref
 * is 1, which MachineUnlockingManager sets, and an owned item can't be bought again.
 */
using UnityEngine;

[IAPOfferActionName("MachineItem")]
public class IAPOfferActionMachineItem : IAPOfferActionEntitlement {
	[SerializeField]
	private string m_item = string.Empty;

	public override bool initialize(string val) {
		m_item = val;
		return !string.IsNullOrEmpty(m_item);
	}

	public override void unlock_from_purchase() {
		CoreTechJavascriptProxy.get_instance().unlock_machine_item(m_item);
	}

	public override bool unlock_from_update() {
		if (is_entitlement_unlocked()) {
			return false;
		}
		unlock_from_purchase();
		return true;
	}

	public override string get_entitlement_description() {
		return is_entitlement_unlocked() ? "Permanently Unlocked" : string.Empty;
	}

	protected override bool is_entitlement_unlocked() {
		return PlayerPrefs.GetInt("obtained_" + m_item, 0) == 1;
	}
}
