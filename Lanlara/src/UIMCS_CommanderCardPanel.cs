using UnityEngine;

/// <summary>
/// Card of the commander pick. When turned over it shows the commander's face, name and stars;
/// the card the player picked also shows the mark of a commander now owned.
/// </summary>
public class UIMCS_CommanderCardPanel : MonoBehaviour {

	public UISprite		imgCommander;
	public UILabel		lblCommanderName;
	public UISprite		imgStar;
	public GameObject	pnlOwned;

	/// <summary>
	/// inventory_id is the new inventory entry of the picked commander, and null on the cards not
	/// picked.
	/// </summary>
	public void setInfo(string commander_id, string inventory_id) {
		OS_DB_Commander dbCommander = OS_CommanderDB.instance.getDB(commander_id);

		imgCommander.spriteName	= dbCommander.faceSprite;
		lblCommanderName.text	= dbCommander.CommanderName;
		// star_level is zero-based in the sprite name: star_level 0 gives star_01.
		imgStar.spriteName		= string.Format("star_{0:00}", (int)dbCommander.star_level + 1);

		pnlOwned.SetActive(inventory_id != null);
	}
}
