using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Rank icons of commanders and units for the menus: the same sprites that the battle's HP bar
/// shows, taken from the rankIcons of the commander's or unit's prefab and indexed by level.
/// </summary>
public class OS_UnitRankManager : DorroRix.MonoSingletonBase<OS_UnitRankManager> {
	Dictionary<string, string[]> rankIcons = new Dictionary<string, string[]>();

	/// <summary>
	/// id is a commander_id or a unit_id. The prefab is loaded once per id. level must be below the
	/// prefab's rankIcons count.
	/// </summary>
	public string getRankIcon(string id, int level) {
		string[] icons;
		if (!rankIcons.TryGetValue(id, out icons)) {
			GameObject prefab = (GameObject)Resources.Load(getPrefabPath(id));
			icons = prefab.GetComponent<OS_LifeMover>().rankIcons;
			rankIcons[id] = icons;
		}
		return icons[level];
	}

	public void setRankIcon(UISprite sprite, string iconName) {
		sprite.spriteName = iconName;
	}

	/// <summary>
	/// A commander's prefab path is an asset path, e.g. "Assets/Resources/Commander/murdoch.prefab",
	/// made a Resources path here; a unit's is one already.
	/// </summary>
	string getPrefabPath(string id) {
		foreach (OS_DB_Commander commander in OS_CommanderDB.instance.commander_db) {
			if (commander.commander_id == id) {
				return commander.prefab_path.Replace("Assets/Resources/", string.Empty).Replace(".prefab", string.Empty);
			}
		}
		return OS_UnitAbilityManager.instance.getUnit(id).path_unit;
	}
}
