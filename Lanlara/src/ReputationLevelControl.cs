using UnityEngine;

/// <summary>
/// Shows reputation score progress within the current level's range on a bar and a label.
/// </summary>
public class ReputationLevelControl : MonoBehaviour {
	public UILabel lblRepuatationLevel;
	public UISlider sprReputationLevelBar;
	public UILabel lblRepucationProgressVal;
	
	int repucationLevelStartVal;
	int repucationLevelEndVal;
	
	public GameObject levelupSignPrefab;
	
	GameProgressManager pm;
	
	void Start(){
		onReputationLevelChanged();

	}

	//initialize
	public void onReputationLevelChanged(){
		// The range is the score's level in the player level table, as OS_Player keeps it; at the
		// top level it stays as it was.
		int level = OS_Player.instance.getPlayerLevelByExp(GameProgressManager.GetInstance().ReputationLevelScore);
		if (!OS_Player.instance.isFullLevelUp(level)) {
			repucationLevelStartVal = (int)OS_PlayerLevelDB.instance.exps[level - 1];
			repucationLevelEndVal = (int)OS_PlayerLevelDB.instance.exps[level];
		}
		updateBar();
	}
	
	//callback of score from requesting server
	public void onAcquireReputationLevelScore(int levelScore){
		GameProgressManager.GetInstance().ReputationLevelScore += levelScore;
		
		updateBar();
		
		// Crossing the end value refreshes the bar and shows the level-up sign.
		if(GameProgressManager.GetInstance().ReputationLevelScore>=repucationLevelEndVal) {
			onReputationLevelChanged();
			doShowSign();
		}
	}

	void updateBar(){
		int level_score = GameProgressManager.GetInstance().ReputationLevelScore;
		// InverseLerp clamps to 0..1; for example start 100, end 300 and score 200 give 0.5.
		sprReputationLevelBar.sliderValue = Mathf.InverseLerp(repucationLevelStartVal, repucationLevelEndVal, level_score);
		
		lblRepucationProgressVal.text = level_score.ToString(AppConfig.kScoreFormat) + "/" + repucationLevelEndVal.ToString(AppConfig.kScoreFormat);
		}
	
	public void doShowSign(){
	}
}
