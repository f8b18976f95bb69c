/*
 * Records one versus battle's outcome: game id, clear rank, victory flag, battle points, both
 * players' unit and HP counts, and coin values held as BRANELORIntNumber objects. Coin amounts are
 * truncated to integers on construction, and TotalCoin reads them back through Hidden() to add the
 * integer percentage bonus to the base.
 */
using UnityEngine;

/// <summary>
/// Holds a versus result. The constructor creates ExtraCoinPercent and sets it from extraCoinPer.
/// </summary>
public class GameResultInfoVS {
	public GameResultInfoVS(string game_id, float coin, float extraCoinPer, int clear_rank, int vs_battle_point, bool is_victory, OS_VSPlayer challenger, OS_VSPlayer challengee, float challengee_coin_base)
	{
		GameID = game_id;
		BaseCoin = new BRANELORIntNumber();
		ExtraCoinPercent = new BRANELORIntNumber();
		
		Clear_rank = clear_rank;
		IsVictory = is_victory;
		
		// The casts truncate toward zero, so a coin of 99.9 is stored as 99 and an extraCoinPer of
		// 12.7 as 12.
		BaseCoin.setValue( (int) coin );
		ExtraCoinPercent.setValue( (int) extraCoinPer );
		this.challenger = challenger;
		this.challengee = challengee;
		// Kept as a float, unlike coin, which is truncated.
		this.challengee_coin_base = challengee_coin_base;
		this.vsBattlePoint = vs_battle_point;
	}
	
	public BRANELORIntNumber BaseCoin {get; set;}
	public BRANELORIntNumber ExtraCoinPercent {get; set;}
	
	public int Clear_rank {get; set;}
	public bool IsVictory {get; set;}
	public string GameID {get; set;}
	public int vsBattlePoint {get; set;}
	public OS_VSPlayer challenger;
	public OS_VSPlayer challengee;
	public float challengee_coin_base;

	public int TotalCoin {
		get {
			// Integer percent bonus with truncation. Base 250 with 20% gives 300.
			return BaseCoin.Hidden()+ ( BaseCoin.Hidden() * ExtraCoinPercent.Hidden() / 100 );
		}
	}
}

[System.Serializable]
public class OS_VSPlayer
{
	public 	string uid;
	public int unit_total;
	public int unit_remaining;
	public float hp_total;
	public float hp_remaining;
}
