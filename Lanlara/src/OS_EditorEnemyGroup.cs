using UnityEngine;

/// <summary>
/// The stage's enemies as laid out in the editor: each child OS_DummyEnemy spawns its soldiers
/// once the camera comes near it and is then removed, so the stage is cleared when this group has
/// no children left and no enemy lives. A survival game fought on the stage brings only its waves.
/// </summary>
public class OS_EditorEnemyGroup : MonoBehaviour {

    void Update() {
        if (OS_GameUtil.isSurvival()) return;
        foreach (Transform child in transform) {
            OS_DummyEnemy dummy = child.GetComponent<OS_DummyEnemy>();
            // A versus battle is fought by the two teams alone: the stage's own enemies are removed unspawned.
            bool versus = OS_GameController.instance.isVSMode;
            if (dummy != null && dummy.enabled && (versus || OS_GameCameraController.instance.shoudGen(child.position))) {
                foreach (OS_LifeMover.ENEMY_UNIT_TYPE soldier in dummy.soldiers) {
                    if (!versus) OS_SpawnManager.instance.doEnemySpawn(soldier, dummy);
                }
                // Destroy takes effect at the end of the frame; disabling keeps the dummy from
                // spawning twice before that.
                dummy.enabled = false;
                Destroy(child.gameObject);
            }
        }
    }
}
