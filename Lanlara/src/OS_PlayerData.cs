/*
 * Holds the player's server-synced state as a singleton: level and exp, commanders and units in
 * inventory, items, mission teams and battle counts. The sync methods parse server Hashtables into
 * these fields. syncInventories and the tutorial preset replace the arrays and then call
 * buildData, which rebuilds the units and commanders lookup tables. Any code that replaces
 * inventoryUnits or inventoryCommanders must call buildData afterwards. OnPlayerDataUpdated fires
 * after syncPlayer and syncInventories, and OnPlayerDataInventoryItemUpdated fires after
 * syncInventoryItems. Update ticks every commander and unit about every half second.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;




/*
All the details of the commander/unit info should be managed under this class..
*/
public class OS_PlayerData : MonoBehaviour, IMCSServerData {
	public enum COMMANDER_SELECTED
	{
		instock =0,
		primary =1,
		secondary=2,
	}
	
	
	public static OS_PlayerData instance;
	
	//for primary and seconary it has only commander_id..
    public string primaryCommanderInventoryId;
    public string secondaryCommanderInventoryId;

	public OS_PD_PlayerLevel playerLevel;
	public OS_PD_CommanderInfo[] inventoryCommanders;
	public OS_PD_UnitLevel[] inventoryUnits;
	public OS_PD_PlayerExtra playerExtra;
	
	//for tutorial
	public OS_TutorialPlayerPreset tutorialPreset;
	
	public int play_cnt;
	public int vs_total_battle_cnt;
	public int vs_win_cnt;
	
	/// <summary>
	/// Units are keyed by unit_id and commanders by inventory_id, not commander_id.
	/// </summary>
	private Hashtable units;
	private Hashtable commanders;
	
	public OS_MissionTeam mission_team;
	
	public Dictionary<string, OS_InvetoryItemInfo> items;
	private static Dictionary<string, int> fmz;
	
	
	public static event Action OnPlayerDataUpdated;
	public static event Action OnPlayerDataInventoryItemUpdated;
	
	private float updateInterval = 1/2f; //half a second
	/// <summary>
	/// Starts at infinity so the first Update ticks immediately.
	/// </summary>
	private float elpased = float.PositiveInfinity;
	
/// <summary>
/// Rebuilds both tables from scratch. Hashtable.Add throws if the arrays hold duplicate ids.
/// </summary>
public void buildData()
	{
		units = new Hashtable();
		foreach(OS_PD_UnitLevel unit in inventoryUnits)
		{
			units.Add(unit.unit_id, unit);
		}
		
		commanders = new Hashtable();
		foreach(OS_PD_CommanderInfo commander in inventoryCommanders)
		{
			commanders.Add(commander.inventory_id , commander);
		}
	}
	
	
	// Use this for initialization
	void Awake ()
	{
		instance = this;

		buildData();
	}
	
	// Use this for initialization
	void Start () 
	{
		buildPresetForTutorialInfNeeded();
	}
	
	//preset is string demo
	private void buildPresetForTutorialInfNeeded()
	{
		// The preset is applied only when a tutorial controller exists. It replaces the inventory
		// with the single preset commander and makes that commander primary.
		if(OS_TutorialController.instance != null)
		{
			MonoBehaviour.print("Setup Tutorial Preset");
			primaryCommanderInventoryId = tutorialPreset.commanderInfo.inventory_id;
			inventoryCommanders = new OS_PD_CommanderInfo[1];
			inventoryCommanders[0] = tutorialPreset.commanderInfo;
			
			
			//construct unit level
			foreach(OS_PD_UnitLevel unit in inventoryUnits)
			{
				// Unit ids not listed keep their current count. Every unit, listed or not, gets
				// tutorialPreset.unitLevelInfo.
				switch(unit.unit_id)
				{
					case "marine":
						unit.unit_count = 8;
					break;
					case "bulldog":
						unit.unit_count = 4;
					break;
					case "mistral":
						unit.unit_count = 3;
					break;
					case "sniper":
						unit.unit_count = 4;
					break;
					case "mortar":
						unit.unit_count = 3;
					break;
					case "minigun":
						unit.unit_count = 4;
					break;
					case "medic":
						unit.unit_count = 2;
					break;
					case "raven":
						unit.unit_count = 2;
					break;
					case "paladin":
						unit.unit_count = 2;
					break;
					case "cobra":
						unit.unit_count = 2;
					break;					
				}
				
				unit.unit_level = tutorialPreset.unitLevelInfo;
			}
			
			
			// Needed because inventoryCommanders was just replaced.
			buildData();
		}
	}
	
	public int getItemInPosessionCnt(string item_id)
	{
		if(items.ContainsKey(item_id))
		{
			return instance.items[item_id].cnt;
		}
		
		return 0;	
	}
	
	public OS_PD_UnitLevel getUnit(string unit_id)
	{
		// Returns null for an id not in inventory.
		return units[unit_id] as OS_PD_UnitLevel;
	}
	public OS_PD_CommanderInfo getCommander(string inventory_id)
	{
		return commanders[inventory_id] as OS_PD_CommanderInfo;
	}

	public string getPrimaryCommanderIdByInventoryId(string inventory_id)
	{
		// Throws for an unknown inventory id, because the as-cast yields null.
		return (commanders[inventory_id] as OS_PD_CommanderInfo).commander_id;
	}

	/// <summary>
	/// Gets the primary commander identifier, this functions works because the player can only one primary commander {data : commander_id }
	/// <para> Use getCommander(inventory_id) if you need whole list of data returned by server </para>
	/// </summary>
	/// <returns>The commander I.</returns>
	public string getPrimaryCommanderID()
	{
		return getPrimaryCommanderIdByInventoryId(primaryCommanderInventoryId);
	}

	/// <summary>
	/// Gets the primary commander DB, this is base stats of commander before multiplying user's bonus/upgrade levels
	/// </summary>
	/// <returns>The primary commander DB.</returns>
	public OS_DB_Commander getPrimaryCommanderDB()
	{
		return OS_CommanderDB.instance.getDB(getPrimaryCommanderID());
	}
	
	public OS_PD_CommanderInfo[] getCommanderInUpgradingProgress()
	{
		List<OS_PD_CommanderInfo> l_lst_commander = new List<OS_PD_CommanderInfo>();
		foreach(OS_PD_CommanderInfo item in inventoryCommanders)
		{
			if(item.isUpgradeInProgress())
			{
				l_lst_commander.Add(item);	
			}
		}
		return l_lst_commander.ToArray();
	}
	
	
	void Update()
	{
		// Time.deltaTime is 0 while timeScale is 0, so counters do not tick while a coach dialog
		// pauses the game.
		elpased += Time.deltaTime;
		if(elpased > updateInterval)
		{
			elpased = 0;
			
			foreach(OS_PD_CommanderInfo item in inventoryCommanders)
			{
				item.Update();	
			}

			foreach(OS_PD_UnitLevel unit in inventoryUnits)
			{
				unit.Update();
			}
		}
	}

	public bool isUnitUnlocked(string unit_id)
	{
		return units.ContainsKey(unit_id);
	}

	public bool hasUnitCount(string unit_id)
	{
		// The && short-circuits, so getUnit is never called for a unit that is not present.
		return isUnitUnlocked(unit_id) && getUnit(unit_id).unit_count > 0;
	}


	public void syncPlayer(Hashtable user)
	{			
		// reputation_score goes through ToString and accepts any type. The other fields must
		// arrive as strings: as string gives null for other types, and int.Parse throws on null.
		playerLevel.exp = float.Parse(user["reputation_score"].ToString());
		play_cnt = int.Parse(user["time_played"] as string);
		vs_total_battle_cnt = int.Parse(user["vs_total_battle_cnt"] as string);
		vs_win_cnt = int.Parse(user["vs_win_cnt"] as string);
		playerLevel.playerName = DorroRix.MonoSingletonBase<OS_LoginManager>.instance.activeSession.name;
		
		if(OnPlayerDataUpdated != null)
		{
			OnPlayerDataUpdated();
		}

	}
	
	public void syncPlayerExtra(Hashtable extra)
	{
		playerExtra.recently_played_level_id = extra["recently_played_level_id"] as string;
		playerExtra.recently_played_vs_uid = extra["recently_played_vs_uid"] as string;
		playerExtra.recently_revenged_vs_uid = extra["recently_revenged_vs_uid"] as string;
		// Missing keys default to 0.
		playerExtra.recently_played_vs_result = extra["recently_played_vs_result"] != null ? int.Parse(extra["recently_played_vs_result"] as string) : 0;
		playerExtra.recent_vs_user_reputation_score = extra["recent_vs_user_reputation_score"] != null ? int.Parse(extra["recent_vs_user_reputation_score"] as string) : 0;
		playerExtra.recently_played_vs_user_profile_url = extra["recently_played_vs_user_profile_url"] as string;
		playerExtra.recently_played_vs_user_nick_name = extra["recently_played_vs_user_nick_name"] as string;
		
		
	}
	
	public void syncInventoryItems(Hashtable serverData)
	{
		if(items == null)
		{
			items = new Dictionary<string, OS_InvetoryItemInfo>();
		}
		
		// The dictionary is rebuilt from scratch, and a repeated item_id throws on Add.
		items.Clear();
		ArrayList arrItems = serverData["items"] as ArrayList;
		foreach(Hashtable varIndex in arrItems)
		{
			OS_InvetoryItemInfo temp = new OS_InvetoryItemInfo();
			temp.item_id = varIndex.getString("item_id");
			temp.cnt = varIndex.getInt("cnt");
			temp.time = varIndex.getDouble("time");
			items.Add( temp.item_id , temp );
		}
		
		if(OnPlayerDataInventoryItemUpdated != null)
		{
			OnPlayerDataInventoryItemUpdated();
		}
	}
	
	public void syncInventories(Hashtable serverData)
	{
		ArrayList commanders = serverData["commanders"] as ArrayList;
		inventoryCommanders = new OS_PD_CommanderInfo[commanders.Count];
		for(int i=0;i<commanders.Count;i++)
		{
			inventoryCommanders[i] = new OS_PD_CommanderInfo();
			Hashtable commander = commanders[i] as Hashtable;
				
			inventoryCommanders[i].inventory_id = commander["inventory_id"] as string;
			inventoryCommanders[i].commander_id = commander["commander_id"] as string;
			// InvariantCulture makes '.' the decimal separator whatever the device locale is.
			inventoryCommanders[i].exp = float.Parse(commander["exp"] as string, System.Globalization.CultureInfo.InvariantCulture);
			inventoryCommanders[i].special_level = float.Parse(commander["special_level"] as string, System.Globalization.CultureInfo.InvariantCulture);
			// Stores now plus the server's seconds, floored at -1 and truncated to int, as a
			// DateTime.ToBinary long. Example: "30.7" gives now+30s, and "-5" gives now-1s.
			inventoryCommanders[i].valid_after = DorroRix.MonoSingletonBase<OSTimeManager>.instance.UTCNow.AddSeconds((int)Mathf.Max(-1 ,float.Parse(commander["valid_after"].ToString()))).ToBinary();
			inventoryCommanders[i].duration = long.Parse(commander["duration"].ToString());
			
			inventoryCommanders[i].skill_types = new List<string>();
			foreach(Hashtable skill in commander["skills"] as ArrayList)
			{
				inventoryCommanders[i].skill_types.Add(skill.getString("skill_type"));
			}
			inventoryCommanders[i].recipes = new List<string>();
			foreach(Hashtable recipe in commander["recipes"] as ArrayList)
			{
				inventoryCommanders[i].recipes.Add(recipe.getString("recipe_id"));	
			}
			
			int selected = int.Parse(commander["selected"] as string);
		}
		
		
		// This local shadows the units field. The field's table is rebuilt by buildData at the
		// end.
		ArrayList units = serverData["units"] as ArrayList;
		inventoryUnits = new OS_PD_UnitLevel[units.Count];
		for(int k=0;k< units.Count; k++)
		{
			inventoryUnits[k] = new OS_PD_UnitLevel();
			var item = units[k] as Hashtable;
			
			
			
			inventoryUnits[k].unit_id = item["unit_id"] as string;
			// Any value above 0 counts as force-unlocked.
			inventoryUnits[k].forceUnlocked = int.Parse(item["force_unlocked"] as string) > 0;
			inventoryUnits[k].unit_count = float.Parse(item["unit_count"] as string, System.Globalization.CultureInfo.InvariantCulture);
			inventoryUnits[k].unit_level = new OS_UnitLevel();
			
			inventoryUnits[k].unit_level.aAttackPowerLevel =int.Parse(item["level_attack_power"] as string); 
			inventoryUnits[k].unit_level.aAttackRangeLevel =int.Parse(item["level_attack_range"] as string); 
			inventoryUnits[k].unit_level.aDeffenseLevel =int.Parse(item["level_defense"] as string); 
			inventoryUnits[k].unit_level.aFireSpeedLevel =int.Parse(item["level_fire_speed"] as string); 
			inventoryUnits[k].unit_level.aMovingSpeedLevel =int.Parse(item["level_moving_speed"] as string); 
			
			//supporting time
			//duration_unit_count
			inventoryUnits[k].counter_unit_count = new OS_UnitLevelCounter();
			inventoryUnits[k].counter_unit_count.unit_id = item["unit_id"] as string;

			inventoryUnits[k].counter_unit_count.valid_after = DorroRix.MonoSingletonBase<OSTimeManager>.instance.UTCNow.AddSeconds((int)Mathf.Max(-1 ,float.Parse(item["valid_after_unit_count"].ToString()))).ToBinary();

			inventoryUnits[k].counter_unit_count.duration = long.Parse(item["duration_unit_count"].ToString());
			
			inventoryUnits[k].counter_attack_power = new OS_UnitLevelCounter();
			inventoryUnits[k].counter_attack_power.unit_id = item["unit_id"] as string;

			inventoryUnits[k].counter_attack_power.valid_after = DorroRix.MonoSingletonBase<OSTimeManager>.instance.UTCNow.AddSeconds((int)Mathf.Max(-1 ,float.Parse(item["valid_after_level_attack_power"].ToString()))).ToBinary();

			inventoryUnits[k].counter_attack_power.duration = long.Parse(item["duration_level_attack_power"].ToString());
			
			inventoryUnits[k].counter_moving_speed = new OS_UnitLevelCounter();
			inventoryUnits[k].counter_moving_speed.unit_id = item["unit_id"] as string;
			inventoryUnits[k].counter_moving_speed.valid_after = DorroRix.MonoSingletonBase<OSTimeManager>.instance.UTCNow.AddSeconds((int)Mathf.Max(-1 ,float.Parse(item["valid_after_level_moving_speed"].ToString()))).ToBinary();

			inventoryUnits[k].counter_moving_speed.duration = long.Parse(item["duration_level_moving_speed"].ToString());
			
			inventoryUnits[k].counter_defense = new OS_UnitLevelCounter();
			inventoryUnits[k].counter_defense.unit_id = item["unit_id"] as string;
			inventoryUnits[k].counter_defense.valid_after = DorroRix.MonoSingletonBase<OSTimeManager>.instance.UTCNow.AddSeconds((int)Mathf.Max(-1 ,float.Parse(item["valid_after_level_defense"].ToString()))).ToBinary();

			inventoryUnits[k].counter_defense.duration = long.Parse(item["duration_level_defense"].ToString());
			
			inventoryUnits[k].counter_attack_range = new OS_UnitLevelCounter();
			inventoryUnits[k].counter_attack_range.unit_id = item["unit_id"] as string;
			inventoryUnits[k].counter_attack_range.valid_after = DorroRix.MonoSingletonBase<OSTimeManager>.instance.UTCNow.AddSeconds((int)Mathf.Max(-1 ,float.Parse(item["valid_after_level_attack_range"].ToString()))).ToBinary();

			inventoryUnits[k].counter_attack_range.duration = long.Parse(item["duration_level_attack_range"].ToString());
			
			inventoryUnits[k].counter_fire_speed = new OS_UnitLevelCounter();
			inventoryUnits[k].counter_fire_speed.unit_id = item["unit_id"] as string;
			inventoryUnits[k].counter_fire_speed.valid_after =DorroRix.MonoSingletonBase<OSTimeManager>.instance.UTCNow.AddSeconds((int)Mathf.Max(-1 ,float.Parse(item["valid_after_level_fire_speed"].ToString()))).ToBinary();
			inventoryUnits[k].counter_fire_speed.duration = long.Parse(item["duration_level_fire_speed"].ToString());
		}
		
		// Cleared first, so a payload without mission_teams leaves no teams.
		mission_team.clear();
		var mission_team_arr = serverData["mission_teams"] as ArrayList;
		if(mission_team_arr!=null)
		{
			foreach(Hashtable team in mission_team_arr)
			{
				//data parse;
				OS_MissionTeamInfo m_team = new OS_MissionTeamInfo();
				m_team.mission_team_id = (string)team["inventory_id"];
				m_team.mission_team_name = (string)team["team_name"];			
				m_team.commander_inventory_id = (string)team["commander_inventory_id"];
				ArrayList team_units = team["units"] as ArrayList;
				foreach(string unit in team_units)
				{
					m_team.units.Add(unit);
				}
				
				mission_team.teams.Add(m_team);
				
				// The active team sets the primary commander. If several teams are active the last
				// one wins, and if none is active the previous id stays.
				if(team["active"].ToString().Equals("1"))
				{
					mission_team.active_team_id = (string)team["inventory_id"];
					//if the team is active remember the commander's inventory id
					primaryCommanderInventoryId = m_team.commander_inventory_id;
				}
			}
		}

		
		//done all so build the data
		buildData();
		
		// Fires after buildData, so listeners such as OS_Player and OS_PickupManager see the
		// rebuilt lookups.
		if(OnPlayerDataUpdated != null)
		{
			OnPlayerDataUpdated();
		}
	}
}
