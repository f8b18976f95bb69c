using System.Collections;

/// <summary>
/// One upgrade level of a unit's (or commander's) abilities; the rows of abilityUpgrade are
/// indexed by the matching OS_UnitLevel value.
/// </summary>
[System.Serializable]
public class OS_UA_UnitAbilityUpgradeRate {
    public float attackDamage;
    public float splashDamage;
    public float attackInverval;
    public float attackIntervalRandom;
    public float lifeMax;
    public float sightDistance;
    public float speedMax;
    public float steeringMax;
    public float weaponRange;

    /// <summary>
    /// Reads one server row, whose numbers arrive as strings; a missing key or a bad number throws.
    /// </summary>
    public static OS_UA_UnitAbilityUpgradeRate fromServerData(Hashtable t) {
        OS_UA_UnitAbilityUpgradeRate r = new OS_UA_UnitAbilityUpgradeRate();
        r.attackDamage = float.Parse(t["attackDamage"] as string, System.Globalization.CultureInfo.InvariantCulture);
        r.attackIntervalRandom = float.Parse(t["attackIntervalRandom"] as string, System.Globalization.CultureInfo.InvariantCulture);
        r.attackInverval = float.Parse(t["attackInverval"] as string, System.Globalization.CultureInfo.InvariantCulture);
        r.lifeMax = float.Parse(t["lifeMax"] as string, System.Globalization.CultureInfo.InvariantCulture);
        r.sightDistance = float.Parse(t["sightDistance"] as string, System.Globalization.CultureInfo.InvariantCulture);
        r.speedMax = float.Parse(t["speedMax"] as string, System.Globalization.CultureInfo.InvariantCulture);
        r.splashDamage = float.Parse(t["splashDamage"] as string, System.Globalization.CultureInfo.InvariantCulture);
        r.steeringMax = float.Parse(t["steeringMax"] as string, System.Globalization.CultureInfo.InvariantCulture);
        r.weaponRange = float.Parse(t["weaponRange"] as string, System.Globalization.CultureInfo.InvariantCulture);
        return r;
    }
}
