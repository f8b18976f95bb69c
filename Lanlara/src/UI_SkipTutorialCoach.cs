/*
 * Fires the "show" animator trigger, but only while the tutorial is active.
 */
using UnityEngine;

public class UI_SkipTutorialCoach : MonoBehaviour {
    public void show() {
        if (OS_GameUtil.isTutorial() ) {
            GetComponent<Animator>().SetTrigger("show");
        }
    }
}
