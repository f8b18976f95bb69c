/*
 * A tab for the battle area given by battleAreaIndex. Start labels the tab with the area name and
 * pre-selects it when the most recently played level belongs to its area. The lock icon follows
 * the area's unlocked flag and is refreshed whenever the stage clear log changes while the tab is
 * enabled.
 */
using UnityEngine;

public class UI_BattelAreaTab : MonoBehaviour {

    public int battleAreaIndex;
    public UISprite lockIcon;

    void OnEnable() {
        OS_PlayerStageClearLogManager.OnStageClearLogUpdated += HandleOnStageClearLogUpdated;
    }

    void OnDisable() {
        OS_PlayerStageClearLogManager.OnStageClearLogUpdated -= HandleOnStageClearLogUpdated;
    }

    void Start() {
        GetComponentInChildren<UILabel>().text = OS_LevelResourceManager.instance.getAreaName(battleAreaIndex);
        HandleOnStageClearLogUpdated();

        // If the level is unknown or its area is not found, selectedIndex stays 0 and the first
        // tab is selected.
        int selectedIndex = 0;
        OS_LevelInfo levelInfo = OS_LevelResourceManager.instance.getLevelInfo(OS_PlayerData.instance.playerExtra.recently_played_level_id);
        int index = 0;
        if (levelInfo != null) {
            foreach (OS_LevelAreaInfo areaInfo in OS_LevelResourceManager.instance.levelAreaInfos) {
                if ( areaInfo.Area_id.Equals(levelInfo.Area_id) ) {
                    selectedIndex = index;
                    break;
                }
                index += 1;
            }

        }

        if (selectedIndex == battleAreaIndex) {
            this.GetComponent<UIToggle>().Set(true, false);
        }
    }

    void HandleOnStageClearLogUpdated() {
        lockIcon.gameObject.SetActive(!OS_LevelResourceManager.instance.levelAreaInfos[battleAreaIndex].unlocked);
    }
}
