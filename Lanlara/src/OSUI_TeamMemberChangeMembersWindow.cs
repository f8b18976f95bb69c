using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Window for changing the members of the active mission team. The unit cells in it ask it to add
/// or remove a unit; the server keeps the team and its reply rebuilds the player's teams.
/// </summary>
public class OSUI_TeamMemberChangeMembersWindow : MonoBehaviour {

	/// <summary>
	/// Each grid the prefab sets gets one cell per team, owned commander or ally unit; a null grid
	/// is left out. A cell is named after what it holds, e.g. "unit_marine".
	/// </summary>
	public UIGrid gridTeams;
	public UIGrid gridCommanders;
	public UIGrid gridUnits;
	public OSUI_TeamMemberListTeamCell teamCellPrefab;
	public OSUI_TeamMemberListCommanderCell commanderCellPrefab;
	public OSUI_TeamMemberListUnitCell unitCellPrefab;

	void OnEnable() {
		OS_PlayerData.OnPlayerDataUpdated += fillTeams;
	}

	void OnDisable() {
		OS_PlayerData.OnPlayerDataUpdated -= fillTeams;
	}

	void Start() {
		fillTeams();
		if (gridCommanders != null) {
			foreach (OS_PD_CommanderInfo commander in OS_PlayerData.instance.inventoryCommanders) {
				GameObject cell = NGUITools.AddChild(gridCommanders.gameObject, commanderCellPrefab.gameObject);
				cell.name = "commander_" + commander.inventory_id;
				cell.GetComponent<OSUI_TeamMemberListCommanderCell>().load(commander.inventory_id);
			}
			gridCommanders.Reposition();
		}
		if (gridUnits != null) {
			foreach (string unit_id in OS_UnitAbilityManager.instance.ally_units) {
				GameObject cell = NGUITools.AddChild(gridUnits.gameObject, unitCellPrefab.gameObject);
				cell.name = "unit_" + unit_id;
				cell.GetComponent<OSUI_TeamMemberListUnitCell>().load(unit_id);
			}
			gridUnits.Reposition();
		}
	}

	/// <summary>
	/// Team cells keep the team they were loaded with, so they are made again whenever the
	/// server's reply rebuilds the teams.
	/// </summary>
	void fillTeams() {
		if (gridTeams == null)
			return;
		for (int i = gridTeams.transform.childCount - 1; i >= 0; i--)
			Destroy(gridTeams.transform.GetChild(i).gameObject);
		foreach (OS_MissionTeamInfo team in OS_PlayerData.instance.mission_team.teams) {
			GameObject cell = NGUITools.AddChild(gridTeams.gameObject, teamCellPrefab.gameObject);
			cell.name = "team_" + team.mission_team_id;
			cell.GetComponent<OSUI_TeamMemberListTeamCell>().load(team);
		}
		gridTeams.Reposition();
	}

	/// <summary>
	/// The cell has already checked that a unit is owned and that a slot is free.
	/// </summary>
	public void onRequestUnitAdd(string unit_id) {
		List<string> units = new List<string>(OS_PlayerData.instance.mission_team.getActiveTeam().units);
		units.Add(unit_id);
		StartCoroutine(coChangeUnits(units));
	}

	public void onRequestUnitRemove(string unit_id) {
		List<string> units = new List<string>(OS_PlayerData.instance.mission_team.getActiveTeam().units);
		units.Remove(unit_id);
		StartCoroutine(coChangeUnits(units));
	}

	/// <summary>
	/// Sends the active team's whole new unit list, comma separated, like the other
	/// change_team_member requests send the new commander or active team. Nothing changes locally
	/// when the request fails.
	/// </summary>
	IEnumerator coChangeUnits(List<string> units) {
		string url = DorroRix.OSURL.addInfo("new_units", string.Join(",", units.ToArray())).getURL("change_team_member_units");
		MCSWWW www = new MCSWWW(url);
		LanteZoTools.setLoading(true);
		yield return StartCoroutine(BRANELORServerUtil.instance.coRequestWWW(www));
		if (www.wwwStatus == MCSWWW.WWW_STATUS.ok) {
			Hashtable response = (Hashtable)DorroRix.MiniJSON.jsonDecode(www.www.text);
			GameProgressManager.GetInstance().syncResult(response);
		}
		LanteZoTools.setLoading(false);
	}
}
