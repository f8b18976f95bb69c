using UnityEngine;
using System.Collections;

/// <summary>
/// Sends a finished game's result to the game server and applies its answer (the player's new
/// coins, exp and scores) through GameProgressManager.syncResult. Made on first use as the object
/// named AppConfig.kGameResultGOName, kept across scene loads; the caller destroys it after each
/// send, so the next result gets a fresh one.
/// </summary>
public class GameResultReporter : MonoBehaviour {
	static GameResultReporter instance;

	public static GameResultReporter getInstance() {
		// A destroyed reporter compares equal to null, so a new one is made.
		if (instance == null) {
			GameObject go = new GameObject(AppConfig.kGameResultGOName);
			instance = go.AddComponent<GameResultReporter>();
		}
		return instance;
	}

	void Awake() {
		// The send must survive a scene change started while it is in flight.
		DontDestroyOnLoad(this);
	}

	/// <summary>
	/// Story stage: the totals with the stage played and how it ended.
	/// </summary>
	public IEnumerator sendGameResult(GameResultInfo info) {
		string qry = scoreQry("end_game", info.GameID, info.TotalScore, info.TotalCoin, info.TotalLevelScore, info.PlayTime.Hidden())
			+ "&area_id=" + info.AreaID + "&level_id=" + info.LevelID
			+ "&clear_rank=" + info.ClearRank + "&is_cleared=" + (info.IsGameCleared ? "1" : "0");
		yield return StartCoroutine(send(BRANELORServerUtil.instance.getURL_end_game(qry)));
	}

	public IEnumerator sendGameResult(GameResultInfoSurvival info) {
		string qry = scoreQry("end_survival_game", info.GameID, info.TotalScore, info.TotalCoin, info.TotalLevelScore, info.PlayTime.Hidden())
			+ "&kill_cnt=" + info.KillCnt;
		yield return StartCoroutine(send(BRANELORServerUtil.instance.getURL_end_survival_game(qry)));
	}

	/// <summary>
	/// Run. The distance is sent in whole units, truncated.
	/// </summary>
	public IEnumerator sendGameResult(GameResultInfoRun info) {
		string qry = scoreQry("end_run_game", info.GameID, info.TotalScore, info.TotalCoin, info.TotalLevelScore, info.PlayTime.Hidden())
			+ "&kill_cnt=" + info.KillCnt + "&distance=" + (int)info.Distance;
		yield return StartCoroutine(send(BRANELORServerUtil.instance.getURL_end_run_game(qry)));
	}

	/// <summary>
	/// Versus. The opponent is the challengee; both sides' units and HP left go with the result.
	/// The checksum covers the game id, the opponent, the outcome, the coins and the battle points.
	/// </summary>
	public IEnumerator sendGameResult(GameResultInfoVS info) {
		string victory = info.IsVictory ? "1" : "0";
		string cks = BRANELORSysUtil.genHash(BRANELORServerUtil.instance.uid + "|end_vs_game|" + info.GameID + "|" + info.challengee.uid + "|" + victory + "|" + info.TotalCoin + "|" + info.vsBattlePoint);
		string qry = "&game_id=" + info.GameID + "&target_uid=" + info.challengee.uid
			+ "&is_victory=" + victory + "&clear_rank=" + info.Clear_rank
			+ "&coin=" + info.TotalCoin + "&battle_point=" + info.vsBattlePoint
			+ "&unit_remaining=" + info.challenger.unit_remaining + "&target_unit_remaining=" + info.challengee.unit_remaining
			+ "&hp_remaining=" + (int)info.challenger.hp_remaining + "&target_hp_remaining=" + (int)info.challengee.hp_remaining
			+ "&cks=" + cks;
		yield return StartCoroutine(send(BRANELORServerUtil.instance.getURL_end_vs_game(qry)));
	}

	/// <summary>
	/// The part every scored mode sends. The checksum covers the game id and the three totals,
	/// e.g. "uid|end_game|g1|1200|108|50".
	/// </summary>
	string scoreQry(string api, string gameId, int score, int coin, int exp, int playTime) {
		string cks = BRANELORSysUtil.genHash(BRANELORServerUtil.instance.uid + "|" + api + "|" + gameId + "|" + score + "|" + coin + "|" + exp);
		return "&game_id=" + gameId + "&score=" + score + "&coin=" + coin + "&exp=" + exp
			+ "&play_time=" + playTime + "&cks=" + cks;
	}

	/// <summary>
	/// A failed request is retried and reported by coRequestWWW; only an ok answer is applied.
	/// </summary>
	IEnumerator send(string url) {
		MCSWWW www = new MCSWWW(url);
		yield return StartCoroutine(BRANELORServerUtil.instance.coRequestWWW(www));
		if (www.wwwStatus == MCSWWW.WWW_STATUS.ok) {
			Hashtable r = (Hashtable)DorroRix.MiniJSON.jsonDecode(www.www.text);
			GameProgressManager.GetInstance().syncResult(r);
		}
	}
}
