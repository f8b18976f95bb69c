/*
 * Holds a list of mission teams and the id of the active one. The three query methods each find
 * the active team by matching mission_team_id against active_team_id. They need teams to be set
 * and the active id to match one team.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class OS_MissionTeam {
	private const int UNITSLOT_MAX_PER_TEAM = 5;
	public List<OS_MissionTeamInfo> teams;
	public string active_team_id;

	public OS_MissionTeam() {
	}

	public OS_MissionTeamInfo getActiveTeam() {
		var activeTeam = (teams.Find(
			delegate(OS_MissionTeamInfo team) {
				return team.mission_team_id == active_team_id;
			}));
		return activeTeam;
	}

	public void clear() {
		teams.Clear();
		active_team_id = null;
	}

	/// <summary>
	/// List.Find returns null when no team has the active id, so a matching active team must exist
	/// before this is called.
	/// </summary>
	public bool isActiveTeam(OS_MissionTeamInfo teamInfo) {
		return getActiveTeam().mission_team_id.Equals(teamInfo.mission_team_id);
	}

	public bool isUnitSlotFull() {
		// The unit slots count as full once the active team holds five or more unit ids.
		return getActiveTeam().units.Count >= UNITSLOT_MAX_PER_TEAM;
	}
}
