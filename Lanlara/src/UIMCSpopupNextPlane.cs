/*
 * A popup variant with no title or button labels to set. It slides in, shows the negative button
 * and waits for an answer, and it plays an engine sound when the positive answer is chosen.
 */
using UnityEngine;
using System.Collections;

public class UIMCSpopupNextPlane : UIMCSpopup {
    // Use this for initialization
    void Start () {
    }
    
    public IEnumerator doPopup() {
        AudioController.Play("fx_game_wind");
        ret = false;

        gameObject.SetActive(true);

        iTween.MoveFrom(box, iTween.Hash("y", -0.5f, "time", 0.4f, "easetype", "spring", "ignoretimescale", true));

        if (chracter != null) {
            iTween.MoveFrom(chracter, iTween.Hash("x", -0.5f, "time", 0.4f, "easetype", "easeInQuad", "ignoretimescale", true));
        }

        if (!!uiBtnNegative) {
            uiBtnNegative.gameObject.SetActive(true);
        }

        while (!ret) {
            yield return null;
        }

        yield return null;

        gameObject.SetActive(false);
    }

    /// <summary>
    /// These handlers share names with the base class's private ones; this class's versions set the
    /// inherited retVal and ret.
    /// </summary>
    void onPositive() {
        AudioController.Play("second_player_engine_start");
        retVal = POPUP_RESULT.positive;
        ret = true;
    }

    void onNegative() {
        retVal = POPUP_RESULT.negative;
        ret = true;
    }
}
