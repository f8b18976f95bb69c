/*
 * Shows the active mission team's commander, and hides the commander panel when the team has none.
 * Each refresh reads the team's commander inventory id, looks up the owned commander and its
 * database entry, and fills in the name, face, level, special level, star sprite and the two
 * max-level tags. Refreshes run at Start and whenever player data changes or a commander
 * special-level upgrade finishes.
 */
using UnityEngine;

/// <summary>
/// Mission-team panel for the active team's commander.
/// </summary>
public class OS_UI_MissionTeamInventoryCommander : MonoBehaviour {

	public GameObject	pnlHasCommnder;
	public UISprite		imgCommander;
	public UILabel		lblLevel;
	public UILabel		lblSpecialLevel;
	public UILabel		lblCommanderName;
	public UISprite 	imgStar;
	public OS_UI_TagCommanderLevelMax 	tagLevelMax;
	public OS_UI_TagCommanderSPLevelMax tagSPLevelMax;


	/// <summary>
	/// Subscribing only while enabled means a hidden panel skips refreshes, and Start covers the
	/// first fill.
	/// </summary>
	void OnEnable() {
		OS_PlayerData.OnPlayerDataUpdated += HandleOnPlayerDataUpdated;
		OS_PD_CommanderInfo.OnCommanderSLUpgradeFinished += HandleOnCommanderSLUpgradeFinished;
	}
	
	void OnDisable() {
		OS_PlayerData.OnPlayerDataUpdated -= HandleOnPlayerDataUpdated;
		OS_PD_CommanderInfo.OnCommanderSLUpgradeFinished -= HandleOnCommanderSLUpgradeFinished;
	}
	
	// Use this for initialization
	void Start () {
		updateContents();
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	void HandleOnPlayerDataUpdated ()
	{
		updateContents();
	}
	
	/// <summary>
	/// Both arguments are ignored, so any finished upgrade triggers a full refresh.
	/// </summary>
	void HandleOnCommanderSLUpgradeFinished (string arg1, float arg2)
	{
		updateContents();
	}

	void updateContents() {
		bool hasCommander = OS_GameUtil.hasCommander();
		
		// Without a commander only the panel is hidden, and the labels keep their last values.
		pnlHasCommnder.SetActive(hasCommander);
		
		if (hasCommander) {

			string commanderInventoryId = OS_PlayerData.instance.mission_team.getActiveTeam().commander_inventory_id;
			string commanderId = OS_PlayerData.instance.getCommander(commanderInventoryId).commander_id;
            OS_DB_Commander dbCommander = OS_CommanderDB.instance.getDB(commanderId);
            
            // Level, special level, tags, name, face and stars all come from the active team's commander.
            OS_PD_CommanderInfo ci	= OS_PlayerData.instance.getCommander(commanderInventoryId);
            
            lblCommanderName.text	= dbCommander.CommanderName;
            imgCommander.spriteName	= dbCommander.faceSprite;
            lblLevel.text			= OS_CommanderDB.instance.getCommanderLevel(ci).ToString();
			lblSpecialLevel.text	= OS_CommanderDB.instance.getCommanderSpecialLevelReadable(ci.SpecialLevelEffective);
            // The index is star_level plus one, padded to two digits, so a star_level of 2 gives
            // "star_03".
            imgStar.spriteName		= string.Format("star_{0:00}", (int)dbCommander.star_level + 1);

			tagSPLevelMax.setCommanderInfo(ci);
			tagLevelMax.setCommanderInfo(ci);
		}
	}
}
