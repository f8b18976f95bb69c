/*
 * Handles a dialog with an arrow that points either at a world object or at a GUI object. For a
 * world object the arrow tracks it every frame. For a GUI object the arrow is placed once. The
 * button cancels the enclosing message box.
 */
using UnityEngine;

public class OS_OperatorUserInteractionDialog : MonoBehaviour {
    public GameObject arrow;
    public Transform arrowTarget;

    public void setArrowWorldPosition(Transform t)
    {
        this.arrowTarget = t;
    }

    public void setArrowGUIPosition(Transform t)
    {
        pos = t.position;
        pos.z = 0f;
        // Places the arrow 0.14 units down and to the right of the GUI target, and the position is
        // not updated afterwards.
        pos.y -= 0.14f;
        pos.x += 0.14f;
        arrow.transform.position = pos;
    }

    public void onClickBtn()
    {
        NGUITools.FindInParents<UIMCSMessageBox>(transform).cancelDialog();
    }

    Vector3 pos;
    void Update()
    {
        if (arrowTarget  != null) {
            // Projects the world position to the screen with the game camera, then back into the
            // GUI camera's world space, and flattens z to 0.
            pos = OS_GameController.instance.gameMainCam.WorldToScreenPoint(arrowTarget.position);
            pos = OS_GameController.instance.gameGUICam.ScreenToWorldPoint(pos);
            pos.z = 0f;
            arrow.transform.position = pos;
        }
    }
}
