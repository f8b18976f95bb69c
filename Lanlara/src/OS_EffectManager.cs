using UnityEngine;
using System.Collections;

/// <summary>
/// Spawns battle effects from the pool by key (the fx table set in the scene), playing each
/// effect's sound; the grenade and missile explosions and the attack crosshair are fixed keys of
/// the same table.
/// </summary>
public class OS_EffectManager : MonoBehaviour {

    public static OS_EffectManager instance;

    public PrefabInfo[] fx;

    Hashtable fxTable;

    void Awake() {
        instance = this;
        // Keys must be unique; Hashtable.Add throws on a duplicate key.
        fxTable = new Hashtable();
        foreach (PrefabInfo info in fx) {
            fxTable.Add(info.key, info);
        }
    }

    /// <summary>
    /// An unknown key logs an error and gives null.
    /// </summary>
    public GameObject genFx(string key, Vector3 pos) {
        PrefabInfo info = fxTable[key] as PrefabInfo;
        if (info == null) {
            Debug.LogError("unknown fx:" + key);
            return null;
        }
        if (!string.IsNullOrEmpty(info.fx_snd)) {
            AudioController.Play(info.fx_snd);
        }
        GameObject go = ObjectPoolController.Instantiate(info.prefab.gameObject, pos, Quaternion.identity);
        if (info.parent != null) {
            go.transform.parent = info.parent;
        }
        return go;
    }

    public void genFxGrenadeExplosion(Vector3 pos) {
        genFx("fx_grenade_explosion", pos);
    }

    public void genFxMissileExplosion(Vector3 pos) {
        genFx("fx_missile_explosion", pos);
    }

    public Transform genAttackCrossHair(Vector3 pos) {
        return genFx("fx_attack_crosshair", pos).transform;
    }
}
