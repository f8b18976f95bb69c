using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The stages of the game by battle area, set on the prefab, and the stage chosen to play next.
/// Stages open in order: the very first is always open, and each next one, across areas, opens
/// once the one before it is cleared (a clear log with a clear_rank other than -1). An area is
/// open when its first stage is.
/// </summary>
public class OS_LevelResourceManager : DorroRix.MonoSingletonBase<OS_LevelResourceManager> {
	public List<OS_LevelAreaInfo> levelAreaInfos = new List<OS_LevelAreaInfo>();
	public OS_LevelInfo activeLevelInfo;

	void OnEnable() {
		// Subscribed before the screens that read the flags in their own handlers, so they see
		// the flags already updated.
		OS_PlayerStageClearLogManager.OnStageClearLogUpdated += updateUnlocked;
	}

	void OnDisable() {
		OS_PlayerStageClearLogManager.OnStageClearLogUpdated -= updateUnlocked;
	}

	void Start() {
		updateUnlocked();
	}

	void updateUnlocked() {
		bool previousCleared = true;
		foreach (OS_LevelAreaInfo area in levelAreaInfos) {
			foreach (OS_LevelInfo level in area.levelInfos) {
				level.unlocked = previousCleared;
				OS_StageClearLog_Level log = OS_PlayerStageClearLogManager.instance.getPlayerStageClearLog(level.Area_id, level.Level_id);
				previousCleared = log != null && log.clear_rank != -1;
			}
			area.unlocked = area.levelInfos.Count > 0 && area.levelInfos[0].unlocked;
		}
	}

	/// <summary>
	/// Returns null for an unknown or null id.
	/// </summary>
	public OS_LevelInfo getLevelInfo(string level_id) {
		foreach (OS_LevelAreaInfo area in levelAreaInfos) {
			foreach (OS_LevelInfo level in area.levelInfos) {
				if (level.Level_id == level_id) return level;
			}
		}
		return null;
	}

	public string getActiveLevelName() {
		return activeLevelInfo.LevelName;
	}

	/// <summary>
	/// The area's name is kept on its stages; the first stage's is used.
	/// </summary>
	public string getAreaName(int areaIndex) {
		return levelAreaInfos[areaIndex].levelInfos[0].AreaName;
	}

	/// <summary>
	/// Survival is fought on a level scene too: any stage of any area, locked or not.
	/// </summary>
	public void pickRandomSurvivalStage() {
		activeLevelInfo = pickRandomLevel();
	}

	/// <summary>
	/// A versus battle is fought on any stage of any area, locked or not.
	/// </summary>
	public void pickRandomVSStage() {
		activeLevelInfo = pickRandomLevel();
	}

	OS_LevelInfo pickRandomLevel() {
		List<OS_LevelInfo> all = new List<OS_LevelInfo>();
		foreach (OS_LevelAreaInfo area in levelAreaInfos) {
			all.AddRange(area.levelInfos);
		}
		return all[Random.Range(0, all.Count)];
	}
}
