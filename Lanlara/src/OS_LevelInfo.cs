using UnityEngine;

/// <summary>
/// One stage: its area, its ids and names, and the level scene to load (named Level_id; Level_path
/// is the level prefab's asset path). unlocked is kept by OS_LevelResourceManager.
/// </summary>
[System.Serializable]
public class OS_LevelInfo {
	public string Area_id;
	public string AreaName;
	public string Level_id;
	public string LevelName;
	public string Level_path;
	public bool unlocked;
}
