/*
 * Shows a versus-mode opponent. It asks the server for the opponent's teams, stores them in
 * OS_TeamManager, fills the profile panel and labels, and rates the matchup. Start must run first,
 * because it loads searchPrice, which both peek paths read for the product id and the cost. A
 * targeted retrieve and a paid peek both end by setting isOpponentReady. When the result is shown,
 * both also compare average unit strength through getOppenetRetrievedInfo. A failed request
 * changes nothing, so isOpponentReady keeps its previous value.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class OS_VSOpponentPanel : MonoBehaviour {
	public OS_PlayerProfilePanel playerProfilePanel;
	public UIMCS_TimedUpgradePriceBtn btnPeek;
	/// <summary>
	/// Price of the first vs search product, set in Start. Its money type and price drive the
	/// budget check, the button label and the peek request.
	/// </summary>
	OS_PR_Price searchPrice;
	public UILabel lblLevel;
	public UILabel lblUnitCnt;
	public UILabel lblWinRate;
	public UILabel lblEstimatePower;

	/// <summary>
	/// Set true only after a successful response has been stored in OS_TeamManager. Only Start sets
	/// it back to false.
	/// </summary>
	public bool isOpponentReady;
	// Use this for initialization
	void Start () {
		isOpponentReady = false;
		// Only index 0 of vsSearchPrices is used, so every peek costs this one product.
		searchPrice = OS_Products.instance.vsSearchPrices [0];
		// The first-time label stays until a successful shown retrieve switches it to
		// PICK_VS_MORE.
		btnPeek.setPrice (searchPrice.buy_money_type, searchPrice.buy_price, TextManager.GetText ("PICK_VS_FIRST_TIME"), string.Empty);
	}

	public void retrieve_targeted_opponent(string target_uid) {
		StartCoroutine (coRetrieveVSInfo (target_uid, true));
	}

	/// <summary>
	/// Fetches one given opponent. Unlike the click path, it never checks or spends budget. It
	/// fills the stat labels whenever the request succeeds, even when showResult is false.
	/// </summary>
	public IEnumerator coRetrieveVSInfo(string target_uid, bool showResult) {
		MCSWWW www = new MCSWWW (BRANELORServerUtil.instance.getURL_retrieve_vs_opponent(target_uid));
		// The loading overlay covers the whole request and is cleared before the status check, so
		// it also goes away on failure.
		LanteZoTools.setLoading (true);
		yield return StartCoroutine (BRANELORServerUtil.instance.coRequestWWW (www));
		LanteZoTools.setLoading (false);
		if (www.wwwStatus == MCSWWW.WWW_STATUS.ok) {
			Hashtable r = (Hashtable)DorroRix.MiniJSON.jsonDecode (www.www.text);
			// The whole response goes to GameProgressManager first; only its vs_teams part is read
			// here.
			GameProgressManager.GetInstance ().syncResult (r);
			Hashtable teams = r ["vs_teams"] as Hashtable;
			Hashtable user = teams ["user"] as Hashtable;
			ArrayList commanders = teams ["commanders"] as ArrayList;
			ArrayList units = teams ["units"] as ArrayList;
			if (showResult) {
				// Name and profile URL arrive encrypted and are decrypted before display; the uid
				// is shown as given.
				playerProfilePanel.setProfile (user ["uid"].ToString (), BRANELORCryptography.Decrypt (user ["name"].ToString (), true), BRANELORCryptography.Decrypt (user ["profile_url"].ToString (), true));
				// reputation_score is treated as experience and turned into a level and that
				// level's progress value.
				float userExp = float.Parse(user ["reputation_score"].ToString ());
				playerProfilePanel.setLevel (OS_Player.instance.getPlayerLevelByExp (userExp), OS_Player.instance.getPlayerLevelPerValByExp (userExp));
				btnPeek.setPrice (searchPrice.buy_money_type, searchPrice.buy_price, TextManager.GetText ("PICK_VS_MORE"), string.Empty);
				lblLevel.text = string.Empty;
			}

			// The opponent team is stored before isOpponentReady becomes true.
			OS_TeamManager.instance.syncOpponent (teams);		

			isOpponentReady = true;
			OS_VsOppenentReterievedInfo opponent_info  = getOppenetRetrievedInfo (teams);
			lblLevel.text = string.Empty;
			lblUnitCnt.text = opponent_info.unitCount.ToString ();
			// WIN_RATE_TITLE receives total battles as {0} and wins as {1}.
			lblWinRate.text = string.Format (TextManager.GetText ("WIN_RATE_TITLE"), opponent_info.totalBattleCount, opponent_info.winBattleCount);
			// Bands by estimation, which is the own average minus the opponent's: above 3 gives
			// G3, above 1.5 G2, 0 or more G1, above -1.5 L1, above -3 L2, and anything else L3.
			// For example, 3.0 gives G2 and -1.5 gives L2. A NaN estimation fails every test and
			// lands on L3.
			if (opponent_info.estimation > 3.0f) {
				lblEstimatePower.text = TextManager.GetText ("VS_ESTIMATION_TITLE_ME_G3");
			} else if (opponent_info.estimation > 1.5f) {
				lblEstimatePower.text = TextManager.GetText ("VS_ESTIMATION_TITLE_ME_G2");
			} else if (opponent_info.estimation >= 0.0f) {
				lblEstimatePower.text = TextManager.GetText ("VS_ESTIMATION_TITLE_ME_G1");
			} else if (opponent_info.estimation > -1.5f) {
				lblEstimatePower.text = TextManager.GetText ("VS_ESTIMATION_TITLE_ME_L1");
			} else if (opponent_info.estimation > -3.0f) {
				lblEstimatePower.text = TextManager.GetText ("VS_ESTIMATION_TITLE_ME_L2");
			} else {
				lblEstimatePower.text = TextManager.GetText ("VS_ESTIMATION_TITLE_ME_L3");
			}
		}

	}

	/// <summary>
	/// StartCoroutine runs the coroutine up to its first yield before isRevenge is cleared, so the
	/// budget check and the request start happen first.
	/// </summary>
	public void onClickRetrieveVSInfo() {
		StartCoroutine (coOnClickRetrieveVSInfo (true));
		OS_TeamManager.instance.isRevenge = false;
	}

	/// <summary>
	/// showResult doubles as the charge flag. True checks the budget locally, sends a charged peek
	/// and fills the UI. False sends an uncharged peek and only stores the opponent.
	/// </summary>
	public IEnumerator coOnClickRetrieveVSInfo(bool showResult) {
		bool charge = showResult;
		if (charge) {
			// Budget is checked on the client before any request is sent; the request then carries
			// the product id and the charge flag.
			if (LanteZoManager.instance.hasEnoughBudget (searchPrice.buy_price, BRANELORSysUtil.ToPriceType(searchPrice.buy_money_type))) {
				MCSWWW www = new MCSWWW (BRANELORServerUtil.instance.getURL_peek_vs_opponent (searchPrice.pr_id, charge));
				LanteZoTools.setLoading (true);
				yield return StartCoroutine (BRANELORServerUtil.instance.coRequestWWW (www));
				LanteZoTools.setLoading (false);
				if (www.wwwStatus == MCSWWW.WWW_STATUS.ok) {
					Hashtable r = (Hashtable)DorroRix.MiniJSON.jsonDecode (www.www.text);
					GameProgressManager.GetInstance ().syncResult (r);
					Hashtable teams = r ["vs_teams"] as Hashtable;
					Hashtable user = teams ["user"] as Hashtable;
					ArrayList commanders = teams ["commanders"] as ArrayList;
					ArrayList units = teams ["units"] as ArrayList;

					OS_TeamManager.instance.syncOpponent (teams);

					isOpponentReady = true;
					// Always true in this branch, since charge equals showResult.
					if (showResult) {
						playerProfilePanel.setProfile (user ["uid"].ToString (), BRANELORCryptography.Decrypt (user ["name"].ToString (), true), BRANELORCryptography.Decrypt (user ["profile_url"].ToString (), true));
						float userExp = float.Parse (user ["reputation_score"].ToString ());						
						playerProfilePanel.setLevel (OS_Player.instance.getPlayerLevelByExp (userExp), OS_Player.instance.getPlayerLevelPerValByExp (userExp));
						btnPeek.setPrice (searchPrice.buy_money_type, searchPrice.buy_price, TextManager.GetText ("PICK_VS_MORE"), string.Empty);
						OS_VsOppenentReterievedInfo opponent_info  = getOppenetRetrievedInfo (teams);

						lblLevel.text = string.Empty;
						lblUnitCnt.text = opponent_info.unitCount.ToString ();
						lblWinRate.text = string.Format (TextManager.GetText ("WIN_RATE_TITLE"), opponent_info.totalBattleCount, opponent_info.winBattleCount);
						// Same estimation bands as in coRetrieveVSInfo.
						if (opponent_info.estimation > 3.0f) {
							lblEstimatePower.text = TextManager.GetText ("VS_ESTIMATION_TITLE_ME_G3");
						} else if (opponent_info.estimation > 1.5f) {
							lblEstimatePower.text = TextManager.GetText ("VS_ESTIMATION_TITLE_ME_G2");
						} else if (opponent_info.estimation >= 0.0f) {
							lblEstimatePower.text = TextManager.GetText ("VS_ESTIMATION_TITLE_ME_G1");
						} else if (opponent_info.estimation > -1.5f) {
							lblEstimatePower.text = TextManager.GetText ("VS_ESTIMATION_TITLE_ME_L1");
						} else if (opponent_info.estimation > -3.0f) {
							lblEstimatePower.text = TextManager.GetText ("VS_ESTIMATION_TITLE_ME_L2");
						} else {
							lblEstimatePower.text = TextManager.GetText ("VS_ESTIMATION_TITLE_ME_L3");
						}

					}
				}
			} else {
				// Not enough budget for this money type: a yes/no box explains the shortfall, and
				// yes opens the shop for that money type. No request is sent.
				UIMCSMessageBox box = LanteZoTools.createMsgBox (LanteZoManager.instance.notEnoughBudgetTitle (BRANELORSysUtil.ToPriceType(searchPrice.buy_money_type)), LanteZoManager.instance.notEnoughBudgetConfirmMessage (BRANELORSysUtil.ToPriceType(searchPrice.buy_money_type)), TextManager.GetText ("YES"), TextManager.GetText ("NO"));
				yield return StartCoroutine (box.show ());
				UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT b = box.dialogResult;
				box.close ();
				if (b == UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT.positive) {
					LanteZoManager.instance.openBudgetShop (BRANELORSysUtil.ToPriceType(searchPrice.buy_money_type));
				}
			}				
		}
		else {					
			// Uncharged path: there is no budget check and no UI change beyond the loading
			// overlay, only the opponent store and isOpponentReady.
			MCSWWW www = new MCSWWW (BRANELORServerUtil.instance.getURL_peek_vs_opponent (searchPrice.pr_id, charge));
			LanteZoTools.setLoading (true);
			yield return StartCoroutine (BRANELORServerUtil.instance.coRequestWWW (www));
			LanteZoTools.setLoading (false);
			if (www.wwwStatus == MCSWWW.WWW_STATUS.ok) {
				Hashtable r = (Hashtable)DorroRix.MiniJSON.jsonDecode (www.www.text);
				GameProgressManager.GetInstance ().syncResult (r);
				Hashtable teams = r ["vs_teams"] as Hashtable;
				Hashtable user = teams ["user"] as Hashtable;
				ArrayList commanders = teams ["commanders"] as ArrayList;
				ArrayList units = teams ["units"] as ArrayList;

				OS_TeamManager.instance.syncOpponent (teams);
				isOpponentReady = true;
			}
		}
				
	}

	/// <summary>
	/// Rates each team by a weighted average per unit. Each commander counts as one unit weighted
	/// by its special_level, and each unit stack adds its overall level times its count. Example:
	/// one commander at 4 and a stack of 3 units at overall 2 gives (4 + 3·2) / 4 = 2.5. The same
	/// is done for my_team, and estimation is the own average minus the opponent's, so a positive
	/// value means the local team is stronger on average.
	/// </summary>
	public OS_VsOppenentReterievedInfo getOppenetRetrievedInfo(Hashtable teams) {
		Hashtable user = teams ["user"] as Hashtable;
		ArrayList commanders = teams ["commanders"] as ArrayList;
		ArrayList units = teams ["units"] as ArrayList;
		int unitCount = 0;
		float averageOverall = 0.0f;
		for (int i = 0; i < commanders.Count; i++) {
			Hashtable data = commanders [i] as Hashtable;
			// special_level is read with as string and parsed with the invariant culture, so it
			// must arrive as a string.
			averageOverall += float.Parse (data["special_level"] as string, System.Globalization.CultureInfo.InvariantCulture);
			unitCount++;
		}
		for (int j = 0; j < units.Count; j++) {
			Hashtable data = units [j] as Hashtable;
			int count = int.Parse (data ["unit_count"].ToString ());
			print ("unit:" + data ["unit_id"].ToString () + "/" + count.ToString ());
			unitCount += count;
			OS_UnitLevel level = new OS_UnitLevel ();
			level.aAttackPowerLevel = int.Parse (data["level_attack_power"].ToString ());
			level.aMovingSpeedLevel = int.Parse (data ["level_moving_speed"].ToString ());
			level.aDeffenseLevel = int.Parse (data ["level_defense"].ToString ());
			level.aAttackRangeLevel = int.Parse (data ["level_attack_range"].ToString ());
			level.aFireSpeedLevel = int.Parse (data ["level_fire_speed"].ToString ());
			averageOverall += OS_GameUtil.getOverallLevel (level) * count;
		}
		print ("average_overall"+ averageOverall);
		// With no commanders and no units this is 0/0, which in float math gives NaN.
		averageOverall /= unitCount;
		print ("opponent average overall"+ averageOverall);

		float mine_average = 0.0f;
		int mineUnitCount = 0;
		// The local side comes from OS_TeamManager.my_team, not from the response.
		foreach (OS_TeamMemberCommander com in OS_TeamManager.instance.my_team.commanders) {
			print ("com" + com.commander_id + " /" + com.special_level);
			mine_average += com.special_level;
			mineUnitCount++;
		}
		foreach (OS_TeamMemberUnit u in OS_TeamManager.instance.my_team.units) {
			mine_average += OS_GameUtil.getOverallLevel (u.level)*u.count;
			mineUnitCount += u.count;
		}
		print ("my_average_overall" + mine_average);
		mine_average /= mineUnitCount;
		print ("my_average_overall" + mine_average);
		OS_VsOppenentReterievedInfo info = new  OS_VsOppenentReterievedInfo();
		info.unitCount = unitCount;
		// Win and battle counts are also read with as string, so they parse only when the decoded
		// values are strings.
		info.winBattleCount = int.Parse (user ["win_cnt"] as string);
		info.totalBattleCount= int.Parse (user ["total_battle_cnt"] as string);
		info.estimation = mine_average - averageOverall;
		return info;
	}



}
