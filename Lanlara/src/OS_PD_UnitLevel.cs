/*
 * Per-unit player data: a stock count, stat levels in OS_UnitLevel, and one OS_UnitLevelCounter
 * timer for each upgradable stat. Each Effective property reports the stored value minus one,
 * floored at zero, while that stat's counter says an upgrade is running. The isFullUpgraded checks
 * compare those effective values with caps: OS_Products supplies the stock cap and the ability
 * database supplies the level cap. Update must be called repeatedly so all six counters advance.
 */
using UnityEngine;
using System;

[Serializable]
public class OS_PD_UnitLevel {
	public string unit_id;
	public float unit_count;
	public bool forceUnlocked;

	public OS_UnitLevel unit_level;
	public OS_UnitLevelCounter counter_unit_count;
	public OS_UnitLevelCounter counter_attack_power;
	public OS_UnitLevelCounter counter_moving_speed;
	public OS_UnitLevelCounter counter_defense;
	public OS_UnitLevelCounter counter_attack_range;
	public OS_UnitLevelCounter counter_fire_speed;

	public float UnitCountEffective {
		// Example: unit_count 4 with a stock upgrade still running reports 3, so the raised count
		// is not counted until the timer ends.
		get { return counter_unit_count.isUpgradeInProgress() ? Mathf.Max(0, unit_count - 1) : unit_count; }
	}
	public float aAttackPowerEffective {
		get { return counter_attack_power.isUpgradeInProgress() ? Mathf.Max(0, unit_level.aAttackPowerLevel - 1) : unit_level.aAttackPowerLevel; }
	}
	public float aMovingSpeedEffective {
		get { return counter_moving_speed.isUpgradeInProgress() ? Mathf.Max(0, unit_level.aMovingSpeedLevel - 1) : unit_level.aMovingSpeedLevel; }
	}
	public float aDefenseEffective {
		get { return counter_defense.isUpgradeInProgress() ? Mathf.Max(0, unit_level.aDeffenseLevel - 1) : unit_level.aDeffenseLevel; }
	}
	public float aAttackRangeEffective {
		get { return counter_attack_range.isUpgradeInProgress() ? Mathf.Max(0, unit_level.aAttackRangeLevel - 1) : unit_level.aAttackRangeLevel; }
	}
	public float aFireSpeedEffective {
		get { return counter_fire_speed.isUpgradeInProgress() ? Mathf.Max(0, unit_level.aFireSpeedLevel - 1) : unit_level.aFireSpeedLevel; }
	}
	public bool isFullUpgraded_unit_count() {
		// The stock cap comes from the product table rather than db, and getUnit returns null for
		// a unit_id it does not list.
		return UnitCountEffective >= OS_Products.instance.getUnit(unit_id).stockCountMax;
	}
	public bool isFullUpgraded_attack_power() {
		return aAttackPowerEffective >= db.levelMax;
	}
	public bool isFullUpgraded_moving_speed() {
		return aMovingSpeedEffective >= db.levelMax;
	}
	public bool isFullUpgraded_defense() {
		return aDefenseEffective >= db.levelMax;
	}
	public bool isFullUpgraded_attack_range() {
		return aAttackRangeEffective >= db.levelMax;
	}
	public bool isFullUpgraded_fire_speed() {
		return aFireSpeedEffective >= db.levelMax;
	}

	/// <summary>
	/// The cast truncates toward zero: 2.7 gives "+2" and 0.4 gives "0".
	/// </summary>
	public string getUnitLevelReadable(float n) {
		if ((int) n == 0) {
			return "0";
		} else {
			return string.Format("+{0}", (int) n);
		}
	}

	/// <summary>
	/// Looked up again from the manager each time it is read.
	/// </summary>
	public OS_UA_Unit db { get { return OS_UnitAbilityManager.instance.getUnit(unit_id); } }


	public void Update() {
		counter_unit_count.Update();

		counter_attack_power.Update();
		counter_moving_speed.Update();
		counter_defense.Update();
		counter_attack_range.Update();
		counter_fire_speed.Update();
	}
}
