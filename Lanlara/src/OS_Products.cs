/*
 * Holds the price tables for commanders, units, instructors, versus search, commander coupons and
 * second picks, reachable through a static instance set in Awake. Lookups scan for a matching id,
 * then index a price array by target level. syncData overwrites the preallocated OS_PR_Price
 * entries in place from a server Hashtable, using copyPrice. Entries are updated but never added,
 * so each local array must already hold as many entries as the server sends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class OS_Products : MonoBehaviour {
	public OS_PR_Commander[] commanders;
	public List<OS_PR_Unit> units;
	public OS_PR_Instructor_Prices instructorPrices;
	public OS_PR_TeamSlot_Prices teamSlotPrices;
	
	public static OS_Products instance;

	public OS_PR_Price[] vsSearchPrices;
	public OS_PR_Price[] commanderCouponPrices;
	public OS_PR_Price[] commanderSecondPickPrices;
	
	void Awake() {
		instance = this;
	}
	
	void Start() {
	}
	
	void Update() {
	}

	
	/// <summary>
	/// Linear scan that returns the first commander with an equal id, or null.
	/// </summary>
	private OS_PR_Commander getPRCommander(string commander_id) {
		foreach (OS_PR_Commander c in commanders) {
			if (c.commander_id.Equals(commander_id)) {
				return c;
			}
		}
		return null;
	}
	
	public OS_PR_Price getCommanderSLUpgradePrice(string commander_id, int targetLevel) {
		// Indexed directly by target level, so target 2 reads special_level_prices[2]. The
		// commander_id must be listed in commanders, and targetLevel must lie within that array.
		return getPRCommander(commander_id).special_level_prices[targetLevel];
	}
	
	public OS_PR_Unit getUnit(string unit_id) {
		foreach (OS_PR_Unit unit in units) {
			if (unit.unit_id.Equals(unit_id)) return unit; 
		}
		return null;
	}
	
	/// <summary>
	/// Each category reads its own array. Stat upgrades index by target level directly, and stock
	/// purchases by target level minus one, so target 1 reads entry 0. Unlock always reads entry 0,
	/// whatever targetLevel is.
	/// </summary>
	public OS_PR_Price getUnitUpgradePrice(string unit_id, OS_PR_Unit.OS_PR_UNIT_CATEGORY category, int targetLevel) {
		switch (category) {
		case OS_PR_Unit.OS_PR_UNIT_CATEGORY.unlock:
			return getUnit(unit_id).unit_upgrade_prices.unlock_price[0];
		case OS_PR_Unit.OS_PR_UNIT_CATEGORY.add_stock:
			return getUnit(unit_id).unit_upgrade_prices.buy_stock_prices[targetLevel-1];
		case OS_PR_Unit.OS_PR_UNIT_CATEGORY.upgrade_attack_power:
			return getUnit(unit_id).unit_upgrade_prices.upgrade_aAttackPowerLevel_prices[targetLevel];
		case OS_PR_Unit.OS_PR_UNIT_CATEGORY.upgrade_moving_speed:
			return getUnit(unit_id).unit_upgrade_prices.upgrade_aMovingSpeedLevel_prices[targetLevel];
		case OS_PR_Unit.OS_PR_UNIT_CATEGORY.upgrade_defense:
			return getUnit(unit_id).unit_upgrade_prices.upgrade_aDeffenseLevel_prices[targetLevel];
		case OS_PR_Unit.OS_PR_UNIT_CATEGORY.upgrade_attack_range:
			return getUnit(unit_id).unit_upgrade_prices.upgrade_aAttackRangeLevel_prices[targetLevel];
		case OS_PR_Unit.OS_PR_UNIT_CATEGORY.upgrade_fire_speed:
			return getUnit(unit_id).unit_upgrade_prices.upgrade_aFireSpeedLevel_prices[targetLevel];
		}
		// Reached only for a value not named in the enum, since each of its seven members has a
		// case.
		return null;
	}

	/// <summary>
	/// serverData holds these sections: commanders, mapping an id to a list of price rows;
	/// instructors, vs_search, commander_coupons and commander_second_pick, each with a prices
	/// list; and units, mapping an id to a table of named price lists.
	/// </summary>
	public void syncData(System.Collections.Hashtable serverData) {
		foreach (DictionaryEntry de in (serverData["commanders"] as System.Collections.Hashtable)) {
			string commender_id = de.Key as string;
			ArrayList coms = de.Value as ArrayList;
			// Commanders missing from the local table are skipped, and rows are copied in order,
			// so server row i lands in special_level_prices[i].
			if (OS_Products.instance.getPRCommander(commender_id) != null) {
				OS_PR_Price[] price = OS_Products.instance.getPRCommander(commender_id).special_level_prices;
				for (int i = 0 ; i < coms.Count ; i ++) {
					copyPrice(coms[i] as System.Collections.Hashtable, price[i]);
				}
			}
		}
		{
			// This and the next three blocks do the same for the flat price lists, copying row i
			// into entry i of the matching local array.
			OS_PR_Price[] price = OS_Products.instance.instructorPrices.prices;
			ArrayList prices = (serverData["instructors"] as System.Collections.Hashtable)["prices"] as ArrayList;
			for (int i = 0 ; i < prices.Count ; i ++) {
				copyPrice(prices[i] as System.Collections.Hashtable, price[i]);
			}
		}
		{
			OS_PR_Price[] price = OS_Products.instance.vsSearchPrices;
			ArrayList prices = (serverData["vs_search"] as System.Collections.Hashtable)["prices"] as ArrayList;
			for (int i = 0 ; i < prices.Count ; i ++) {
				copyPrice(prices[i] as System.Collections.Hashtable, price[i]);
			}
		}
		{
			OS_PR_Price[] price = OS_Products.instance.commanderCouponPrices;
			ArrayList prices = (serverData["commander_coupons"] as System.Collections.Hashtable)["prices"] as ArrayList;
			for (int i = 0 ; i < prices.Count ; i ++) {
				copyPrice(prices[i] as System.Collections.Hashtable, price[i]);
			}
		}

		{
			OS_PR_Price[] price = OS_Products.instance.commanderSecondPickPrices;
			ArrayList prices = (serverData["commander_second_pick"] as System.Collections.Hashtable)["prices"] as ArrayList;
			for (int i = 0 ; i < prices.Count ; i ++) {
				copyPrice(prices[i] as System.Collections.Hashtable, price[i]);
			}
		}

		// Unit ids not in the local list are skipped. For a known unit, each key names one array
		// in unit_upgrade_prices, and keys the switch does not list are ignored.
		foreach (DictionaryEntry unit in (serverData["units"] as System.Collections.Hashtable)) {
			string unit_id = unit.Key as string;
			if (OS_Products.instance.getUnit(unit_id) != null) {

				Debug.Log("sync " + unit_id);
				Hashtable unitSet = unit.Value as System.Collections.Hashtable;
				foreach (DictionaryEntry unitItem in unitSet) {
					string keyType = unitItem.Key as string;
					ArrayList unitVal = unitItem.Value as ArrayList;
					switch (keyType) {
					case "buy_stock_prices":
						OS_PR_Price[] buy_stock_prices = OS_Products.instance.getUnit(unit_id).unit_upgrade_prices.buy_stock_prices;
						for (int i = 0 ; i < unitVal.Count ; i++) {
							copyPrice(unitVal[i] as System.Collections.Hashtable, buy_stock_prices[i]);
						}
						break;
					case "unlock_price":
						// The buy_stock_prices local is reused to hold whichever array the key
						// selects.
						buy_stock_prices = OS_Products.instance.getUnit(unit_id).unit_upgrade_prices.unlock_price;
						for (int i = 0 ; i < unitVal.Count ; i++) {
							copyPrice(unitVal[i] as System.Collections.Hashtable, buy_stock_prices[i]);
						}
						break;
					case "upgrade_aAttackPowerLevel_prices":
						buy_stock_prices = OS_Products.instance.getUnit(unit_id).unit_upgrade_prices.upgrade_aAttackPowerLevel_prices;
						for (int i = 0 ; i < unitVal.Count ; i++) {
							copyPrice(unitVal[i] as System.Collections.Hashtable, buy_stock_prices[i]);
						}
						break;
					case "upgrade_aMovingSpeedLevel_prices":
						buy_stock_prices = OS_Products.instance.getUnit(unit_id).unit_upgrade_prices.upgrade_aMovingSpeedLevel_prices;
						for (int i = 0 ; i < unitVal.Count ; i++) {
							copyPrice(unitVal[i] as System.Collections.Hashtable, buy_stock_prices[i]);
						}
						break;
					case "upgrade_aDeffenseLevel_prices":
						buy_stock_prices = OS_Products.instance.getUnit(unit_id).unit_upgrade_prices.upgrade_aDeffenseLevel_prices;
						for (int i = 0 ; i < unitVal.Count ; i++) {
							copyPrice(unitVal[i] as System.Collections.Hashtable, buy_stock_prices[i]);
						}
						break;
					case "upgrade_aAttackRangeLevel_prices":
						buy_stock_prices = OS_Products.instance.getUnit(unit_id).unit_upgrade_prices.upgrade_aAttackRangeLevel_prices;
						for (int i = 0 ; i < unitVal.Count ; i++) {
							copyPrice(unitVal[i] as System.Collections.Hashtable, buy_stock_prices[i]);
						}
						break;
					case "upgrade_aFireSpeedLevel_prices":
						buy_stock_prices = OS_Products.instance.getUnit(unit_id).unit_upgrade_prices.upgrade_aFireSpeedLevel_prices;
						for (int i = 0 ; i < unitVal.Count ; i++) {
							copyPrice(unitVal[i] as System.Collections.Hashtable, buy_stock_prices[i]);
						}
						break;
					}
				}
			}
		}
	}
	/// <summary>
	/// Every field is read as a string and the numeric ones are parsed, so a missing or non-numeric
	/// value makes the parse throw. complete_time is parsed with the invariant culture, so a
	/// decimal point reads the same under any device locale.
	/// </summary>
	private void copyPrice(System.Collections.Hashtable src, OS_PR_Price target) {
		target.pr_id = src["pr_id"] as string;
		target.alarm_req_code = int.Parse(src["alarm_req_code"] as string);
		target.buy_money_type = src["buy_money_type"] as string;
		target.buy_price = int.Parse(src["buy_price"] as string);
		target.category = src["category"] as string;
		target.complete_money_type = src["complete_money_type"] as string;
		target.complete_price = int.Parse(src["complete_price"] as string);
		target.complete_time = float.Parse(src["complete_time"] as string, System.Globalization.CultureInfo.InvariantCulture);
		target.level = int.Parse(src["level"] as string);
		target.unit_id = src["unit_id"] as string;
	}
}
