/*
 * Serializable stage clear record for one area: its id and its per-level entries.
 */
using UnityEngine;
using System;

[Serializable]
public class OS_StageClearLog_Area {
	public string area_id;
	public OS_StageClearLog_Level[] levels;
}
