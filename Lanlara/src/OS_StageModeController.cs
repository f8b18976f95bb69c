using UnityEngine;

/// <summary>
/// Spawns single enemies by kind at a given place for the battle modes; they get the level of the
/// scene's spawn dummy and go through the spawn manager like any other enemy.
/// </summary>
public class OS_StageModeController : MonoBehaviour {

    public static OS_StageModeController instance;

    /// <summary>
    /// Moved to each spawn point; its unitLevel is the level of the enemies spawned.
    /// </summary>
    public OS_DummyEnemy spawnDummy;

    void Awake() {
        instance = this;
    }

    /// <summary>
    /// unitType is an OS_LifeMover.ENEMY_UNIT_TYPE name; an unknown name throws.
    /// </summary>
    public GameObject spawnEnemy(string unitType, Vector3 pos) {
        OS_LifeMover.ENEMY_UNIT_TYPE type = (OS_LifeMover.ENEMY_UNIT_TYPE)System.Enum.Parse(typeof(OS_LifeMover.ENEMY_UNIT_TYPE), unitType);
        spawnDummy.transform.position = pos;
        return OS_SpawnManager.instance.doEnemySpawn(type, spawnDummy);
    }
}
