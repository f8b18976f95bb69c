using UnityEngine;

/// <summary>
/// A commander's small badge: face, star grade, level and special level.
/// </summary>
public class OS_UICommanderIcon : MonoBehaviour {

	public UISprite face;
	public UISprite starLevel;
	public UILabel lblLevel;
	public UILabel lblSpecialLevel;

	public void setCommanderInfo(string commander_id, float exp, float special_level) {
		OS_DB_Commander db = OS_CommanderDB.instance.getDB(commander_id);

		face.spriteName = db.faceSprite;
		// Star sprites are numbered from 01: star_1 (value 0) is "star_01".
		starLevel.spriteName = string.Format("star_{0:00}", (int)db.star_level + 1);
		lblLevel.text = string.Format("LV.{0}", OS_CommanderDB.instance.getCommanderLevel(commander_id, exp));
		lblSpecialLevel.text = OS_CommanderDB.instance.getCommanderSpecialLevelReadable(special_level);
	}
}
