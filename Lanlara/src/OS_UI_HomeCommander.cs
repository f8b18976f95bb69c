/*
 * Home-screen summary of the player's primary commander. It shows either a commander panel or a
 * no-commander panel, and fills in the name, face, level, special level, star and max-level tags.
 * updateContents runs at Start and again on player-data updates and finished special-level
 * upgrades, which it listens for only while enabled.
 */
using UnityEngine;
using System.Collections;

public class OS_UI_HomeCommander : MonoBehaviour {
	
	public GameObject		pnlHasCommnder;
	public GameObject		pnlNoCommander;
	public UISprite			imgCommander;
	public UILabel			lblLevel;
	public UILabel			lblSpecialLevel;
	public UILabel			lblCommanderName;
	public UISprite 		imgStar;
	public OS_UI_TagCommanderLevelMax 	tagLevelMax;
	public OS_UI_TagCommanderSPLevelMax tagSPLevelMax;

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
	
	void HandleOnCommanderSLUpgradeFinished (string arg1, float arg2)
	{
		updateContents();
	}
	
	void updateContents() {
		// The two panels are always switched opposite to each other; the labels are filled only
		// when a commander exists.
		bool hasCommander = OS_GameUtil.hasCommander();
    	
		pnlHasCommnder.SetActive(hasCommander);
    	pnlNoCommander.SetActive(!hasCommander);
    	
    	if (hasCommander) {
            // Both the commander id and the player's commander info come from
            // primaryCommanderInventoryId; the DB record supplies name, face and star, and ci
            // supplies the per-player levels.
            string commanderId = OS_PlayerData.instance.getPrimaryCommanderIdByInventoryId(OS_PlayerData.instance.primaryCommanderInventoryId);
            OS_DB_Commander dbCommander = OS_CommanderDB.instance.getDB(commanderId);
            
            OS_PD_CommanderInfo ci	= OS_PlayerData.instance.getCommander(OS_PlayerData.instance.primaryCommanderInventoryId);
            
            lblCommanderName.text	= dbCommander.CommanderName;
            imgCommander.spriteName	= dbCommander.faceSprite;
            lblLevel.text			= OS_CommanderDB.instance.getCommanderLevel(ci).ToString();
			lblSpecialLevel.text	= OS_CommanderDB.instance.getCommanderSpecialLevelReadable(ci.SpecialLevelEffective);
            // star_level counts from zero while sprite names count from one, e.g. star_level 2
            // gives "star_03".
            imgStar.spriteName		= string.Format("star_{0:00}", (int)dbCommander.star_level + 1);

			tagSPLevelMax.setCommanderInfo(ci);
			tagLevelMax.setCommanderInfo(ci);
            
    	}
	}
	
	
	/// <summary>
	/// Creates the message box from its named prefab, waits for its show coroutine to end, then
	/// closes it.
	/// </summary>
	IEnumerator onClickTeamSetup () {
	    UIMCSMessageBox win = BRANELORSysUtil.createUI<UIMCSMessageBox>("panel mission teams change members");
		    
	    yield return StartCoroutine(win.show());
	    win.close();
	}
}
