/*
 * Has the same result shape as the stage result, but for a run. It stores the kill count and
 * distance as given, truncates the score, coins, exp and play time to whole numbers, and adds the
 * spot event's effective value to each bonus percent. The totals are computed on each read from
 * these values.
 */
using UnityEngine;

/// <summary>
/// Holds a run result: the base score, coins and exp earned, the bonus percents of the
/// commanders' skills plus the running spot event, the kills and the distance run.
/// </summary>
public class GameResultInfoRun {
	public GameResultInfoRun(string game_id, float score, float coin, float exp
	                         ,float playTime ,float extraScorePer, float extraCoinPer, float ExtraExpPer
	                         ,int kill_cnt, float distance)
	{
		GameID = game_id;
		BaseScore = new BRANELORIntNumber();
		BaseCoin = new BRANELORIntNumber();
		BaseLevelScore = new BRANELORIntNumber();

		PlayTime = new BRANELORIntNumber();
		ExtraScorePercent = new BRANELORIntNumber();
		ExtraCoinPercent = new BRANELORIntNumber();
		ExtraExpPercent = new BRANELORIntNumber();
		KillCnt = kill_cnt;
		Distance = distance;
		BaseScore.setValue( (int) score );
		BaseCoin.setValue( (int) coin );
		BaseLevelScore.setValue( (int) exp );

		PlayTime.setValue( (int)playTime );
		// Needs OS_SpotEventManager.instance set; a skill bonus of 8.9 and an event value of 10
		// give 18 percent, each part truncated first.
		ExtraScorePercent.setValue( (int)extraScorePer + (int) OS_SpotEventManager.instance.getSpotEventValueEffective("score") );
		ExtraCoinPercent.setValue( (int)extraCoinPer + (int) OS_SpotEventManager.instance.getSpotEventValueEffective("coins") );
		ExtraExpPercent.setValue( (int)ExtraExpPer + (int) OS_SpotEventManager.instance.getSpotEventValueEffective("exp") );
	}

	public BRANELORIntNumber BaseScore {get; set;}
	public BRANELORIntNumber BaseCoin {get; set;}
	public BRANELORIntNumber BaseLevelScore {get; set;}
	public BRANELORIntNumber PlayTime {get; set;}

	public BRANELORIntNumber ExtraScorePercent {get; set;}
	public BRANELORIntNumber ExtraCoinPercent {get; set;}
	public BRANELORIntNumber ExtraExpPercent {get; set;}

	public int KillCnt {get; set;}
	public float Distance {get; set;}
	public string GameID {get; set;}

	public int TotalScore {
		get {
			return BaseScore.Hidden() + this.BonusScore;
		}
	}

	public int BonusScore {
		get {
			// Float product then truncation: base 999 at 18 percent gives 179.82, so 179.
			return (int)((float)BaseScore.Hidden() * ExtraScorePercent.Hidden() / 100);
		}
	}

	public float TotalBonusScoreRate {
		get {
			// Returns 0 for a base score of 0 or less rather than dividing by it.
			if ( BaseScore.Hidden() > 0 )
				return (float)BonusScore / (float)BaseScore.Hidden();

			return 0f;
		}
	}

	public int TotalCoin {
		get {
			// Integer division drops the remainder: 5 coins at 18 percent give 90 / 100 = 0, so
			// the total stays 5.
			return BaseCoin.Hidden()+ ( BaseCoin.Hidden() * ExtraCoinPercent.Hidden() / 100 );
		}
	}

	public int TotalLevelScore {
		get {
			return BaseLevelScore.Hidden() + ( BaseLevelScore.Hidden() * ExtraExpPercent.Hidden() / 100 );
		}
	}
}
