using UnityEngine;

/// <summary>
/// Auto battle toggle (on the same object as its UIToggle): while on, the player's commander is
/// driven as an AI leader along the level's commander path, and each spawn button that is ready
/// is used, the highest autoSpawnPriority first; turning it off gives back the control mode it
/// had before.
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
            commander.waypoint = OS_Level.instance.aiCommanderWayPoint.transform;
        } else if (commander.control_mode == OS_Commander.CONTROL_MODE.ai_leader) {
            commander.control_mode = manualMode;
        }
    }

    /// <summary>
    /// One unit a frame at most, so the buttons see the cp spent before the next one is used.
    /// </summary>
    void Update() {
        if (!GetComponent<UIToggle>().value || OS_ForcesController.instance.commander == null) return;
        OS_SpawnButton best = null;
        foreach (OS_SpawnButton btn in FindObjectsOfType<OS_SpawnButton>()) {
            if (btn.state == OS_SpawnButton.STATE.ready && (best == null || btn.autoSpawnPriority > best.autoSpawnPriority)) {
                best = btn;
            }
        }
        if (best != null) {
            best.onClickSpawn(true);
        }
    }

    public void turnAutoBattleOff() {
        GetComponent<UIToggle>().value = false;
    }
}
