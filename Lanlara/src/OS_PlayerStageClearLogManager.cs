/*
 * Keeps the player's stage clear records as an array of areas, each holding an array of levels,
 * and merges server rows into it. For each row, syncData finds or appends the area, then addLevel
 * updates or appends the level. OnStageClearLogUpdated is raised once after all rows are merged.
 * getArea and getLevel match ids exactly and return null when nothing matches.
 */
using UnityEngine;
using System.Collections;
using System;

public class OS_PlayerStageClearLogManager : MonoBehaviour, IMCSServerData {
	public static OS_PlayerStageClearLogManager instance;

	public OS_StageClearLog_Area[] areas;

	public static event Action OnStageClearLogUpdated;
	void Awake() {
		instance = this;
	}

	public void buildData() {
	}

	public void syncData(System.Collections.ArrayList serverData) {
		// Each element must be a Hashtable whose area_id, level_id, best_score, clear_cnt and
		// clear_rank are strings, since the numbers go through int.Parse.
		foreach (System.Collections.Hashtable log in serverData) {
			OS_StageClearLog_Area area = getArea (log["area_id"] as string);
			if (area != null) {
				addLevel(area, log);
			} else {
				OS_StageClearLog_Area newArea = new OS_StageClearLog_Area ();
				newArea.area_id = log ["area_id"] as string;
				// Grows the array by one by copying the old entries, so areas must already exist
				// here, even if empty.
				OS_StageClearLog_Area[] tmpAreas = new OS_StageClearLog_Area[areas.Length+1];
				for (int i = 0 ; i < areas.Length ; i++) {
					tmpAreas [i] = areas [i];
				}
				tmpAreas [areas.Length] = newArea;
				areas = tmpAreas;

				addLevel (newArea, log);
			}
		}
		if (OnStageClearLogUpdated != null) OnStageClearLogUpdated();
	}

	public OS_StageClearLog_Area getArea(string area_id) {
		if (areas == null) return null;
		foreach (OS_StageClearLog_Area area in areas) {
			// Stops at the first match, so if area ids repeat, a later duplicate is never
			// returned.
			if (area.area_id.Equals(area_id)) return area;
		}
		return null;
	}
	public OS_StageClearLog_Level getLevel(OS_StageClearLog_Area area, string level_id) {
		if (area.levels == null) return null;
		foreach (OS_StageClearLog_Level level in area.levels) {
			if (level.level_id.Equals(level_id)) return level;
		}
		return null;
	}

	private void addLevel(OS_StageClearLog_Area area, System.Collections.Hashtable log) {
		// An existing level has its fields overwritten by the row. A new level is appended, and
		// the levels array is created if the area has none yet.
		OS_StageClearLog_Level level = getLevel(area, log["level_id"] as string);
		if (level != null) {
			level.best_score = int.Parse(log["best_score"] as string);
			level.clear_cnt = int.Parse(log["clear_cnt"] as string);
			level.clear_rank = int.Parse(log["clear_rank"] as string);
			level.level_id = log["level_id"] as string;
		} else {
			OS_StageClearLog_Level newLevel = new OS_StageClearLog_Level();
			newLevel.best_score = int.Parse(log["best_score"] as string);
			newLevel.clear_cnt = int.Parse(log["clear_cnt"] as string);
			newLevel.clear_rank = int.Parse(log["clear_rank"] as string);
			newLevel.level_id = log["level_id"] as string;

			if (area.levels == null) {
				OS_StageClearLog_Level[] tmpLevels = new OS_StageClearLog_Level[1];
				tmpLevels[0] = newLevel;
				area.levels = tmpLevels;
			} else {
				OS_StageClearLog_Level[] tmpLevels = new OS_StageClearLog_Level[area.levels.Length+1];
				for (int i = 0 ; i < area.levels.Length ; i++) {
					tmpLevels [i] = area.levels [i];
				}
				tmpLevels [area.levels.Length] = newLevel;
				area.levels = tmpLevels;
			}
		}
	}
	/// <summary>
	/// Returns null when either the area or the level is missing.
	/// </summary>
	public OS_StageClearLog_Level getPlayerStageClearLog(string area_id, string level_id) {
		OS_StageClearLog_Area areaLog = getArea(area_id);
		if (areaLog != null) {
			return getLevel(areaLog, level_id);
		} else {
			return null;
		}
	}
}
