using UnityEngine;

/// <summary>
/// Spot in a run chunk where a squad appears: once the camera comes near it the run controller
/// spawns the squad around it, and each enemy added joins the group, which hunts the commander.
/// </summary>
public class OS_DummyEnemyGroupRun : MonoBehaviour {

    void Update() {
        if (OS_GameCameraController.instance.shoudGen(transform.position)) {
            // One spawn per group: the component stops updating but the object stays, since the
            // spawn reads its position over several frames.
            enabled = false;
            OS_RunController.instance.spawn(this);
        }
    }

    public void addEnemy(OS_Follower enemy) {
        enemy.GetComponent<OS_StackFSM>().isInBossGroup = true;
    }
}
