/// <summary>
/// Ability definition of one unit kind (ally or enemy), keyed by unit_id, which is the
/// OS_LifeMover.UNIT_TYPE or ENEMY_UNIT_TYPE name.
/// </summary>
[System.Serializable]
public class OS_UA_Unit {
    public string unit_id;
    /// <summary>
    /// Text key of the name; UnitName is the localized name.
    /// </summary>
    public string unit_name;
    /// <summary>
    /// Category name, e.g. OS_UnitAbilityManager.UNIT_TYPE.POLICE_ARMY for elite units.
    /// </summary>
    public string unit_type;
    public OS_LifeMover.FORCE_TYPE force_type;
    /// <summary>
    /// Resources path of the unit prefab.
    /// </summary>
    public string path_unit;
    public string sfx_spawn;
    /// <summary>
    /// cp the commander pays to deploy one.
    /// </summary>
    public float cpPrice;
    /// <summary>
    /// What makes the unit available, as a GameProgressManager.UNLOCK_CONDITION number, and the
    /// value it must reach (e.g. exp 5: player level 5); a force unlocked copy skips it.
    /// </summary>
    public int unlock_condition;
    public int unlock_coindition_val;
    public int levelMax;
    public OS_UA_UnitAbilityUpgradeRate[] abilityUpgrade;

    /// <summary>
    /// How many of this unit are on the field; counted by OS_ForcesController.
    /// </summary>
    [System.NonSerialized] public int currentCount;

    public string UnitName {
        get { return TextManager.GetText(unit_name); }
    }

    public string getShopPortraitSprite() {
        return string.Format("u_{0}_shop", unit_id);
    }
}
