/*
 * Serializable price data for units. OS_PR_Unit pairs a unit id and stock cap with admin info and
 * with OS_PR_Unit_Prices, which holds one price array per purchase type: unlock, stock and five
 * stat upgrades. OS_Products indexes these arrays by target level and overwrites their entries
 * from server data, so each array must already exist with enough slots. The instructor and
 * team-slot wrappers each hold a single array, and all three wrappers print themselves as JSON.
 */
using UnityEngine;
using System;
using Owl.Converter;

[Serializable]
public class OS_PR_Unit {
	/// <summary>
	/// Selects which price array OS_Products.getUnitUpgradePrice reads.
	/// </summary>
	public enum OS_PR_UNIT_CATEGORY {
		add_stock,
		upgrade_attack_power,
		upgrade_moving_speed,
		upgrade_defense,
		upgrade_attack_range,
		upgrade_fire_speed,
		unlock
	}

	public string unit_id;
	/// <summary>
	/// Cap that OS_PD_UnitLevel compares the effective stock count against.
	/// </summary>
	public int stockCountMax;
	public OS_PR_Unit_Price_Admin adminInfo;

	public OS_PR_Unit_Prices unit_upgrade_prices;

	public OS_PR_Unit() {
	}
	

}

[Serializable]
public class OS_PR_Unit_Admin {
	public MONEY_TYPE buy_money_type;
	public int buy_price;
	public int buy_price_final;

	public MONEY_TYPE complete_money_type;
	public int complete_price;
	public int complete_price_final;

	public float complete_time;
	public float complete_time_final;
}

[Serializable]
public class OS_PR_Unit_Prices {
	public OS_PR_Price[] unlock_price;
	public OS_PR_Price[] buy_stock_prices;
	public OS_PR_Price[] upgrade_aAttackPowerLevel_prices;
	public OS_PR_Price[] upgrade_aMovingSpeedLevel_prices;
	public OS_PR_Price[] upgrade_aDeffenseLevel_prices;
	public OS_PR_Price[] upgrade_aAttackRangeLevel_prices;
	public OS_PR_Price[] upgrade_aFireSpeedLevel_prices;

	public override string ToString() {
		Converter.SetUtils(JsonMiniConverter.instance);
		return Converter.ToJson(this);
	}
}

[Serializable]
public class OS_PR_Instructor_Prices {
	public OS_PR_Price[] prices;

	public override string ToString() {
		Converter.SetUtils(JsonMiniConverter.instance);
		return Converter.ToJson(this);
	}
}


[Serializable]
public class OS_PR_TeamSlot_Prices {
	public OS_PR_Price[] prices;

	public override string ToString() {
		Converter.SetUtils(JsonMiniConverter.instance);
		return Converter.ToJson(this);
	}
}

[Serializable]
public class OS_PR_Unit_Price_Admin {
	public OS_PR_Unit_Admin unlockInfo;
	public OS_PR_Unit_Admin stockInfo;
	public OS_PR_Unit_Admin aAttackPowerInfo;
	public OS_PR_Unit_Admin aMovingSpeedInfo;
	public OS_PR_Unit_Admin aDeffenseInfo;
	public OS_PR_Unit_Admin aAttackRangeInfo;
	public OS_PR_Unit_Admin aFireSpeedInfo;
}
