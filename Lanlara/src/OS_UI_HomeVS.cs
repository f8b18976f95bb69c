/*
 * Home-screen card for versus play: win-rate counts, the last opponent's photo, name, level and
 * result, and a revenge button. updateContents runs at Start and on each player-data update while
 * enabled; onClickRevenge opens a revenge match against the stored opponent id.
 */
using UnityEngine;

public class OS_UI_HomeVS : MonoBehaviour {
    public OS_UI_WinRatePanel	pnlWinRate;

    public GameObject	pnlNoRecord;
    public GameObject	pnlHasRecord;
    public KKProfileImgLoader imgUserThumb;
    public UILabel		lblUserLevel;
    public UILabel		lblUserName;
    public UILabel		lblBattleResult;
    public UILabel		lblBtnTitle;
    public UIButton		btnRevenge;
        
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
        pnlWinRate.setCnt(OS_PlayerData.instance.vs_total_battle_cnt, OS_PlayerData.instance.vs_win_cnt);
        
        // A null or empty opponent uid both count as having no record.
        bool hasRecord = OS_PlayerData.instance.playerExtra.recently_played_vs_uid != null && OS_PlayerData.instance.playerExtra.recently_played_vs_uid != string.Empty;
        
    	pnlNoRecord.SetActive(!hasRecord);
    	pnlHasRecord.SetActive(hasRecord);
    	
    	if (hasRecord) {
            imgUserThumb.load(
                OS_PlayerData.instance.playerExtra.recently_played_vs_uid,
                BRANELORCryptography.Decrypt(OS_PlayerData.instance.playerExtra.recently_played_vs_user_profile_url, true)
            );
            lblUserName.text    = BRANELORCryptography.Decrypt(OS_PlayerData.instance.playerExtra.recently_played_vs_user_nick_name, true);
            int battle_result   = OS_PlayerData.instance.playerExtra.recently_played_vs_result;
            
            // A positive result counts as a win; the number itself picks the text key, e.g. 2
            // gives "VS_BATTLE_RESULT_TITLE_2". Zero or negative values get the defeated button
            // title.
            bool isWIN = battle_result > 0;
            
            if (isWIN) {
                lblBattleResult.text    = TextManager.GetText("VS_BATTLE_RESULT_TITLE_" + battle_result.ToString());
                lblBtnTitle.text        = TextManager.GetText("HOME_BATTLE_BTN_WIN_TITLE");
            } else {
                lblBattleResult.text    = TextManager.GetText("VS_BATTLE_RESULT_TITLE_" + battle_result.ToString());
                lblBtnTitle.text        = TextManager.GetText("HOME_BATTLE_BTN_DEFEATED_TITLE");
            }
            
            // The opponent's level comes from their reputation score through the player level
            // curve.
            lblUserLevel.text   = OS_Player.instance.getPlayerLevelByExp(OS_PlayerData.instance.playerExtra.recent_vs_user_reputation_score).ToString();
    	}
    	
    	// Revenge is turned off only when both ids are set and equal, meaning the last opponent
    	// was already revenged; this runs even without a record, and a null opponent id leaves the
    	// button on.
    	if (OS_PlayerData.instance.playerExtra.recently_played_vs_uid != null &&
    	    OS_PlayerData.instance.playerExtra.recently_revenged_vs_uid != null &&
    	    OS_PlayerData.instance.playerExtra.recently_played_vs_uid.Equals(OS_PlayerData.instance.playerExtra.recently_revenged_vs_uid)
        ) {
    	    btnRevenge.isEnabled    = false;
    	} else {
    	    btnRevenge.isEnabled    = true;
    	}
    }
    
    public void onClickRevenge() {
        LanteZoManager.instance.openRevenge(OS_PlayerData.instance.playerExtra.recently_played_vs_uid);
    }
}
