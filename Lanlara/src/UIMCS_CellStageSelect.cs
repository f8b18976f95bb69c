/*
 * Shows one stage's name, thumbnail, clear rank and best score, and raises the static
 * OnStageSelect event when picked. setLevelInfo must be called before display or selection, since
 * both read levelInfo.
 */
using UnityEngine;

public class UIMCS_CellStageSelect : MonoBehaviour
{
	public static event System.Action<OS_LevelInfo> OnStageSelect;
	private OS_LevelInfo levelInfo;

	public UILabel lblStageName;

	public UIToggle toggleBG;

	public UISprite imgStageThumb;

	public UILabel lblHiScore;
	public OS_UIClearRankIcon clearRankIcon;

	public GameObject pnlRecentlyPlayedIcon;
	public GameObject pnlNotCleared;

	public GameObject blockLockedPanel;
	public GameObject colliderPanel;

	public OS_StageClearLog_Level log;

	void Start ()
	{
	}

	public void setLevelInfo(OS_LevelInfo levelInfo)
	{
		this.levelInfo = levelInfo;
		displayLevelInfo();
		updateUnlockState();
	}
	
	void updateUnlockState()
	{
		blockLockedPanel.SetActive(!levelInfo.unlocked);
	}

	void displayLevelInfo() {
		lblStageName.text = levelInfo.LevelName;
		// The thumbnail sprite is named after the level id.
		imgStageThumb.spriteName = levelInfo.Level_id;

		bool isRecentlyPlayed = levelInfo.Level_id.Equals(OS_PlayerData.instance.playerExtra.recently_played_level_id);
		pnlRecentlyPlayedIcon.SetActive(isRecentlyPlayed);

		log = OS_PlayerStageClearLogManager.instance.getPlayerStageClearLog (levelInfo.Area_id, levelInfo.Level_id);
		
		// With no clear log, the rank is -1, and the score and both status icons are hidden, even
		// if this level was the last one played.
		if (log == null) {
			pnlRecentlyPlayedIcon.SetActive(false);
			clearRankIcon.setClearRank(-1);
			lblHiScore.gameObject.SetActive(false);
			pnlRecentlyPlayedIcon.SetActive(false);
			pnlNotCleared.SetActive(false);
		} else {
			clearRankIcon.setClearRank(log.clear_rank);
			lblHiScore.gameObject.SetActive(true);
			lblHiScore.text = log.best_score.ToString(AppConfig.kScoreFormat);
			// A log whose clear_rank is -1 marks a stage that was played but not cleared.
			pnlNotCleared.SetActive(log.clear_rank == -1);
		}
	}

	public void OnStageSelected() {
		// Checks this cell's background toggle, then notifies listeners; with no subscribers
		// nothing else happens.
		toggleBG.Set (true);
		if (OnStageSelect != null)
			OnStageSelect (levelInfo);
	}
}
