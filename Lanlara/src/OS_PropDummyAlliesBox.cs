/*
 * Per-dummy data for an allies spawn box: the units it hands over and an optional spawn chance
 * override.
 */
using UnityEngine;
using System.Collections.Generic;

public class OS_PropDummyAlliesBox : MonoBehaviour {

	public List<OS_LifeMover.UNIT_TYPE> units;
	public bool overrideGenChance = false;
	public float genChance;
	/// <summary>
	/// Copies into a fresh list, so later edits to m leave units unchanged.
	/// </summary>
	public void setUnits( List<OS_LifeMover.UNIT_TYPE> m ){
		units = new List<OS_LifeMover.UNIT_TYPE>();
		foreach( OS_LifeMover.UNIT_TYPE type in m ){
			units.Add(type);
		}
	}
}
