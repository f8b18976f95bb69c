/*
 * Home-screen card for the story level played most recently: its thumbnail, area and level names,
 * and a cleared or not-cleared marker with a rank icon. updateContents runs at Start and on every
 * player-data update while enabled. startRecentlyPlayedGameDirectory reopens that level in story
 * mode through team selection.
 */
using UnityEngine;

public class OS_UI_HomeStage : MonoBehaviour {
    
    public GameObject		pnlNoRecord;
    public GameObject		pnlHasRecord;
    public UILabel			area_nm;
    public UILabel			level_nm;
    public UISprite			stageThumb;
    public GameObject		pnlCleared;
    public GameObject		pnlNotCleared;
    public OS_UIClearRankIcon clearRankIcon;

    
	void OnEnable() {
		OS_PlayerData.OnPlayerDataUpdated += HandleOnPlayerDataUpdated;
	}
		
	void OnDisable() {
		OS_PlayerData.OnPlayerDataUpdated -= HandleOnPlayerDataUpdated;
	}
	// Use this for initialization
	void Start () {
		updateContents();
	}
	
	void HandleOnPlayerDataUpdated ()
	{
		updateContents();
	}

	void updateContents() {
        // A null or empty level id both count as having no record.
        bool hasRecord = OS_PlayerData.instance.playerExtra.recently_played_level_id != null && OS_PlayerData.instance.playerExtra.recently_played_level_id != string.Empty;
        
    	pnlNoRecord.SetActive(!hasRecord);
    	pnlHasRecord.SetActive(hasRecord);
    	
    	if (hasRecord) {
            OS_LevelInfo li = OS_LevelResourceManager.instance.getLevelInfo(OS_PlayerData.instance.playerExtra.recently_played_level_id);
            
            // If the level info cannot be found, the has-record panel stays active but its
            // contents are not refreshed.
            if (li != null) {
                stageThumb.spriteName   = li.Level_id;
                area_nm.text            = li.AreaName;
                level_nm.text           = li.LevelName;
                
                OS_StageClearLog_Level log = OS_PlayerStageClearLogManager.instance.getPlayerStageClearLog(li.Area_id, li.Level_id);
                
                // Without a clear log, both the cleared and not-cleared markers are hidden.
                if (log == null) {
                    pnlNotCleared.SetActive(false);
                    pnlCleared.SetActive(false);
                } else {
                    // A clear_rank of -1 shows the not-cleared marker and any other value shows
                    // the cleared one; the icon is given the rank in both cases.
                    pnlNotCleared.SetActive(log.clear_rank == -1);
                    pnlCleared.SetActive(!(log.clear_rank == -1));
                    
                    clearRankIcon.setClearRank(log.clear_rank);
                }
            }
    	}
	}

    public void startRecentlyPlayedGameDirectory() {
        bool hasRecord = OS_PlayerData.instance.playerExtra.recently_played_level_id != null && OS_PlayerData.instance.playerExtra.recently_played_level_id != string.Empty;
        
    	if (hasRecord) {
            OS_LevelInfo li = OS_LevelResourceManager.instance.getLevelInfo(OS_PlayerData.instance.playerExtra.recently_played_level_id);
            
            // An unknown level id leaves everything unchanged.
            if (li == null) {
                return;
            }
            // The active level is set first, then story mode, and only then is team selection
            // opened.
            OS_LevelResourceManager.instance.activeLevelInfo = li;

            OS_TeamManager.instance.setStartModeStory();
            LanteZoManager.instance.openMissionTeamSelect();
        }
    }
}
