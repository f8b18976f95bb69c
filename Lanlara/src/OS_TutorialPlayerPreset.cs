/*
 * Bundles commander, player level and unit level records in one serializable object.
 */
using UnityEngine;
using System;

[Serializable]
public class OS_TutorialPlayerPreset  {
	public OS_PD_CommanderInfo commanderInfo;
	public OS_PD_PlayerLevel playerLevelInfo;
	public OS_UnitLevel unitLevelInfo;
}
