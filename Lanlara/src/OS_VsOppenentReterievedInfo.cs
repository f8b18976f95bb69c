/*
 * Holds the opponent summary that OS_VSOpponentPanel computes for its labels.
 */
using UnityEngine;

[System.Serializable]
public class OS_VsOppenentReterievedInfo 
{
	public int unitCount;
	public int winBattleCount;
	public int totalBattleCount;
	public float estimation;
}
