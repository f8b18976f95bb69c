/*
 * Pairs an attacking unit with its accumulated threat, one entry per attacker.
 */
using UnityEngine;

[System.Serializable]
public class OS_Aggro {
	public OS_LifeMover target;
	public float threat;
	
	public OS_Aggro(OS_LifeMover t, float threat){
		this.target = t;
		this.threat = threat;
	}
}
