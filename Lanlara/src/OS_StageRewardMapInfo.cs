/*
 * Serializable mapping records: a stage with its reward item ids, and an item with the stage ids
 * that grant it.
 */
using System;
using System.Collections.Generic;
[System.Serializable]
public class OS_StageRewardMapInfo {
	public string level_id;
	public List<string> item_id;
}
[System.Serializable]
public class OS_RewardStageMapInfo {
	public string item_id;
	public List<string> level_id;
	/// <summary>
	/// The list is created here so buildData can append level ids at once.
	/// </summary>
	public OS_RewardStageMapInfo()
	{
		level_id = new List<string>();
	}
}
