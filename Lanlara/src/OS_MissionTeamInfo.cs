/*
 * One mission team: its id, name, commander inventory id and the list of unit ids it holds, which
 * the constructor starts empty.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class OS_MissionTeamInfo {
	public string mission_team_id;
	public string mission_team_name;
	public string commander_inventory_id;
	public List<string> units;
	public OS_MissionTeamInfo() {
		units = new List<string>();
	}
	public bool hasUnit(string unit_id) {
		return units.Contains(unit_id);
	}
}
