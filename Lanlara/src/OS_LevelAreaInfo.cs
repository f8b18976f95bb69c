using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One battle area and its stages in play order. unlocked is kept by OS_LevelResourceManager.
/// </summary>
[System.Serializable]
public class OS_LevelAreaInfo {
	public string Area_id;
	public List<OS_LevelInfo> levelInfos = new List<OS_LevelInfo>();
	public bool unlocked;
}
