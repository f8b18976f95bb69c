/*
 * Per-wave settings: group count, spawn timing, idle threshold and level spread.
 */
using UnityEngine;

[System.Serializable]
public class OS_SurvivalWaveInfo {
	public int genCnt;
	public int minCnt;
	public float genInterval;
	public float squadGenInterval;
	public int unitLevel;
	public int unitLevelRandom;
}
