using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Cross promotion ("cross shock") of other games. The remote level's cross_shock table holds the
/// reward for installing one of them (reward_type, reward_cnt: the same for every game) and the
/// games (games: a list of {game_key, game_name, description, icon_url}). A game the player opens
/// from the list stays pending until the game server has seen its install and granted the reward.
/// </summary>
public class CrossShockManager : DorroRix.MonoSingletonBase<CrossShockManager> {
	const string kPendingGames = "CROSS_SHOCK_PENDING_GAMES";

	public List<CrossshockGameInfo> gameList = new List<CrossshockGameInfo>();
	public string rewardType;
	public int rewardCnt;

	ArrayList games = new ArrayList();

	/// <summary>
	/// Every key is required; a missing one throws like the level's other required keys.
	/// </summary>
	public void syncData(Hashtable crossShock) {
		rewardType = crossShock.getString("reward_type");
		rewardCnt = crossShock.getInt("reward_cnt");
		games = crossShock["games"] as ArrayList;
	}

	/// <summary>
	/// Rebuilds gameList from the games of the last sync, in their order.
	/// </summary>
	public IEnumerator doGetList() {
		gameList.Clear();
		foreach (Hashtable h in games) {
			CrossshockGameInfo info = new CrossshockGameInfo();
			info.game_key = h.getString("game_key");
			info.gameName = h.getString("game_name");
			info.description = h.getString("description");
			info.iconUrl = h.getString("icon_url");
			gameList.Add(info);
		}
		yield return null;
	}

	/// <summary>
	/// Keeps the game as pending, then opens its store page.
	/// </summary>
	public void onClick(CrossshockGameInfo gameInfo) {
		List<string> pending = getPendingGames();
		if (!pending.Contains(gameInfo.game_key)) {
			pending.Add(gameInfo.game_key);
			savePendingGames(pending);
		}
		print("cross shock open:" + gameInfo.game_key);
		Application.OpenURL("market://details?id=" + gameInfo.game_key);
	}

	/// <summary>
	/// Asks the server about each pending game, one request each. The answer carries the player's
	/// new state for syncResult; rewarded 1 means the reward has been granted, and the game leaves
	/// the pending list. With nothing pending no request is made.
	/// </summary>
	public IEnumerator coCheckReward() {
		List<string> pending = getPendingGames();
		if (pending.Count == 0) yield break;

		string userKey = Cyronex_Android.get_cross_shock_user_key();
		foreach (string appKey in pending.ToArray()) {
			MCSWWW www = new MCSWWW(BRANELORServerUtil.instance.getURL_checkReward_crossshock(userKey, appKey));
			yield return StartCoroutine(BRANELORServerUtil.instance.coRequestWWW(www));
			if (www.wwwStatus == MCSWWW.WWW_STATUS.ok) {
				Hashtable r = (Hashtable)DorroRix.MiniJSON.jsonDecode(www.www.text);
				GameProgressManager.GetInstance().syncResult(r);
				if (r.getInt("rewarded") == 1) {
					pending.Remove(appKey);
					savePendingGames(pending);
				}
			}
		}
	}

	/// <summary>
	/// Kept as one comma-separated string, e.g. "com.example.a,com.example.b".
	/// </summary>
	List<string> getPendingGames() {
		List<string> pending = new List<string>();
		string saved = SecuredPlayerPrefs.GetString(kPendingGames, string.Empty);
		foreach (string key in saved.Split(',')) {
			if (key.Length > 0) pending.Add(key);
		}
		return pending;
	}

	void savePendingGames(List<string> pending) {
		SecuredPlayerPrefs.SetString(kPendingGames, string.Join(",", pending.ToArray()));
		SecuredPlayerPrefs.Save();
	}
}
