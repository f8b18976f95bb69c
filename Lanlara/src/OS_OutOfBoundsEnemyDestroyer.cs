/*
 * Starting one second after Start and repeating every half second, destroys enemy children of this
 * transform that the game camera no longer sees. Children with an OS_StackFSM are tested at a
 * point raised by their visible_offset_y. Those children are also reported to the forces
 * controller before they are destroyed.
 */
using UnityEngine;

public class OS_OutOfBoundsEnemyDestroyer : MonoBehaviour {

	void Start () {
        InvokeRepeating("eliminate", 1f, 0.5f); 
	}

    void eliminate()
    {
        for (int i = transform.childCount - 1; i >= 0; i--) {
            Transform t = transform.GetChild(i);
            OS_StackFSM stackFsm = t.GetComponent<OS_StackFSM>();
            if (stackFsm == null) { // normal object.
                if (OS_GameCameraController.instance.isVisible(t.position) == false) {
                    GameObject.Destroy(t.gameObject);
                }
            } else { // big object, check it little bit upper. 
                // Members of a boss group are never removed here, even off screen.
                if (stackFsm.isInBossGroup == false) {
                if (OS_GameCameraController.instance.isVisible(t.position + new Vector3(0, stackFsm.visible_offset_y, 0)) == false) {
                        // reduce orcNum
                        OS_ForcesController.instance.onEnemyRemoved(stackFsm.GetComponent<OS_LifeMover>());
                        GameObject.Destroy(stackFsm.gameObject);
                    }
                }
            }
        }
    }

}
