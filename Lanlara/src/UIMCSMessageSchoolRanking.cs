using UnityEngine;
using System.Collections;
using System.Text;

/// <summary>
/// Message box with the school ranking: the ranking of the player's own area (local) or the top
/// schools of the whole country (global), one line per school.
/// </summary>
public class UIMCSMessageSchoolRanking : UIMCSMessageBox {
	public enum RankingType {
		RANKING_LOCAL,
		RANKING_GLOBAL
	}

	public UILabel lblRanking;

	/// <summary>
	/// Loads the ranking, then waits like show() until a button closes the box. If the ranking
	/// cannot be loaded the box ends at once. The server lists the schools in rank order under
	/// "rankings", each with "school_name" and "score".
	/// </summary>
	public IEnumerator show(RankingType rankingType) {
		string url = rankingType == RankingType.RANKING_LOCAL ?
			BRANELORServerUtil.instance.getURL_school_local_ranking() :
			BRANELORServerUtil.instance.getURL_school_global_ranking();

		MCSWWW www = new MCSWWW(url);
		LanteZoTools.setLoading(true);
		yield return StartCoroutine(BRANELORServerUtil.instance.coRequestWWW(www));
		LanteZoTools.setLoading(false);

		if (www.wwwStatus != MCSWWW.WWW_STATUS.ok) {
			yield break;
		}

		Hashtable response = (Hashtable)DorroRix.MiniJSON.jsonDecode(www.www.text);
		ArrayList rankings = response["rankings"] as ArrayList;

		// e.g. the first line reads "1. Hana Middle School  12,500".
		StringBuilder lines = new StringBuilder();
		for (int i = 0; i < rankings.Count; i++) {
			Hashtable school = rankings[i] as Hashtable;
			lines.AppendFormat("{0}. {1}  {2}\n", i + 1, school["school_name"],
			                   int.Parse(school["score"].ToString()).ToString(AppConfig.kScoreFormat));
		}
		lblRanking.text = lines.ToString();

		yield return StartCoroutine(show());
	}
}
