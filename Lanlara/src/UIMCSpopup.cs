/*
 * A modal popup driven by a coroutine. doPopup plays a sound, activates the object, slides the box
 * (and the character, if assigned) into place, and yields every frame until onPositive or
 * onNegative sets ret. Callers yield on the coroutine and then read retVal. The one-button form
 * hides the negative button and centres the positive one; the two-button form shows both.
 */
using UnityEngine;
using System.Collections;

public class UIMCSpopup : MonoBehaviour {
    public enum POPUP_RESULT {
        positive,
        negative
    }

    public UILabel lblTitle;
    /// <summary>
    /// Protected so subclasses can reset it. Only onPositive and onNegative set it, and each
    /// doPopup clears it at the start.
    /// </summary>
    protected bool ret = false;
    public POPUP_RESULT retVal;
    public GameObject box;
    public GameObject chracter;
    public UIImageButton uiBtnNegative;
    public UIImageButton uiBtnPositive;

    // Use this for initialization
    void Start () {
    }

    // Update is called once per frame
    void Update () {
    }

    public IEnumerator doPopup(string title, string positiveBtnTitle) {
        AudioController.Play("fx_game_wind");
        ret = false;

        gameObject.SetActive(true);
        lblTitle.text = title;

        // iTween.MoveFrom jumps to the given offset and animates back to the current position;
        // ignoretimescale keeps the animation running when Time.timeScale is 0.
        iTween.MoveFrom(box, iTween.Hash("y", -0.5f, "time", 0.4f, "easetype", "spring", "ignoretimescale", true));

        if (chracter != null) {
            iTween.MoveFrom(chracter, iTween.Hash("x", -0.5f, "time", 0.4f, "easetype", "easeInQuad", "ignoretimescale", true));
        }

        // Uses Unity's object-to-bool conversion, which is false when the button is unassigned or
        // destroyed.
        if (!!uiBtnNegative) {
            uiBtnNegative.gameObject.SetActive(false);
        }

        uiBtnPositive.gameObject.transform.localPosition = new Vector3(0, uiBtnPositive.gameObject.transform.localPosition.y, uiBtnPositive.gameObject.transform.localPosition.z);
        uiBtnPositive.setTitle(positiveBtnTitle);

        while (!ret) {
            yield return null;
        }

        yield return null;

        gameObject.SetActive(false);
    }

    public IEnumerator doPopup(string title, string positiveBtnTitle, string negativeBtnTitle) {
        AudioController.Play("fx_game_wind");
        ret = false;

        gameObject.SetActive(true);
        lblTitle.text = title;

        iTween.MoveFrom(box, iTween.Hash("y", -0.5f, "time", 0.4f, "easetype", "spring", "ignoretimescale", true));

        if (chracter != null) {
            iTween.MoveFrom(chracter, iTween.Hash("x", -0.5f, "time", 0.4f, "easetype", "easeInQuad", "ignoretimescale", true));
        }

        if (!!uiBtnNegative) {
            uiBtnNegative.gameObject.SetActive(true);
            uiBtnNegative.setTitle(negativeBtnTitle);
        }

        uiBtnPositive.setTitle(positiveBtnTitle);

        while (!ret) {
            yield return null;
        }

        yield return null;

        gameObject.SetActive(false);
    }

    void onPositive() {
        retVal = POPUP_RESULT.positive;
        ret = true;
    }

    void onNegative() {
        retVal = POPUP_RESULT.negative;
        ret = true;
    }
}
