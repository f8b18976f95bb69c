/*
 * Holds one leaderboard as a list of user ids in ranking order plus a dictionary from id to user,
 * and builds user objects from server hashtables. AddEntry appends to both, so the list order is
 * the ranking order. Adding an id twice makes Dictionary.Add throw after the id has already been
 * appended to the list. The static instance and both collections are created in Awake.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DorroRix;


public class BRANELORLeaderboard : MonoBehaviour
{
	public static BRANELORLeaderboard instance;

	public List<string> rankings;
	public Dictionary<string, BRANELORSocialUser> users;

	public void Awake()
	{
		instance = this;
		rankings = new List<string>();
		users = new Dictionary<string, BRANELORSocialUser>();
	}

	public void clear()
	{
		rankings.Clear();
		users.Clear();
	}

	/// <summary>
	/// Throws KeyNotFoundException for an id that was never added.
	/// </summary>
	public BRANELORSocialUser getUser(string id)
	{
		return users[id];
	}

	public void AddEntry(BRANELORSocialUser user)
	{
		rankings.Add(user.id);
		users.Add(user.id, user);
	}

	/// <summary>
	/// rankingIndex is zero-based, and an out-of-range index throws ArgumentOutOfRangeException.
	/// </summary>
	public BRANELORSocialUser getUser(int rankingIndex)
	{
		return users[rankings[rankingIndex]];
	}

	public bool isAppFriend(string id)
	{
		return BRANELORFacebookManager.instance.app_friends.ContainsKey(id);
	}

	/// <summary>
	/// Returns the 1-based position of the first entry whose score the new score ties or beats,
	/// which assumes descending order. With scores 900, 500 and 100, newScore 500 gives 2 and
	/// newScore 50 gives 4. An empty list gives 1.
	/// </summary>
	public int getEstimationRankingPosition(int newScore)
	{
		for(int i=0; i<rankings.Count; i++) {
			if(newScore >= getUser(i).score)
				return i + 1;
		}
		return rankings.Count + 1;
	}

	/// <summary>
	/// Required fields are parsed with int.Parse or float.Parse, so a missing or non-numeric value
	/// throws. Absent optional counters fall back to -1 for clear_rank and 0 for the others.
	/// </summary>
	public BRANELORSocialUser getSocialUser(Hashtable leaderboard, int ranking)
	{
		string id = leaderboard["uid"] as string;
		int reputationScore = int.Parse(leaderboard["reputation_score"].ToString());
		bool allowSendTicket = int.Parse(leaderboard["allow_send_ticket"].ToString()) > 0;
		// Message blocking is checked only for Facebook logins and counts as not blocked for any
		// other login type.
		bool messageBlocked = OS_LoginManager.instance.activeSession.loginType == OS_LoginManager.LOGIN_TYPE.facebook
			? BRANELORFacebookManager.instance.getMessageBlocked(id) : false;
		int score = int.Parse(leaderboard["best_score"].ToString());
		// score, highscore and bestScore are all read from best_score.
		int highscore = int.Parse(leaderboard["best_score"].ToString());
		int bestScore = int.Parse(leaderboard["best_score"].ToString());
		string commanderId = leaderboard["commander_id"].ToString();
		float exp = float.Parse(leaderboard["exp"] as string, System.Globalization.CultureInfo.InvariantCulture);
		float specialLevel = float.Parse(leaderboard["special_level"] as string, System.Globalization.CultureInfo.InvariantCulture);
		int clearRank = leaderboard["clear_rank"] != null ? int.Parse(leaderboard["clear_rank"] as string) : -1;
		int killCnt = leaderboard["kill_cnt"] != null ? int.Parse(leaderboard["kill_cnt"] as string) : 0;
		int distance = leaderboard["distance"] != null ? int.Parse(leaderboard["distance"] as string) : 0;
		int totalBattleCnt = leaderboard["total_battle_cnt"] != null ? int.Parse(leaderboard["total_battle_cnt"] as string) : 0;
		int winCnt = leaderboard["win_cnt"] != null ? int.Parse(leaderboard["win_cnt"] as string) : 0;
		int battlePoint = leaderboard["battle_point"] != null ? int.Parse(leaderboard["battle_point"] as string) : 0;
		// The nickname and thumbnail URL are URL-unescaped before being passed to
		// BRANELORCryptography.Decrypt.
		string nickName = BRANELORCryptography.Decrypt(WWW.UnEscapeURL(leaderboard["nick_name"] as string), true);
		string thumbUrl = BRANELORCryptography.Decrypt(WWW.UnEscapeURL(leaderboard["thumb_url"] as string), true);
		// A ticket can be sent only when the server allows it and messages are not blocked.
		bool canSendTicket = allowSendTicket && !messageBlocked;

		return new BRANELORSocialUser(id, ranking, nickName, thumbUrl, score, highscore, bestScore, reputationScore, commanderId,
			exp, specialLevel, clearRank, killCnt, distance, totalBattleCnt, winCnt, battlePoint, canSendTicket);
	}

}
