/*
 * Holds five per-unit upgrade levels as plain serialized integers.
 */
using UnityEngine;

[System.Serializable]
public class OS_UnitLevel {
	public int aAttackPowerLevel;
	public int aMovingSpeedLevel;
	public int aDeffenseLevel;
	public int aAttackRangeLevel;
	public int aFireSpeedLevel;
}
