/*
 * Shows the end-of-battle results for versus mode. setGameResultInfo stores the result, resets the
 * coin labels and victory or defeat panels, starts an animation coroutine, fills both player
 * profiles with unit and damage figures, and sets a rank-based title. The coroutine plays a star
 * animation chosen by Clear_rank, counts up coins, fills the coin bonus and shows an ad placement.
 * isFreeGiftShown keeps the free gift offer to at most once per panel: it runs after the animation
 * on defeat, or after the reward dialog otherwise. Button handlers offer a recording review before
 * going home or back to game ready.
 */
using System.Collections;
using UnityEngine;

using DorroRix;

public class GameVSResultPanelController : MCSUIEveryPlayResutBehavior {

	#region Public members
	public UILabel coinScore;
	public UILabel coinBonusRate;
	public UILabel coinBonusTitle;
	
	public UILabel lblMissionResultTitle;

	public UILabel lblBattleResultTitle;

	public UnityEngine.Animator animaterStar;

	public UIPanel pnlVictoryOnly;
	public UIPanel pnlLooseOnly;

	public UIPanel pnlBtnsRestart;
	public UIPanel pnlBtnsReward;

	public string gameEndPlacementId;

	public OS_PlayerProfilePanel profile_1p;
	public OS_PlayerProfilePanel profile_2p;

	public UILabel lbl1pSurvivalUnitCnt;
	public UILabel lbl1pDamageRate;

	public UILabel lbl2pSurvivalUnitCnt;
	public UILabel lbl2pDamageRate;

	//////////
	#endregion Public members
	
	bool isFreeGiftShown = false;

	public GameResultInfoVS result { get; set; } // holds the result passed by the caller
	
	/// <summary>
	/// Reads result, so setGameResultInfo must have run before this component's first frame. A
	/// victory shows the reward buttons first; a defeat goes straight to the restart buttons.
	/// </summary>
	void Start () 
	{
		if (result.IsVictory) {
			pnlBtnsRestart.gameObject.SetActive(false);
			pnlBtnsReward.gameObject.SetActive(true);
		} else {
			pnlBtnsRestart.gameObject.SetActive(true);
			pnlBtnsReward.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// The 1p slot holds the local player on victory and the opponent on defeat, and the 2p slot
	/// holds the other one. The opponent's level and progress are derived from its exp through
	/// OS_Player's helpers.
	/// </summary>
	void loadProfile()
	{
		if (result.IsVictory) {
			// player 1p
			profile_1p.setLevel (OS_Player.instance.level, OS_Player.instance.getNormalizedLevelVal());
			profile_1p.setProfile (OS_Player.instance.uid, OS_Player.instance.name, OS_Player.instance.profile_url);

			// player 2p
			float exp = OS_TeamManager.instance.other.exp;
			profile_2p.setLevel (OS_Player.instance.getPlayerLevelByExp (exp), OS_Player.instance.getPlayerLevelPerValByExp (exp));
			profile_2p.setProfile (OS_TeamManager.instance.other.uid, OS_TeamManager.instance.other.name, OS_TeamManager.instance.other.profile_url);

			// set survival counts.
            lbl1pSurvivalUnitCnt.text = string.Format("{0}/{1}", result.challenger.unit_remaining, result.challenger.unit_total);
            // Damage shown is the rounded share of hp lost: 30 remaining of 120 total gives 100 -
            // 25 = 75%. On victory the 1p lines use challenger figures and the 2p lines use
            // challengee figures.
            lbl1pDamageRate.text = string.Format("{0:0}%", 100f - (result.challenger.hp_remaining * 100f / result.challenger.hp_total));

            lbl2pSurvivalUnitCnt.text = string.Format("{0}/{1}", result.challengee.unit_remaining, result.challengee.unit_total);
            lbl2pDamageRate.text = string.Format("{0:0}%", 100f - (result.challengee.hp_remaining * 100f / result.challengee.hp_total));
		} else {
			// player 2p
			profile_2p.setLevel (OS_Player.instance.level, OS_Player.instance.getNormalizedLevelVal());
			profile_2p.setProfile (OS_Player.instance.uid, OS_Player.instance.name, OS_Player.instance.profile_url);
			float exp = OS_TeamManager.instance.other.exp;
			profile_1p.setLevel (OS_Player.instance.getPlayerLevelByExp (exp), OS_Player.instance.getPlayerLevelPerValByExp (exp));
			profile_1p.setProfile (OS_TeamManager.instance.other.uid, OS_TeamManager.instance.other.name, OS_TeamManager.instance.other.profile_url);

			// set survival counts.
			lbl1pSurvivalUnitCnt.text = string.Format ("{0}/{1}", result.challengee.unit_remaining, result.challengee.unit_total);
			// On defeat the pairing flips: the 1p lines show challengee figures and the 2p lines
			// show challenger figures, swapped along with the profiles.
			lbl1pDamageRate.text = string.Format("{0:0}%", 100f - (result.challengee.hp_remaining * 100f / result.challengee.hp_total));

			lbl2pSurvivalUnitCnt.text = string.Format ("{0}/{1}", result.challenger.unit_remaining, result.challenger.unit_total);
			lbl2pDamageRate.text = string.Format("{0:0}%", 100f - (result.challenger.hp_remaining * 100f / result.challenger.hp_total));
		}
	}

	/// <summary>
	/// updateScoreResult only starts a coroutine whose first step waits a frame. So the profiles
	/// and title set below are in place before the star animation begins.
	/// </summary>
	public void setGameResultInfo(GameResultInfoVS info)
	{
		result = info;
		updateScoreResult();

		loadProfile();

		// The title comes from a text key built from the rank; Clear_rank 2 looks up
		// VS_BATTLE_RESULT_TITLE_2.
		this.lblBattleResultTitle.text = TextManager.GetText("VS_BATTLE_RESULT_TITLE_" + result.Clear_rank.ToString());
	}

	public void updateScoreResult()
	{
		coinScore.text = "0";
		coinBonusRate.text = string.Empty;

		coinBonusTitle.text = string.Empty;

		// Exactly one of the victory-only and defeat-only panels is left active.
		this.lblMissionResultTitle.text = result.IsVictory ? "VICTORY" : "DEFEATED";

		pnlVictoryOnly.gameObject.SetActive (result.IsVictory);
		pnlLooseOnly.gameObject.SetActive (!result.IsVictory);

		StartCoroutine(doAnimation());
	}

	IEnumerator doAnimation()
	{
		yield return null;
		handleExistingRecording();

		// Rank picks the star trigger and the wait before counting. Ranks 3, 2 and 1 play star_03,
		// star_02 and star_01 with waits of 1.3s, 1.0s and 0.6s. Any other rank plays no trigger
		// and waits 0.2s.
		if (result.Clear_rank == 3)
		{
			animaterStar.SetTrigger("star_03");
			yield return new WaitForSeconds(1.3f);
		}
		else if (result.Clear_rank == 2)
		{
			animaterStar.SetTrigger("star_02");
			yield return new WaitForSeconds(1.0f);
		}
		else if (result.Clear_rank == 1)
		{
			animaterStar.SetTrigger("star_01");
			yield return new WaitForSeconds(0.6f);
		}
		else 
		{
			yield return new WaitForSeconds(0.2f);
		}

		// iTween calls OnTweenCoin by name every frame. The 0.5s wait matches the tween, so the
		// loop sound ends with the count.
		iTween.ValueTo (gameObject, iTween.Hash("from", 0, "to", result.TotalCoin, "time", 0.5f, "onupdate", "OnTweenCoin"));
		AudioController.Play("sfx_money_count_lp");
		yield return new WaitForSeconds(0.5f);
		AudioController.Stop("sfx_money_count_lp");
		AudioController.Play("sfx_money_count_done");

		// The coin event title is shown only for a valid event with a positive value.
		if (OS_SpotEventManager.instance.isEventValid("coins") && OS_SpotEventManager.instance.getSpotEventValue("coins") > 0)
		{
			coinBonusTitle.text = OS_SpotEventManager.instance.getSpotEventTitle("coins");
		}
		else
		{
			coinBonusTitle.text = string.Empty;
		}
		
		coinBonusRate.text = string.Format("BONUS {0}%", result.ExtraCoinPercent.Hidden());

        DorroRix.MonoSingletonBase<Lanlara.Util.BRANELORAdsPlacementManager>.instance.show(gameEndPlacementId, false);

		// On victory the gift is left for onClickReward. On defeat it runs here once and sets the
		// flag.
		if (!result.IsVictory && !isFreeGiftShown)
		{
			yield return null;
			yield return StartCoroutine(MonoSingletonBase<OSPlayerFreeGift>.instance.showIfAvailable(false, true));
			yield return null;
			isFreeGiftShown = true;
		}

	}

	private void OnTweenCoin(float amount)
	{
		AudioController.Play("sfx_hit");
		coinScore.text = amount.ToString(AppConfig.kScoreFormat);
	}

	/// <summary>
	/// Subscribes while enabled. Removal in OnDisable uses a new delegate, which matches because
	/// delegate equality compares target and method.
	/// </summary>
	public void OnEnable () 
	{
		KakaoManager.OnLogout += new System.Action(onLogout);
    }
	 
	public void OnDisable () 
	{
		KakaoManager.OnLogout -= new System.Action(onLogout);
    }
	
	public void onLogout()
	{
	}
	
	/// <summary>
	/// stopRecordingIfNeeded always runs first. A recording stopped now or earlier leads to a
	/// review prompt: YES opens sharing and stays on this panel, NO goes home.
	/// </summary>
	void onClickHome()
	{
		bool shouldStopRecording = stopRecordingIfNeeded();

		if (recordForceStopped || shouldStopRecording)
		{
			StartCoroutine(LanteZoManager.instance.confirm("Review your recording", "You have recording you might want to share. Do you want to review it?", ()=>
			{
				recordForceStopped = false;
				Everyplay.ShowSharingModal();
			}, () => {LoadSceneManager.LoadLevel("home");}, "YES", "NO"));
		}
		else
		{
			LoadSceneManager.LoadLevel("home");
		}
	}
	
	/// <summary>
	/// Opens the reward panel by resource name and waits for it to finish before closing it. It
	/// then offers the free gift if the defeat path has not already done so, and finally swaps the
	/// reward buttons for the restart buttons.
	/// </summary>
	IEnumerator onClickReward()
	{
		UIMCSMessageBox win =BRANELORSysUtil.createUI<UIMCSMessageBox>("panel gacha stage clear reward");
		
		yield return StartCoroutine(win.show());
		
		win.close();

		if (!isFreeGiftShown)
		{
			yield return null;
			yield return StartCoroutine(MonoSingletonBase<OSPlayerFreeGift>.instance.showIfAvailable(false, true));
			yield return null;
			isFreeGiftShown = true;
		}

		pnlBtnsRestart.gameObject.SetActive(true);
		pnlBtnsReward.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Uses the same recording check as onClickHome. Both the NO answer and the path without a
	/// recording end in doGameReady.
	/// </summary>
	void onClickGameReady()
	{
		bool shouldStopRecording = stopRecordingIfNeeded();

		if (recordForceStopped || shouldStopRecording)
		{
			StartCoroutine(LanteZoManager.instance.confirm("Review your recording", "You have recording you might want to share. Do you want to review it?", ()=>
			{
				recordForceStopped = false;
				Everyplay.ShowSharingModal();
			}, () => {LanteZoManager.instance.doGameReady();}, "YES", "NO"));
		}
		else
		{
			LanteZoManager.instance.doGameReady();
		}
	}
	
	void postKakaoStory()
	{
		LanteZoManager.instance.doPostKakaoStory();
	}
}
