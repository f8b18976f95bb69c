using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Catalogue of unit ability definitions keyed by unit_id, for allies and enemies alike; the
/// inspector array is the source and the server's "unit_ability_manager" rows replace it. Also
/// gives the stat values that the upgrade screens show for a unit at a level.
/// </summary>
public class OS_UnitAbilityManager : MonoBehaviour, IMCSServerData {

    public enum UNIT_TYPE { POLICE_ARMY }

    public static OS_UnitAbilityManager instance;

    public OS_UA_Unit[] units;

    /// <summary>
    /// Ids of the regular ally units (OS_LifeMover.UNIT_TYPE names), in catalogue order; skill
    /// units such as turrets and bombers are left out.
    /// </summary>
    [HideInInspector] public List<string> ally_units;

    Hashtable db;

    void Awake() {
        instance = this;
        buildData();
    }

    void OnEnable() {
        OS_GameController.OnLoadLevelFinished += resetCurrentCounts;
    }

    void OnDisable() {
        OS_GameController.OnLoadLevelFinished -= resetCurrentCounts;
    }

    /// <summary>
    /// A battle starts with no unit on the field: the last battle's units went with its scene.
    /// </summary>
    void resetCurrentCounts() {
        foreach (OS_UA_Unit u in units) {
            u.currentCount = 0;
        }
    }

    /// <summary>
    /// Hashtable.Add throws on a duplicate unit_id.
    /// </summary>
    public void buildData() {
        db = new Hashtable();
        ally_units = new List<string>();
        foreach (OS_UA_Unit u in units) {
            db.Add(u.unit_id, u);
            if (u.force_type != OS_LifeMover.FORCE_TYPE.skill
                && System.Enum.IsDefined(typeof(OS_LifeMover.UNIT_TYPE), u.unit_id)) {
                ally_units.Add(u.unit_id);
            }
        }
    }

    /// <summary>
    /// Unknown ids give null.
    /// </summary>
    public OS_UA_Unit getUnit(string unit_id) {
        return db[unit_id] as OS_UA_Unit;
    }

    /// <summary>
    /// A unit is locked until its unlock condition is met, unless the player's copy is force
    /// unlocked; pd_unit is null when the player does not own the unit.
    /// </summary>
    public bool isLocked(string unit_id, OS_PD_UnitLevel pd_unit) {
        if (pd_unit != null && pd_unit.forceUnlocked) {
            return false;
        }
        OS_UA_Unit u = getUnit(unit_id);
        return !GameStatManager.instance.isUnlocked((GameProgressManager.UNLOCK_CONDITION)u.unlock_condition, u.unlock_coindition_val);
    }

    /// <summary>
    /// Damage (direct plus splash) per second: the attack power level picks the damage, the fire
    /// speed level the interval.
    /// </summary>
    public float getUnitAttackPower(string unit_id, int attackPowerLevel, int fireSpeedLevel) {
        OS_UA_Unit u = getUnit(unit_id);
        OS_UA_UnitAbilityUpgradeRate power = u.abilityUpgrade[attackPowerLevel];
        return (power.attackDamage + power.splashDamage) / u.abilityUpgrade[fireSpeedLevel].attackInverval;
    }

    public float getUnitDefense(string unit_id, int level) {
        return getUnit(unit_id).abilityUpgrade[level].lifeMax;
    }

    public float getUnitMovingSpeed(string unit_id, int level) {
        return getUnit(unit_id).abilityUpgrade[level].speedMax;
    }

    public float getUnitAttackRange(string unit_id, int level) {
        return getUnit(unit_id).abilityUpgrade[level].weaponRange;
    }

    /// <summary>
    /// Shots per second, so a faster level shows a larger value.
    /// </summary>
    public float getUnitFireSpeed(string unit_id, int level) {
        return 1f / getUnit(unit_id).abilityUpgrade[level].attackInverval;
    }

    /// <summary>
    /// The unit count shown for a stock level is the stock itself.
    /// </summary>
    public float getUnitCountVal(string unit_id, int count) {
        return count;
    }

    /// <summary>
    /// The largest stock the shop sells for this unit.
    /// </summary>
    public float getUnitCountMaxVal(string unit_id) {
        return OS_Products.instance.getUnit(unit_id).stockCountMax;
    }

    /// <summary>
    /// Replaces the catalogue with the server rows; numbers arrive as strings and the enum as its
    /// member name, and a missing key or bad value throws.
    /// </summary>
    public void syncData(ArrayList serverData) {
        print("syncData OS_UnitAbilityManager (" + serverData.Count + ")");
        units = new OS_UA_Unit[serverData.Count];
        for (int i = 0; i < serverData.Count; i++) {
            Hashtable t = serverData[i] as Hashtable;
            OS_UA_Unit u = new OS_UA_Unit();
            u.unit_id = t["unit_id"] as string;
            u.unit_name = t["unit_name"] as string;
            u.unit_type = t["unit_type"] as string;
            u.force_type = (OS_LifeMover.FORCE_TYPE)System.Enum.Parse(typeof(OS_LifeMover.FORCE_TYPE), t["force_type"] as string);
            u.path_unit = t["path_unit"] as string;
            u.sfx_spawn = t["sfx_spawn"] as string;
            u.cpPrice = float.Parse(t["cpPrice"] as string, System.Globalization.CultureInfo.InvariantCulture);
            u.unlock_condition = int.Parse(t["unlock_condition"] as string);
            u.unlock_coindition_val = int.Parse(t["unlock_coindition_val"] as string);
            u.levelMax = int.Parse(t["levelMax"] as string);

            ArrayList au = t["abilityUpgrade"] as ArrayList;
            u.abilityUpgrade = new OS_UA_UnitAbilityUpgradeRate[au.Count];
            for (int j = 0; j < au.Count; j++) {
                u.abilityUpgrade[j] = OS_UA_UnitAbilityUpgradeRate.fromServerData(au[j] as Hashtable);
            }
            units[i] = u;
        }
        buildData();
    }
}
