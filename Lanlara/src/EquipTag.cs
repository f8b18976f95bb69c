/// <summary>
/// The items a player can equip before a battle. Their names are the keys sent to the server and
/// kept in the local stock and budget tables.
/// </summary>
public class EquipTag {
	public enum ITEM_TAG {
		lucky_godness,
		strong_body,
		long_item,
		high_exp,
		strong_bullet,
		sonicrush_1km,
		sonicrush_2km,
		sonicrush_5km,
		thunder_strike
	}
}
