/*
 * Serializable static data for one commander, filled in the Inspector and then overwritten field
 * by field by OS_CommanderDB.syncData. Scalars hold base and _full values. exps holds level
 * thresholds, and life_maxs and cp_maxs are read at level-1. specialSkill_val, unitCount_val and
 * attakPower_level_val are read by special level, and attakPower_level_val values index
 * abilityUpgrade.
 */
using UnityEngine;
using Owl.Converter;

[System.Serializable]
public class OS_DB_Commander {
	public string commander_id; // murdoch
	public string commander_name; // MURDOCH
	public float gachaRate;

	public string faceSprite; // icon_face_murdoch
	public OS_CommanderDB.STAR_LEVEL star_level;
	public OS_CommanderDB.SPECIAL_SKILL special_skill;
	public string prefab_path;
	public string prefab_path_vs2p;
	public string attack_ID; 

	public float speed_max;
	public float steering_max;
	public int level_count;
	public int special_level_max;
	public float exp;
	public float exp_final;
	public float life_max;
	public float life_max_full;
	
	public float cp_max;
	public float cp_max_full;
	public float[] life_maxs;
	public float[] exps;
	public float[] cp_maxs;
	public int[] attakPower_level_val;
	public int[] defensePower_level_val;
	public int[] firespeed_level_val;
	public float[] specialSkill_val;
	public int unitCount;
	public int unitcount_final;
	public float[] unitCount_val;
	public float cp_charge_speed;
	public float cp_charge_speed_full;
	public float[] cp_charge_speeds;
	public float initial_cp;
	public float initial_cp_full;
	public float[] initial_cps;

	public float attackDamage;
	public float attackDamage_full;
	public float splashDamage;
	public float splashDamage_full;
	public float splashRadius;

	public float attackInterval;
	public float attackInterval_full;
	public float attackIntervalrandom;
	public float attackRange;

	public float sightDistance;

	public OS_UA_UnitAbilityUpgradeRate[] abilityUpgrade;



	/// <summary>
	/// Sets the JSON converter before every call, then serializes the whole record.
	/// </summary>
	public override string ToString() {
		Converter.SetUtils(JsonMiniConverter.instance);
		return Converter.ToJson(this);
	}

	/// <summary>
	/// commander_name is used as a localisation key, not shown directly.
	/// </summary>
	public string CommanderName {
		get {
			return TextManager.GetText(commander_name);
		}
	}
}
