using UnityEngine;

/// <summary>
/// Detail of the stage picked in the stage select screen: its name, picture, best score and clear
/// rank, and the items it can reward.
/// </summary>
public class OS_UIStageSelectDetailInfo : MonoBehaviour {

	public UILabel					lblAreaName;
	public UILabel					lblStageName;
	public UISprite					imgStageThumb;
	public UILabel					lblHiScore;
	public OS_UIClearRankIcon		clearRankIcon;
	public OS_UILevelReardItemList	rewardItemList;

	/// <summary>
	/// A stage never played has no clear log: its best score reads 0 and the rank icon gets -1,
	/// the same as a stage played but not cleared.
	/// </summary>
	public void SetStageInfo(OS_LevelInfo levelInfo) {
		lblAreaName.text		= levelInfo.AreaName;
		lblStageName.text		= levelInfo.LevelName;
		// The thumbnail sprite is named after the level id, as in the stage cells.
		imgStageThumb.spriteName	= levelInfo.Level_id;

		OS_StageClearLog_Level log = OS_PlayerStageClearLogManager.instance.getPlayerStageClearLog(levelInfo.Area_id, levelInfo.Level_id);
		if (log == null) {
			lblHiScore.text = 0.ToString(AppConfig.kScoreFormat);
			clearRankIcon.setClearRank(-1);
		} else {
			lblHiScore.text = log.best_score.ToString(AppConfig.kScoreFormat);
			clearRankIcon.setClearRank(log.clear_rank);
		}

		rewardItemList.setLevelId(levelInfo.Level_id);
	}
}
