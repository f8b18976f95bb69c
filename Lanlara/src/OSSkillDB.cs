using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One commander skill as the server defines it: its type, names, sprite, grade and effect
/// values.
/// </summary>
[System.Serializable]
public class OSSkillDB {
	public enum SKILL_TYPE {
		machinegun_turret_C1,
		power_turret_C1,
		machinegun_turret_C2,
		power_turret_C2,
		machinegun_turret_C3,
		power_turret_C3,
		Bomb_attack_C3,
		nuclear_3,
		bomber_C3,
		dog_C1,
		dog_C2,
		dog_C3,
		jaguar_C1,
		jaguar_C2,
		jaguar_C3,
		commander_immune_C1,
		commander_immune_C2,
		commander_immune_C3,
		emp_C1,
		emp_C2,
		emp_C3,
		gas_C1,
		gas_C2,
		gas_C3,
		stimpack_C1,
		stimpack_C2,
		stimpack_C3,
		slow_C1,
	}

	public SKILL_TYPE skill_type;
	public string skill_name;
	public string skill_sprite_nm;
	public string skill_description;
	public string client_version;
	public int grade;
	public List<float> values = new List<float>();

	/// <summary>
	/// skill_name and skill_description are text keys; these are the texts in the player's
	/// language.
	/// </summary>
	public string SkillName {
		get { return TextManager.GetText(skill_name); }
	}

	public string SkillDescription {
		get { return TextManager.GetText(skill_description); }
	}

	/// <summary>
	/// The class as the skill types name it, e.g. grade 2 gives "C2".
	/// </summary>
	public string SkillClass {
		get { return "C" + grade; }
	}
}
