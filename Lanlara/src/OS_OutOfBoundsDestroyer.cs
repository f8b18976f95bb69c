/*
 * Starting one second after Start and repeating every half second, destroys each child of this
 * transform whose position the game camera no longer sees. Children with an OS_FSM_Marine are
 * tested at a point raised by their visible_offset_y, so a tall unit counts as visible while its
 * upper part is still on screen.
 */
using UnityEngine;

public class OS_OutOfBoundsDestroyer : MonoBehaviour {

	void Start () {
        InvokeRepeating("eliminate", 1f, 0.5f); 
	}

    void eliminate()
    {
        // Walks the children from the last index down to 0.
        for (int i = transform.childCount - 1; i >= 0; i--) {
            Transform t = transform.GetChild(i);
            OS_FSM_Marine marine = t.GetComponent<OS_FSM_Marine>();
            if (marine == null) { // normal object. ( only allied characters for now. )
                if (OS_GameCameraController.instance.isVisible(t.position) == false) {
                    GameObject.Destroy(t.gameObject);
                }
            } else { // big object, check it little bit upper. 
                if (OS_GameCameraController.instance.isVisible(t.position + new Vector3(0, marine.visible_offset_y, 0)) == false) {
                    GameObject.Destroy(t.gameObject);
                }
            }
        }
    }

}
