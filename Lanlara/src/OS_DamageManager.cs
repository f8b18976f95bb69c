using UnityEngine;
using System.Collections;

/// <summary>
/// Damage table of every bullet kind, keyed by damage_id (OS_Bullet.damageID). Each row holds per
/// attack power level values and a multiplier per OS_LifeMover.DAMAGABLE_TYPE of the target; the
/// server's "damage_manager" rows replace the table.
/// </summary>
public class OS_DamageManager : MonoBehaviour, IMCSServerData {

    [System.Serializable]
    public class DamageInfo {
        public string damage_id;
        /// <summary>
        /// Indexed by attack power level; a level past the end uses the last entry.
        /// </summary>
        public float[] damage;
        public float[] splash_damage;
        public float[] splash_radius;
        /// <summary>
        /// Indexed by OS_LifeMover.DAMAGABLE_TYPE: ground_bionic, ground_mechanic, air_bionic,
        /// air_mechanic.
        /// </summary>
        public float[] damagable_mod;
    }

    public static OS_DamageManager instance;

    public DamageInfo[] damages;

    Hashtable db;

    void Awake() {
        instance = this;
        buildData();
    }

    /// <summary>
    /// Hashtable.Add throws on a duplicate damage_id.
    /// </summary>
    public void buildData() {
        db = new Hashtable();
        foreach (DamageInfo d in damages) {
            db.Add(d.damage_id, d);
        }
    }

    DamageInfo getInfo(string damage_id) {
        DamageInfo d = db[damage_id] as DamageInfo;
        if (d == null) {
            Debug.LogWarning("unknown damage_id:" + damage_id);
        }
        return d;
    }

    static float atLevel(float[] values, int level) {
        return values[Mathf.Clamp(level, 0, values.Length - 1)];
    }

    /// <summary>
    /// Unknown ids deal no damage.
    /// </summary>
    public float getDamage(string damage_id, int level, OS_LifeMover.DAMAGABLE_TYPE type) {
        DamageInfo d = getInfo(damage_id);
        if (d == null) return 0f;
        return atLevel(d.damage, level) * d.damagable_mod[(int)type];
    }

    public float getSplashDamage(string damage_id, int level, OS_LifeMover.DAMAGABLE_TYPE type) {
        DamageInfo d = getInfo(damage_id);
        if (d == null) return 0f;
        return atLevel(d.splash_damage, level) * d.damagable_mod[(int)type];
    }

    /// <summary>
    /// Without a target type there is no multiplier; heal bullets use this with a negative value.
    /// </summary>
    public float getSplashDamage(string damage_id, int level) {
        DamageInfo d = getInfo(damage_id);
        if (d == null) return 0f;
        return atLevel(d.splash_damage, level);
    }

    public float getSplashRadius(string damage_id, int level) {
        DamageInfo d = getInfo(damage_id);
        if (d == null) return 0f;
        return atLevel(d.splash_radius, level);
    }

    /// <summary>
    /// Replaces the table with the server rows; numbers arrive as strings and a missing key or a
    /// bad number throws.
    /// </summary>
    public void syncData(ArrayList serverData) {
        print("syncData OS_DamageManager (" + serverData.Count + ")");
        damages = new DamageInfo[serverData.Count];
        for (int i = 0; i < serverData.Count; i++) {
            Hashtable t = serverData[i] as Hashtable;
            damages[i] = new DamageInfo();
            damages[i].damage_id = t["damage_id"] as string;
            damages[i].damage = toFloats(t["damage"] as ArrayList);
            damages[i].splash_damage = toFloats(t["splash_damage"] as ArrayList);
            damages[i].splash_radius = toFloats(t["splash_radius"] as ArrayList);
            damages[i].damagable_mod = toFloats(t["damagable_mod"] as ArrayList);
        }
        buildData();
    }

    static float[] toFloats(ArrayList list) {
        float[] values = new float[list.Count];
        for (int i = 0; i < list.Count; i++) {
            values[i] = float.Parse(list[i] as string, System.Globalization.CultureInfo.InvariantCulture);
        }
        return values;
    }
}
