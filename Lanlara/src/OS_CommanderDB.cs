/*
 * Holds the per-commander stat tables and answers level, life, CP, attack and skill questions for
 * a player's commander record. In Awake, the commander_db array filled in the Inspector is indexed
 * by commander_id into the db Hashtable, and the component is published through the static
 * instance, so every query needs Awake to have run first. syncData overwrites fields of the
 * entries that already exist, using server rows, and then rebuilds the index. Levels are 1-based
 * and come from the exps thresholds. Per-level arrays are read at level-1, while per-special-level
 * arrays are read directly at the special level.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;
using DorroRix;
using Owl;

public class OS_CommanderDB : MonoBehaviour, IMCSServerData {

	/// <summary>
	/// syncData turns server values into these members either by number or by exact name, so
	/// reordering or renaming members changes how stored data is read. The member name also forms
	/// the localisation key in getCommanderSpecialSkillName.
	/// </summary>
	public enum SPECIAL_SKILL {none, extra_exp, extra_score, extra_coin, allies_unit_extra_life, more_coin_magnet_radius}
	/// <summary>
	/// OS_CommanderStatPanel turns these into sprite names by ordinal plus one, so star_1 becomes
	/// star_01.
	/// </summary>
	public enum STAR_LEVEL {star_1, star_2, star_3, star_4, star_5, star_6, star_7}

	public string server_key;
	public OS_DB_Commander[] commander_db;

	public static OS_CommanderDB instance;	

	/// <summary>
	/// Maps commander_id to the OS_DB_Commander objects held in commander_db. The values are those
	/// same objects, so an edit through either is seen by both.
	/// </summary>
	Hashtable db;


	/// <summary>
	/// Recreates the index from commander_db. Hashtable.Add throws if two entries share a
	/// commander_id or an id is null.
	/// </summary>
	public void buildData() {
		db = new Hashtable();
		foreach(OS_DB_Commander oc in commander_db) {
			db.Add(oc.commander_id, oc);
		}
	}

	void Awake() {
		print ("OS_CommanderDB awake");
		instance = this;
		buildData();
	}

	/// <summary>
	/// Unknown ids fall back to the entry keyed murdoch; if that key is also absent, the Hashtable
	/// indexer returns null. The OS_PD_CommanderInfo overloads below index db directly and get no
	/// fallback, so they need the id to be present.
	/// </summary>
	public OS_DB_Commander getDB(string commander_id) {
		if(db.ContainsKey(commander_id)) {
			return db[commander_id] as OS_DB_Commander;
		} else {
			return db["murdoch"] as OS_DB_Commander;
		}
	}

	/// <summary>
	/// Finds the band from exps[i] up to exps[i+1] that holds exp and returns i+1. With exps {0,
	/// 100, 250}: exp 120 lies in band 1 and gives level 2, exp 300 passes the last threshold and
	/// gives 3, and exp below exps[0] gives 1. exps needs at least one entry.
	/// </summary>
	public int getCommanderLevel(string commander_id, float exp) {
		OS_DB_Commander odc = getDB(commander_id);
		for(int i = 0; i < odc.exps.Length - 1; i++) {
			if(exp >= odc.exps[i] && exp < odc.exps[i+1]) {
				return i+1;
			}
		}

		if(exp >= odc.exps[odc.exps.Length-1]) {
			return odc.exps.Length;
		}
		return 1;
	}

	/// <summary>
	/// Same band search as the string overload, but it reads db directly with no fallback id.
	/// </summary>
	public int getCommanderLevel(OS_PD_CommanderInfo cinfo) {
		OS_DB_Commander odc = db[cinfo.commander_id] as OS_DB_Commander;

		for(int i = 0; i < odc.exps.Length - 1; i++) {
			if(cinfo.exp >= odc.exps[i] && cinfo.exp < odc.exps[i+1]) {
				return i+1;
			}
		}
		
		if(cinfo.exp >= odc.exps[odc.exps.Length-1]) {
			return odc.exps.Length;
		}
		return 1;
	}

	/// <summary>
	/// The max level equals the number of thresholds in exps.
	/// </summary>
	public int getCommanderLevelMax(OS_PD_CommanderInfo cinfo) {
		OS_DB_Commander odc = db[cinfo.commander_id] as OS_DB_Commander;
		return odc.exps.Length;
	}

	/// <summary>
	/// life_maxs needs one entry per level, read at level-1.
	/// </summary>
	public float getCommanderLife(OS_PD_CommanderInfo cinfo) {
		int cl = getCommanderLevel(cinfo);
		return (db[cinfo.commander_id] as OS_DB_Commander).life_maxs[cl - 1];
	}

	/// <summary>
	/// Reads the value for the last level.
	/// </summary>
	public float getCommanderLifeMax(OS_PD_CommanderInfo cinfo) {
		int cl = getCommanderLevelMax(cinfo);
		return (db[cinfo.commander_id] as OS_DB_Commander).life_maxs[cl - 1];
	}

	public float getCommanderCP(OS_PD_CommanderInfo cinfo) {
		int cl = getCommanderLevel(cinfo);
		return (db[cinfo.commander_id] as OS_DB_Commander).cp_maxs[cl - 1];
	}

	public float getCommanderCPMax(OS_PD_CommanderInfo cinfo) {
		int cl = getCommanderLevelMax(cinfo);
		return (db[cinfo.commander_id] as OS_DB_Commander).cp_maxs[cl - 1];
	}

	/// <summary>
	/// Threshold where the current level began.
	/// </summary>
	public float getCommanderExpStart(OS_PD_CommanderInfo cinfo) {
		int cl = getCommanderLevel(cinfo);
		return (db[cinfo.commander_id] as OS_DB_Commander).exps[cl-1];
	}
	
	/// <summary>
	/// Reads exps[level], the next threshold. At max level that index equals exps.Length and lies
	/// outside the array, so callers check isFullLevelUp first, as
	/// getCommanderLevelProgressPercentVal does.
	/// </summary>
	public float getCommanderExpNext(OS_PD_CommanderInfo cinfo) {
		int cl = getCommanderLevel(cinfo);
		return (db[cinfo.commander_id] as OS_DB_Commander).exps[cl];
	}

	/// <summary>
	/// Fraction of the way through the current level. With exps {0, 100, 250} and exp 175, the
	/// level is 2, giving (175-100)/(250-100) = 0.5. A full level returns 1 before
	/// getCommanderExpNext could index past the array.
	/// </summary>
	public float getCommanderLevelProgressPercentVal(OS_PD_CommanderInfo cinfo) {
		if(isFullLevelUp(cinfo)) {
			return 1;
		}
		return (cinfo.exp - getCommanderExpStart(cinfo)) / (getCommanderExpNext(cinfo) - getCommanderExpStart(cinfo));
	}

	/// <summary>
	/// Indexed by the effective special level truncated to int, not by the experience level, so
	/// unitCount_val must be long enough for every special level the record can reach.
	/// </summary>
	public float getCommanderUnitCount(OS_PD_CommanderInfo cinfo) {
		return (db[cinfo.commander_id] as OS_DB_Commander).unitCount_val[(int)cinfo.SpecialLevelEffective];
	}

	/// <summary>
	/// Takes the special level from the caller instead of from the record.
	/// </summary>
	public float getCommanderUnitCount(OS_PD_CommanderInfo cinfo, int sp_level) {
		return (db[cinfo.commander_id] as OS_DB_Commander).unitCount_val[sp_level];
	}
	
	public float getCommanderSpecialSkillVal(OS_PD_CommanderInfo cinfo) {
		return (db[cinfo.commander_id] as OS_DB_Commander).specialSkill_val[(int)cinfo.SpecialLevelEffective];
	}

	public float getCommanderSpecialSkillVal(OS_PD_CommanderInfo cinfo, int sp_level) {
		return (db[cinfo.commander_id] as OS_DB_Commander).specialSkill_val[sp_level];
	}

	/// <summary>
	/// Goes through getDB, so unknown ids use the fallback entry.
	/// </summary>
	public float getCommanderSpecialSkillVal(string commander_id, int sp_level) {
		return 	getDB(commander_id).specialSkill_val[sp_level];
	}

	public string getCommanderSpecialSkillName(OS_PD_CommanderInfo cinfo) {
		// Builds the key from the enum member name; extra_coin looks up
		// COMMANDER_SKILL_NAME_extra_coin.
		return TextManager.GetText(string.Format("COMMANDER_SKILL_NAME_{0}", (getDB(cinfo.commander_id).special_skill.ToString())));
	}

	public string getCommanderSpecialSkillName(string commander_id) {
		return TextManager.GetText(string.Format("COMMANDER_SKILL_NAME_{0}", (getDB(commander_id).special_skill.ToString())));
	}

	/// <summary>
	/// 0 prints as "0"; other values are rounded to whole numbers with a plus sign, so 2.6 gives
	/// "+3".
	/// </summary>
	public string getCommanderSpecialLevelReadable(float n) {
		if(n == 0) return "0";
		return string.Format("+{0:0}", n);
	}

	/// <summary>
	/// Two-step lookup: attakPower_level_val maps the effective special level to an index into
	/// abilityUpgrade, and the result is that upgrade's attackDamage plus splashDamage. If
	/// attakPower_level_val[2] is 4, special level 2 yields abilityUpgrade[4].attackDamage +
	/// abilityUpgrade[4].splashDamage.
	/// </summary>
	public float getCommanderAttackPower(OS_PD_CommanderInfo cinfo) {
		int a_level = (db[cinfo.commander_id] as OS_DB_Commander).attakPower_level_val[(int)cinfo.SpecialLevelEffective];
		return (db[cinfo.commander_id] as OS_DB_Commander).abilityUpgrade[a_level].attackDamage
			+ (db[cinfo.commander_id] as OS_DB_Commander).abilityUpgrade[a_level].splashDamage;
	}
	public float getCommanderAttackPower(OS_PD_CommanderInfo cinfo, int sp_level) {
		int a_level = (db[cinfo.commander_id] as OS_DB_Commander).attakPower_level_val[sp_level];
		return (db[cinfo.commander_id] as OS_DB_Commander).abilityUpgrade[a_level].attackDamage
			+ (db[cinfo.commander_id] as OS_DB_Commander).abilityUpgrade[a_level].splashDamage;
	}

	/// <summary>
	/// Calls getDB for each read, so unknown ids use the fallback entry here too.
	/// </summary>
	public float getCommanderAttackPower(string commander_id, int sp_level) {
		int a_level = getDB(commander_id).attakPower_level_val[sp_level];
		return getDB(commander_id).abilityUpgrade[a_level].attackDamage
			+ getDB(commander_id).abilityUpgrade[a_level].splashDamage;
	}

	/// <summary>
	/// True once the level reaches exps.Length.
	/// </summary>
	public bool isFullLevelUp(OS_PD_CommanderInfo cinfo) {
		return getCommanderLevel(cinfo) >= getCommanderLevelMax(cinfo);
	}

	/// <summary>
	/// Needs OS_PlayerData.instance to exist; compares its primary inventory id with this record's
	/// inventory_id.
	/// </summary>
	public bool isPrimaryCommander(OS_PD_CommanderInfo cinfo) {
		return OS_PlayerData.instance.primaryCommanderInventoryId.Equals(cinfo.inventory_id);
	}

	/// <summary>
	/// Compares the effective special level with the commander's special_level_max, so any value at
	/// or above the cap counts as full.
	/// </summary>
	public bool isSpecialLevelFullUp(OS_PD_CommanderInfo cinfo) {
		return cinfo.SpecialLevelEffective >= (db[cinfo.commander_id] as OS_DB_Commander).special_level_max;
	}

	

	/// <summary>
	/// Each element must be a Hashtable whose values are strings, or lists of strings, with floats
	/// parsed in the invariant culture. Rows for ids not already in db are logged and skipped, so a
	/// sync can update commanders but never add one. A missing or malformed value makes Parse
	/// throw. That stops the loop partway, leaves earlier rows written, and skips buildData.
	/// </summary>
	public void syncData(ArrayList serverData) {
		print("syncData OS_CommanderDB (" + serverData.Count + ")");

		for(int i = 0; i < serverData.Count; i++) {
			Hashtable t = serverData[i] as Hashtable;
			string commander_id = t["commander_id"] as string;

			OS_DB_Commander odc;
			if(!db.ContainsKey(commander_id)) {
				Debug.Log("skp commander:" + commander_id);
				continue;
			} else {
				odc = db[commander_id] as OS_DB_Commander;
			}

			odc.attackDamage = float.Parse(t["attackDamage"] as string, CultureInfo.InvariantCulture);
			odc.attackDamage_full = float.Parse(t["attackDamage_full"] as string, CultureInfo.InvariantCulture);
			odc.attackInterval = float.Parse(t["attackInterval"] as string, CultureInfo.InvariantCulture);
			odc.attackInterval_full = float.Parse(t["attackInterval_full"] as string, CultureInfo.InvariantCulture);
			odc.attackIntervalrandom = float.Parse(t["attackIntervalrandom"] as string, CultureInfo.InvariantCulture);
			odc.attackRange = float.Parse(t["attackRange"] as string, CultureInfo.InvariantCulture);
			odc.attack_ID = t["attack_ID"] as string;
			// Rewritten from the same row value used for the lookup, so the key still matches the
			// stored id when buildData reindexes.
			odc.commander_id = t["commander_id"] as string;
			odc.commander_name = t["commander_name"] as string;
			odc.cp_charge_speed = float.Parse(t["cp_charge_speed"] as string, CultureInfo.InvariantCulture);
			odc.cp_charge_speed_full = float.Parse(t["cp_charge_speed_full"] as string, CultureInfo.InvariantCulture);
			odc.cp_max = float.Parse(t["cp_max"] as string, CultureInfo.InvariantCulture);
			odc.cp_max_full = float.Parse(t["cp_max_full"] as string, CultureInfo.InvariantCulture);
			odc.exp = float.Parse(t["exp"] as string, CultureInfo.InvariantCulture);
			odc.exp_final = float.Parse(t["exp_final"] as string, CultureInfo.InvariantCulture);
			odc.faceSprite = t["faceSprite"] as string;
			odc.initial_cp = float.Parse(t["initial_cp"] as string, CultureInfo.InvariantCulture);
			odc.initial_cp_full = float.Parse(t["initial_cp_full"] as string, CultureInfo.InvariantCulture);

			// Integer fields use int.Parse with the current culture, unlike the float fields.
			odc.level_count = int.Parse(t["level_count"] as string);
			odc.life_max = float.Parse(t["life_max"] as string, CultureInfo.InvariantCulture);
			odc.life_max_full = float.Parse(t["life_max_full"] as string, CultureInfo.InvariantCulture);
			odc.prefab_path = t["prefab_path"] as string;
			odc.prefab_path_vs2p = t["prefab_path_vs2p"] as string;
			odc.sightDistance = float.Parse(t["sightDistance"] as string, CultureInfo.InvariantCulture);
			odc.special_level_max = int.Parse(t["special_level_max"] as string);

			odc.speed_max = float.Parse(t["speed_max"] as string, CultureInfo.InvariantCulture);
			odc.splashDamage = float.Parse(t["splashDamage"] as string, CultureInfo.InvariantCulture);
			odc.splashDamage_full = float.Parse(t["splashDamage_full"] as string, CultureInfo.InvariantCulture);
			odc.splashRadius = float.Parse(t["splashRadius"] as string, CultureInfo.InvariantCulture);
			odc.steering_max = float.Parse(t["steering_max"] as string, CultureInfo.InvariantCulture);
			odc.unitCount = int.Parse(t["unitCount"] as string);
			odc.unitcount_final = int.Parse(t["unitcount_final"] as string);

			// Each array is replaced by a new one sized to the server list, so lengths follow the
			// server data rather than the Inspector values.
			ArrayList au = t["abilityUpgrade"] as ArrayList;
			odc.abilityUpgrade = new OS_UA_UnitAbilityUpgradeRate[au.Count];
			for(int j = 0; j < au.Count; j++) {
				Hashtable au_t = au[j] as Hashtable;
				odc.abilityUpgrade[j] = new OS_UA_UnitAbilityUpgradeRate();
				odc.abilityUpgrade[j].attackDamage = float.Parse(au_t["attackDamage"] as string, CultureInfo.InvariantCulture);
				odc.abilityUpgrade[j].attackIntervalRandom = float.Parse(au_t["attackIntervalRandom"] as string, CultureInfo.InvariantCulture);
				odc.abilityUpgrade[j].attackInverval = float.Parse(au_t["attackInverval"] as string, CultureInfo.InvariantCulture);
				odc.abilityUpgrade[j].lifeMax = float.Parse(au_t["lifeMax"] as string, CultureInfo.InvariantCulture);
				odc.abilityUpgrade[j].sightDistance = float.Parse(au_t["sightDistance"] as string, CultureInfo.InvariantCulture);
				odc.abilityUpgrade[j].speedMax = float.Parse(au_t["speedMax"] as string, CultureInfo.InvariantCulture);
				odc.abilityUpgrade[j].splashDamage = float.Parse(au_t["splashDamage"] as string, CultureInfo.InvariantCulture);
				odc.abilityUpgrade[j].steeringMax = float.Parse(au_t["steeringMax"] as string, CultureInfo.InvariantCulture);
				odc.abilityUpgrade[j].weaponRange = float.Parse(au_t["weaponRange"] as string, CultureInfo.InvariantCulture);
			}
			

			ArrayList atai = t["attakPower_level_val"] as ArrayList;
			odc.attakPower_level_val = new int[atai.Count];
			for(int j = 0; j < atai.Count; j++) {
				odc.attakPower_level_val[j] = int.Parse(atai[j] as string);
			}
			
			atai = t["cp_charge_speeds"] as ArrayList;
			odc.cp_charge_speeds = new float[atai.Count];
			for(int j = 0; j < atai.Count; j++) {
				odc.cp_charge_speeds[j] = float.Parse(atai[j] as string, CultureInfo.InvariantCulture);
			}
			
			atai = t["cp_maxs"] as ArrayList;
			odc.cp_maxs = new float[atai.Count];
			for(int j = 0; j < atai.Count; j++) {
				odc.cp_maxs[j] = float.Parse(atai[j] as string, CultureInfo.InvariantCulture);
			}
			
			atai = t["defensePower_level_val"] as ArrayList;
			odc.defensePower_level_val = new int[atai.Count];
			for(int j = 0; j < atai.Count; j++) {
				odc.defensePower_level_val[j] = int.Parse(atai[j] as string);
			}
			
			// The new length of exps becomes the max level reported by getCommanderLevelMax.
			// life_maxs and cp_maxs, read at level-1, must be at least this long.
			atai = t["exps"] as ArrayList;
			odc.exps = new float[atai.Count];
			for(int j = 0; j < atai.Count; j++) {
				odc.exps[j] = float.Parse(atai[j] as string, CultureInfo.InvariantCulture);
			}
			
			atai = t["firespeed_level_val"] as ArrayList;
			odc.firespeed_level_val = new int[atai.Count];
			for(int j = 0; j < atai.Count; j++) {
				odc.firespeed_level_val[j] = int.Parse(atai[j] as string);
			}
			
			atai = t["initial_cps"] as ArrayList;
			odc.initial_cps = new float[atai.Count];
			for(int j = 0; j < atai.Count; j++) {
				odc.initial_cps[j] = float.Parse(atai[j] as string, CultureInfo.InvariantCulture);
			}
			
			atai = t["life_maxs"] as ArrayList;
			odc.life_maxs = new float[atai.Count];
			for(int j = 0; j < atai.Count; j++) {
				odc.life_maxs[j] = float.Parse(atai[j] as string, CultureInfo.InvariantCulture);
			}
			
			atai = t["specialSkill_val"] as ArrayList;
			odc.specialSkill_val = new float[atai.Count];
			for(int j = 0; j < atai.Count; j++) {
				odc.specialSkill_val[j] = float.Parse(atai[j] as string, CultureInfo.InvariantCulture);
			}

			atai = t["unitCount_val"] as ArrayList;
			odc.unitCount_val = new float[atai.Count];
			for(int j = 0; j < atai.Count; j++) {
				odc.unitCount_val[j] = float.Parse(atai[j] as string, CultureInfo.InvariantCulture);
			}

			// Enums arrive in one of two shapes: a Hashtable holding the number under value__,
			// which is cast directly, or the member name as a string, which Enum.Parse matches
			// case-sensitively. The shape of special_skill also decides how star_level is read.
			if(t["special_skill"] is Hashtable) {
				Hashtable enm = t["special_skill"] as Hashtable;
				odc.special_skill = (SPECIAL_SKILL)int.Parse(
					enm["value__"] as string);
				enm = t["star_level"] as Hashtable;
				odc.star_level = (STAR_LEVEL)int.Parse(
					enm["value__"] as string);
			} else {
				odc.special_skill = (SPECIAL_SKILL)System.Enum.Parse(typeof(SPECIAL_SKILL), t["special_skill"] as string);
				odc.star_level = (STAR_LEVEL)System.Enum.Parse(typeof(STAR_LEVEL), t["star_level"] as string);
			}
		}
		// The objects were edited in place, so rebuilding mainly keeps the keys equal to each
		// commander_id.
		buildData();
	}
}
