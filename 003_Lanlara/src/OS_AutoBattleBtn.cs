using UnityEngine;

/// <summary>
/// Auto battle toggle (on the same object as its UIToggle): while on, the player's commander is
/// driven as an AI leader; turning it off gives back the control mode it had before.
/// </summary>
public class OS_AutoBattleBtn : MonoBehaviour {

    OS_Commander.CONTROL_MODE manualMode;

    void Awake() {
        GetComponent<UIToggle>().onChange.Add(new EventDelegate(onToggleChanged));
    }

    void onToggleChanged() {
        OS_Commander commander = OS_ForcesController.instance.commander;
        if (commander == null) return;
        if (GetComponent<UIToggle>().value) {
            if (commander.control_mode != OS_Commander.CONTROL_MODE.ai_leader) {
                manualMode = commander.control_mode;
                commander.control_mode = OS_Commander.CONTROL_MODE.ai_leader;
            }
        } else if (commander.control_mode == OS_Commander.CONTROL_MODE.ai_leader) {
            commander.control_mode = manualMode;
        }
    }

    public void turnAutoBattleOff() {
        GetComponent<UIToggle>().value = false;
    }
}
