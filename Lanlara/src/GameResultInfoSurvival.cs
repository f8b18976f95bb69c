/*
 * Holds the result of one survival round as base score, coin, experience and play time, each
 * stored in a BRANELORIntNumber and read back through Hidden(). The constructor adds the current
 * spot-event values for "score", "coins" and "exp" to the caller's extra percentages. The totals
 * and bonuses are computed again on every read rather than stored, so later setValue calls on the
 * wrappers change them.
 */
using UnityEngine;

public class GameResultInfoSurvival {
	public GameResultInfoSurvival(string game_id, float score, float coin, float exp
	                              ,float playTime ,float extraScorePer, float extraCoinPer, float ExtraExpPer
	                              , int kill_cnt
	                              )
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
		BaseScore.setValue( (int) score );
		BaseCoin.setValue( (int) coin );
		BaseLevelScore.setValue( (int) exp );
		
		PlayTime.setValue( (int)playTime );
		// Each float is truncated to int separately before the two are added, so an extra of 10.9
		// plus an event value of 5.5 gives 10 + 5 = 15 percent.
		ExtraScorePercent.setValue( (int)extraScorePer + (int) OS_SpotEventManager.instance.getSpotEventValueEffective("score")  );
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
	public string GameID {get; set;}
	
	public int TotalScore {
		get {
			// Total score is the base score plus the kill-based clear bonus plus the percentage
			// bonus. For example, base 2000 with 300 kills and 25 percent extra gives 2000 + 600 +
			// 500 = 3100.
			return BaseScore.Hidden() + this.ClearBonusScore + this.BonusScore;
		}
	}

	public int BonusScore {
		get {
			// The product is formed in float and truncated once after dividing by 100. Base 2000
			// with 25 percent gives 500, and base 30 with 10 percent gives 3.
			return (int)((float)BaseScore.Hidden() * ExtraScorePercent.Hidden() / 100);
		}
	}
	
	/// <summary>
	/// The kill count is capped at 500, and the product is cast to int before the integer division
	/// by 1000. Base 2000 with 300 kills gives 600000 / 1000 = 600, and 900 kills count as 500,
	/// giving 1000.
	/// </summary>
	public int ClearBonusScore {
		get {
			// = base Score * min num that player killed ( MAX 500)/ 1000
			return (int)((float)BaseScore.Hidden() * Mathf.Min(500, (float)KillCnt)) / 1000;
		}
	}
	
	public float TotalBonusScoreRate {
		get {
			// The guard keeps a zero or negative base score from being used as a divisor and
			// returns 0 instead. Otherwise base 2000 with bonuses 600 and 500 gives a rate of
			// 0.55.
			if ( BaseScore.Hidden() > 0 ) 
				return ((float)ClearBonusScore +(float)BonusScore)/ (float)BaseScore.Hidden();
			
			return 0f;
		}
	}

	public int TotalCoin {
		get {
			// The whole sum uses integer arithmetic, so the bonus rounds toward zero: 150 coins at
			// 10 percent gives 165, while 15 coins at 10 percent gives 15 + 1 = 16.
			return BaseCoin.Hidden()+ ( BaseCoin.Hidden() * ExtraCoinPercent.Hidden() / 100 );
		}
	}

	public int TotalLevelScore {
		get {
			return BaseLevelScore.Hidden() + ( BaseLevelScore.Hidden() * ExtraExpPercent.Hidden() / 100 );
		}
	}
}
