/*
 * Defines an enemy squad: its unit types and the first wave that allows it.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class OS_SurvivalEnemySquad {
	public List<OS_LifeMover.ENEMY_UNIT_TYPE> members;
	public int minWaveIndex; 
}
