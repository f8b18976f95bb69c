using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Window for changing the members of the active mission team. The unit cells in it ask it to add
/// or remove a unit; the server keeps the team and its reply rebuilds the player's teams.
/// </summary>
public class OSUI_TeamMemberChangeMembersWindow : MonoBehaviour {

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
