/*
 * Holds the player's team (commanders plus stacked unit entries), the chosen game mode and the VS
 * opponent, and keeps them in step with the server. The add and remove calls edit my_team in
 * place, set needSave and raise OnTeamChanged. syncMyTeamToServerIfNeeded later serializes the
 * whole team as JSON through OS_Team.ToString and posts it, but only when needSave is set. Adds
 * run as coroutines that first compare the member count with OS_TeamSlotManager.instance.maxCount,
 * and may show a purchase or full-slot dialog instead of adding. syncMyteam and syncOpponent
 * rebuild teams from decoded server hashtables, replacing the lists wholesale.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DorroRix;
using UnityEngine;
using Owl.Converter;

public class OS_TeamManager : MonoBehaviour
{
	public enum GAME_MODE
	{
		story,
		vs,
		survival,
		run
	}

	public enum MEMBER_TYPE
	{
		commander,
		unit
	}

	/// <summary>
	/// Chosen by the setStartMode methods and read back through the shouldStart checks; story is
	/// the default.
	/// </summary>
	public GAME_MODE gameMode = GAME_MODE.story;
	public bool isRevenge = false;
	/// <summary>
	/// Filled by syncOpponent. It is cleared by every mode setter except setStartModeVS, so an
	/// opponent loaded before or after choosing VS survives the switch.
	/// </summary>
	public OS_VSOther other = null;
	public OS_Team my_team = null;

	/// <summary>
	/// Raised after each add or remove, including removals that found nothing; syncMyteam does not
	/// raise it.
	/// </summary>
	public static event Action OnTeamChanged;

	/// <summary>
	/// Set in Awake to the latest awakened copy; the add coroutines count members through it.
	/// </summary>
	public static OS_TeamManager instance = null;

	/// <summary>
	/// Dirty flag: set by every add or remove, cleared at the end of coSyncMyTeam.
	/// </summary>
	public bool needSave = false;

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
	}

	/// <summary>
	/// When needSave is false no request is made, so calling this without edits costs nothing.
	/// </summary>
	public void syncMyTeamToServerIfNeeded()
	{
		print("syncMyTeamToServerIfNeeded");
		if(needSave)
		{
			print ("save...");
			StartCoroutine(coSyncMyTeam());
		}
	}

	IEnumerator coSyncMyTeam()
	{
		// The request carries the whole team as JSON, not just the changes.
		string my_team_str = my_team.ToString();
		print(my_team_str);
		MCSWWW www = new MCSWWW(BRANELORServerUtil.instance.getURL_sync_team(my_team_str));
		yield return StartCoroutine(BRANELORServerUtil.instance.coRequestWWW(www));
		// Only an ok reply is decoded and handed to GameProgressManager; any other status is
		// dropped here.
		if(www.wwwStatus == MCSWWW.WWW_STATUS.ok)
		{
			Hashtable h = (Hashtable)MiniJSON.jsonDecode(www.www.text);
			GameProgressManager.GetInstance().syncResult(h);
		}

		// Cleared whatever the status, so after a failed request nothing is sent again until
		// another edit sets the flag.
		needSave = false;
	}

	public void setStartModeStory()
	{
		print("game mode is story");
		other = null;
		gameMode = GAME_MODE.story;
	}

	public void setStartModeSurvival()
	{
		print("game mode is survival");
		other = null;
		gameMode = GAME_MODE.survival;
	}

	public void setStartModeRun()
	{
		print("game mode is run");
		other = null;
		gameMode = GAME_MODE.run;
	}

	public void setStartModeVS()
	{
		print("game mode is vs");
		// Unlike the other setters, other is kept, so an opponent loaded by syncOpponent carries
		// into the match.
		gameMode = GAME_MODE.vs;
	}

	public bool shouldStartVsMode()
	{
		return (gameMode == GAME_MODE.vs);
	}

	public bool shouldStartRunMode()
	{
		return (gameMode == GAME_MODE.run);
	}

	public bool shouldStartSurvivalMode()
	{
		return (gameMode == GAME_MODE.survival);
	}

	//팀멤버수
	public int getTeamMemberCount()
	{
		// Commanders count one each and unit entries count by their count field: 2 commanders plus
		// one unit entry with count 3 gives 5.
		int cnt = 0;
		foreach(OS_TeamMemberCommander u in instance.my_team.commanders)
		{
			cnt ++;
		}

		foreach(OS_TeamMemberUnit u in instance.my_team.units)
		{
			for(int i=0; i<u.count; i++)
			{
				cnt ++;
			}
		}

		return cnt;
	}

	//할당된 유닛수
	public int getUnitCntAssigned(string unit_id)
	{
		// A unit type that is not on the team gives 0.
		OS_TeamMemberUnit unit = getUnitMember(unit_id);
		return unit != null ? unit.count : 0;
	}

	/// <summary>
	/// Linear search by unit_id; the first match wins and null means the type is not on the team.
	/// </summary>
	OS_TeamMemberUnit getUnitMember(string unit_id)
	{
		foreach(OS_TeamMemberUnit u in my_team.units)
		{
			if(unit_id.Equals(u.unit_id))
			{
				return u;
			}
		}

		return null;
	}

	/// <summary>
	/// Matches on inventory_id, not commander_id; returns null when nothing matches.
	/// </summary>
	public OS_TeamMemberCommander getUnitCommander(string inventory_id)
	{
		foreach(OS_TeamMemberCommander u in my_team.commanders)
		{
			if(inventory_id.Equals(u.inventory_id))
			{
				return u;
			}
		}

		return null;
	}

	public void removeCommander(string inventory_id)
	{
		OS_TeamMemberCommander unit = getUnitCommander(inventory_id);
		if(unit != null)
		{
			my_team.commanders.Remove(unit);
		}

		// needSave is set and the event raised even when no commander matched.
		needSave = true;

		if (OnTeamChanged != null)
		{
			OnTeamChanged();
		}
	}

	public void removeUnit(string unit_id)
	{
		print ("removeUnit:"+unit_id);
		OS_TeamMemberUnit unit = getUnitMember(unit_id);
		// Unit entries are stacked: one removal lowers count, and the entry leaves the list only
		// when count reaches 0.
		unit.count --;
		if(unit.count <= 0)
		{
			my_team.units.Remove(unit);
		}

		needSave = true;

		if (OnTeamChanged != null)
		{
			OnTeamChanged();
		}
	}


	/// <summary>
	/// Returns before the add happens; a completed add is signalled only through OnTeamChanged.
	/// </summary>
	public void addCommander(string inventory_id)
	{
		StartCoroutine(coAddCommander(inventory_id));
	}

	IEnumerator coAddCommander(string inventory_id)
	{
		// The team is full once the member count reaches maxCount. If maxCount is still below
		// prices.Length, a yes/no prompt offers coOnClickAddTeamSlots; otherwise only an OK notice
		// is shown.
		if(instance.getTeamMemberCount() >= OS_TeamSlotManager.instance.maxCount)
		{
			if(OS_TeamSlotManager.instance.maxCount < OS_Products.instance.teamSlotPrices.prices.Length)
			{
				UIMCSMessageBox box = 
					LanteZoTools.createMsgBox(
						TextManager.GetText("CONFIRM_ADD_TEAM_SLOT_TITLE"),
						TextManager.GetText("CONFIRM_ADD_TEAM_SLOT_BODY"),
						TextManager.GetText("YES"),
						TextManager.GetText("NO"));
				yield return StartCoroutine(box.show());
				UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT res = box.dialogResult;
				box.close();
				// The results are compared as ints; only the positive answer starts the slot
				// purchase.
				if((int)res == (int)UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT.positive)
				{
					yield return StartCoroutine(LanteZoManager.instance.coOnClickAddTeamSlots());
				}
			}
			else
			{
				UIMCSMessageBox box = 
					LanteZoTools.createMsgBox(
						TextManager.GetText("INFORM_SLOT_FULL_TITLE"),
						TextManager.GetText("INFORM_SLOT_FULL_BODY"),
						TextManager.GetText("OK"),
						string.Empty);
				yield return StartCoroutine(box.show());
				box.close();
			}

			// The commander is not added on this path, even after a purchase; the add has to be
			// requested again.
			yield break;
		}

		OS_TeamMemberCommander unit = getUnitCommander(inventory_id);

		//존재하지않는다면
		if(unit == null)
		{
			// A commander already on the team is not added twice. A new entry copies commander_id,
			// exp and the effective special level from player data as they are at this moment.
			OS_TeamMemberCommander new_unit = new OS_TeamMemberCommander();
			new_unit.inventory_id = inventory_id;
			OS_PD_CommanderInfo pd_unit = OS_PlayerData.instance.getCommander(inventory_id);
			new_unit.commander_id = pd_unit.commander_id;
			new_unit.exp = pd_unit.exp;
			new_unit.special_level = (int)pd_unit.SpecialLevelEffective;
			my_team.commanders.Add(new_unit);
		}

		// needSave is set and the event raised even when the commander was already present.
		needSave = true;

		if (OnTeamChanged != null)
		{
			OnTeamChanged();
		}
	}



	public void addUnit(string unit_id)
	{
		StartCoroutine(coAddUnit(unit_id));
	}

	IEnumerator coAddUnit(string unit_id)
	{
		// Same full-team check and dialogs as coAddCommander.
		if(instance.getTeamMemberCount() >= OS_TeamSlotManager.instance.maxCount)
		{
			if(OS_TeamSlotManager.instance.maxCount < OS_Products.instance.teamSlotPrices.prices.Length)
			{
				UIMCSMessageBox box = 
					LanteZoTools.createMsgBox(
						TextManager.GetText("CONFIRM_ADD_TEAM_SLOT_TITLE"),
						TextManager.GetText("CONFIRM_ADD_TEAM_SLOT_BODY"),
						TextManager.GetText("YES"),
						TextManager.GetText("NO"));
				yield return StartCoroutine(box.show());
				UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT res = box.dialogResult;
				box.close();
				if((int)res == (int)UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT.positive)
				{
					yield return StartCoroutine(LanteZoManager.instance.coOnClickAddTeamSlots());
				}
			}
			else
			{
				UIMCSMessageBox box = 
					LanteZoTools.createMsgBox(
						TextManager.GetText("INFORM_SLOT_FULL_TITLE"),
						TextManager.GetText("INFORM_SLOT_FULL_BODY"),
						TextManager.GetText("OK"),
						string.Empty);
				yield return StartCoroutine(box.show());
				box.close();
			}
			
			// Ends without adding the unit, also after a purchase.
			yield break;
		}

		OS_TeamMemberUnit unit = getUnitMember(unit_id);

		//존재하지않는다면
		if(unit == null)
		{
			// For the first copy of a unit type, a new entry starts at count 1 with levels taken
			// from the effective player-data values, cast to int.
			OS_TeamMemberUnit new_unit = new OS_TeamMemberUnit();
			new_unit.count = 1;
			new_unit.unit_id = unit_id;
			new_unit.level = new OS_UnitLevel();
			OS_PD_UnitLevel pd_unit = OS_PlayerData.instance.getUnit(unit_id);
			new_unit.level.aAttackPowerLevel = (int)pd_unit.aAttackPowerEffective;
			new_unit.level.aMovingSpeedLevel = (int)pd_unit.aMovingSpeedEffective;
			new_unit.level.aDeffenseLevel = (int)pd_unit.aDefenseEffective;
			new_unit.level.aAttackRangeLevel = (int)pd_unit.aAttackRangeEffective;
			new_unit.level.aFireSpeedLevel = (int)pd_unit.aFireSpeedEffective;
			my_team.units.Add(new_unit);
		}
		else //존재한다면
		{
			// Further copies only raise count; the levels stay as captured when the entry was
			// created.
			unit.count ++;
		}

		needSave = true;

		if (OnTeamChanged != null)
		{
			OnTeamChanged();
		}
	}

	/// <summary>
	/// Expects the keys user, commanders and units. Nothing changes unless user has a uid; an
	/// existing other is reused, and both of its team lists are replaced.
	/// </summary>
	public void syncOpponent(Hashtable serverData)
	{
		Hashtable user = serverData["user"] as Hashtable;
		if(user["uid"] != null)
		{
			ArrayList commanders = serverData["commanders"] as ArrayList;
			ArrayList units = serverData["units"] as ArrayList;

			if(other == null)
			{
				other = new OS_VSOther();
			}
			other.uid = user["uid"].ToString();
			other.exp = float.Parse(user["reputation_score"].ToString());
			// name and profile_url are URL-unescaped before they are decrypted.
			other.name = BRANELORCryptography.Decrypt(WWW.UnEscapeURL(user.getString("name")),true);
			other.profile_url = BRANELORCryptography.Decrypt(WWW.UnEscapeURL(user.getString("profile_url")),true);
			other.win = int.Parse(user["win_cnt"].ToString());
			other.vs_cnt = int.Parse(user["total_battle_cnt"].ToString());
			
			other.other_team.commanders = new List<OS_TeamMemberCommander>();
			for(int i=0; i<commanders.Count; i++)
			{
				Hashtable unit = commanders[i] as Hashtable;
				
				OS_TeamMemberCommander item = new OS_TeamMemberCommander();
				item.commander_id = unit["commander_id"].ToString();
				item.exp = float.Parse(unit["exp"].ToString());
				item.special_level = int.Parse(unit["special_level"].ToString());
				// main_unit above 0 marks the leader; opponent commanders get no inventory_id.
				item.leader = int.Parse(unit["main_unit"].ToString()) > 0 ? true : false;
				other.other_team.commanders.Add(item);
			}
			
			other.other_team.units = new List<OS_TeamMemberUnit>();
			for(int i=0; i<units.Count; i++)
			{
				Hashtable unit = units[i] as Hashtable;
				
				OS_TeamMemberUnit item = new OS_TeamMemberUnit();
				item.unit_id = unit["unit_id"].ToString();
				item.count = int.Parse(unit["unit_count"].ToString());
				item.level = new OS_UnitLevel();
				item.level.aAttackPowerLevel = int.Parse(unit["level_attack_power"].ToString());
				item.level.aMovingSpeedLevel = int.Parse(unit["level_moving_speed"].ToString());
				item.level.aDeffenseLevel = int.Parse(unit["level_defense"].ToString());
				item.level.aAttackRangeLevel = int.Parse(unit["level_attack_range"].ToString());
				item.level.aFireSpeedLevel = int.Parse(unit["level_fire_speed"].ToString());
				other.other_team.units.Add(item);
			}
		}

		
	}

	/// <summary>
	/// Replaces both of my_team's lists with the server data without setting needSave or raising
	/// OnTeamChanged, so listeners are not told about this change.
	/// </summary>
	public void syncMyteam(Hashtable serverData)
	{
		ArrayList commanders = serverData["commanders"] as ArrayList;
		ArrayList units = serverData["units"] as ArrayList;

		my_team.commanders = new List<OS_TeamMemberCommander>();
		for(int i=0; i<commanders.Count; i++)
		{
			Hashtable unit = commanders[i] as Hashtable;

			OS_TeamMemberCommander item = new OS_TeamMemberCommander();
			// Read through getString, while the other fields go through ToString on the raw value.
			item.inventory_id = unit.getString("inventory_id");
			item.commander_id = unit["commander_id"].ToString();
			item.exp = float.Parse(unit["exp"].ToString());
			item.special_level = int.Parse(unit["special_level"].ToString());
			item.leader = int.Parse(unit["main_unit"].ToString()) > 0 ? true : false;
			my_team.commanders.Add(item);
		}

		my_team.units = new List<OS_TeamMemberUnit>();
		for(int i=0; i<units.Count; i++)
		{
			Hashtable unit = units[i] as Hashtable;

			OS_TeamMemberUnit item = new OS_TeamMemberUnit();
			item.unit_id = unit["unit_id"].ToString();
			item.count = int.Parse(unit["unit_count"].ToString());
			item.level = new OS_UnitLevel();
			item.level.aAttackPowerLevel = int.Parse(unit["level_attack_power"].ToString());
			item.level.aMovingSpeedLevel = int.Parse(unit["level_moving_speed"].ToString());
			item.level.aDeffenseLevel = int.Parse(unit["level_defense"].ToString());
			item.level.aAttackRangeLevel = int.Parse(unit["level_attack_range"].ToString());
			item.level.aFireSpeedLevel = int.Parse(unit["level_fire_speed"].ToString());
			my_team.units.Add(item);
		}
	}
}
/// <summary>
/// Opponent profile and team for VS. The constructor creates other_team so syncOpponent can assign
/// its lists directly.
/// </summary>
[Serializable]
public class OS_VSOther
{
	public string uid;
	public string name;
	public string profile_url;
	public float exp;
	public int win;
	public int vs_cnt;
	public OS_Team other_team;

	public OS_VSOther()
	{
		other_team = new OS_Team();
	}
}

[Serializable]
public class OS_Team
{
	public List<OS_TeamMemberCommander> commanders;
	public List<OS_TeamMemberUnit> units;

	/// <summary>
	/// Produces the JSON body that coSyncMyTeam sends; the converter utilities are set on every
	/// call before serializing.
	/// </summary>
	public override string ToString ()
	{
		Converter.SetUtils(JsonMiniConverter.instance);
		return Converter.ToJson(this);
	}
}

[Serializable]
public class OS_TeamMemberCommander
{
	/// <summary>
	/// Distinguishes owned copies and is what the lookups and removeCommander match on.
	/// </summary>
	public string inventory_id;
	public string commander_id;
	public float exp;
	public int special_level;
	/// <summary>
	/// Filled only from main_unit in server data; the local add leaves it false.
	/// </summary>
	public bool leader;

	public override string ToString ()
	{
		Converter.SetUtils(JsonMiniConverter.instance);
		return Converter.ToJson(this);
	}
}

[Serializable]
public class OS_TeamMemberUnit
{
	public string unit_id;
	/// <summary>
	/// Number of copies of this unit_id on the team; all copies share one level.
	/// </summary>
	public int count;
	public OS_UnitLevel level;

	public override string ToString ()
	{
		Converter.SetUtils(JsonMiniConverter.instance);
		return Converter.ToJson(this);
	}
}
