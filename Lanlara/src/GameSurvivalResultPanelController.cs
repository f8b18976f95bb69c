/*
 * Shows the end-of-run results for survival mode. setGameResultInfo stores the result and clears
 * every label, then starts a coroutine. The coroutine plays a star animation chosen by kill count,
 * then counts up total score, coins and experience one after another with a looping sound. It then
 * fills in bonus rates and event titles, shows an ad placement and waits for the free gift flow.
 * The button handlers either offer a recording review or go on to home or a new survival run; the
 * reward handler swaps the reward buttons for the restart buttons once its dialog closes.
 */
using System.Collections;
using UnityEngine;

using DorroRix;

public class GameSurvivalResultPanelController : MCSUIEveryPlayResutBehavior
{
    #region Public members

    public UILabel coinScore;
    public UILabel expScore;
    public UILabel totalScore;
    public UILabel lblBonusScore;

    public UILabel expBonusRate;
    public UILabel coinBonusRate;
    public UILabel scoreBonusRate;

    public UILabel coinBonusTitle;
    public UILabel scoreBonusTitle;
    public UILabel expBonusTitle;

    public UILabel lblMissionResultTitle;

    public UIImageButton btnGameStart;

    public UnityEngine.Animator animaterStar;

    public UIPanel pnlClearedOnly;
    public UIPanel pnlBtnsRestart;
    public UIPanel pnlBtnsReward;

    public string gameEndPlacementId;

    //////////
    #endregion Public members

    public GameResultInfoSurvival result { get; set; } // holds the result passed by the caller

    void Start()
    {
    }

    /// <summary>
    /// Entry point for callers. The result must be stored before updateScoreResult runs, because
    /// the coroutine it starts reads result at every step.
    /// </summary>
    public void setGameResultInfo(GameResultInfoSurvival info)
    {
        result = info;
        updateScoreResult();
    }

    /// <summary>
    /// Labels are reset to zero or empty first, so nothing from an earlier showing is visible
    /// before the count-up reaches it.
    /// </summary>
    public void updateScoreResult()
    {
        totalScore.text = "0";
        coinScore.text = "0";
        expScore.text = "0";

        scoreBonusRate.text = string.Empty;
        coinBonusRate.text = string.Empty;
        expBonusRate.text = string.Empty;

        coinBonusTitle.text = string.Empty;
        scoreBonusTitle.text = string.Empty;
        expBonusTitle.text = string.Empty;

        // The bonus label is the sum of both bonuses with group separators. For example, 1000 and
        // 234 give 1,234 where the culture groups digits with commas.
        lblBonusScore.text = string.Format("{0:#,0}", result.ClearBonusScore + result.BonusScore);

        StartCoroutine(doAnimation());
    }

    IEnumerator doAnimation()
    {
        // Waits one frame, so the rest runs on a later frame after setGameResultInfo has returned.
        yield return null;
        handleExistingRecording();

        // Thresholds are strict: more than 300 kills plays star_03, 201 to 300 plays star_02, and
        // 101 to 200 plays star_01. Exactly 300 therefore plays star_02 and waits 1.0s, and 100 or
        // fewer plays no trigger and waits 0.2s.
        if (result.KillCnt > 300)
        {
            animaterStar.SetTrigger("star_03");
            yield return new WaitForSeconds(1.3f);
        }
        else if (result.KillCnt > 200)
        {
            animaterStar.SetTrigger("star_02");
            yield return new WaitForSeconds(1.0f);
        }
        else if (result.KillCnt > 100)
        {
            animaterStar.SetTrigger("star_01");
            yield return new WaitForSeconds(0.6f);
        }
        else
        {
            yield return new WaitForSeconds(0.2f);
        }

        // iTween calls OnTweenScore by name on this GameObject each frame with the interpolated
        // value, so renaming that method stops the label from updating. The 1.0s wait below
        // matches the tween, so the loop sound stops as the count finishes.
        iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", result.TotalScore, "time", 1.0f, "onupdate", "OnTweenScore"));
        AudioController.Play("sfx_money_count_lp");
        yield return new WaitForSeconds(1.0f);
        AudioController.Stop("sfx_money_count_lp");
        AudioController.Play("sfx_money_count_done");

        // Coins and then experience count up in turn, each for 0.5s with the same sound pattern.
        // Because each wait matches its tween, the three counts never overlap.
        iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", result.TotalCoin, "time", 0.5f, "onupdate", "OnTweenCoin"));
        AudioController.Play("sfx_money_count_lp");
        yield return new WaitForSeconds(0.5f);
        AudioController.Stop("sfx_money_count_lp");
        AudioController.Play("sfx_money_count_done");

        iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", result.TotalLevelScore, "time", 0.5f, "onupdate", "OnTweenExp"));
        AudioController.Play("sfx_money_count_lp");
        yield return new WaitForSeconds(0.5f);
        AudioController.Stop("sfx_money_count_lp");
        AudioController.Play("sfx_money_count_done");

        // The score rate is a fraction scaled to percent and rounded, so 0.25 shows as BONUS 25%.
        // The experience and coin values come through Hidden() and are shown as returned.
        scoreBonusRate.text = string.Format("BONUS {0:0}%", result.TotalBonusScoreRate * 100f);
        expBonusRate.text = string.Format("BONUS {0:0}%", result.ExtraExpPercent.Hidden());
        coinBonusRate.text = string.Format("BONUS {0}%", result.ExtraCoinPercent.Hidden());

        // Each event title appears only when that event is valid and its value is positive.
        // Otherwise the title is cleared, the same state updateScoreResult left it in.
        if (OS_SpotEventManager.instance.isEventValid("coins") && OS_SpotEventManager.instance.getSpotEventValue("coins") > 0)
        {
            coinBonusTitle.text = OS_SpotEventManager.instance.getSpotEventTitle("coins");
        }
        else
        {
            coinBonusTitle.text = string.Empty;
        }

        if (OS_SpotEventManager.instance.isEventValid("score") && OS_SpotEventManager.instance.getSpotEventValue("score") > 0)
        {
            scoreBonusTitle.text = OS_SpotEventManager.instance.getSpotEventTitle("score");
        }
        else
        {
            scoreBonusTitle.text = string.Empty;
        }

        if (OS_SpotEventManager.instance.isEventValid("exp") && OS_SpotEventManager.instance.getSpotEventValue("exp") > 0)
        {
            expBonusTitle.text = OS_SpotEventManager.instance.getSpotEventTitle("exp");
        }
        else
        {
            expBonusTitle.text = string.Empty;
        }

        // The ad placement is shown only after all counts and bonus texts are filled in.
        DorroRix.MonoSingletonBase<Lanlara.Util.BRANELORAdsPlacementManager>.instance.show(gameEndPlacementId, false);

        yield return null;

        // Waits for the whole free gift flow to finish, with single-frame yields on either side.
        yield return StartCoroutine(MonoSingletonBase<OSPlayerFreeGift>.instance.showIfAvailable(false, true));

        yield return null;
    }

    /// <summary>
    /// Tween callbacks: each plays a hit sound and writes the current value with the shared score
    /// format, once per frame of its tween.
    /// </summary>
    private void OnTweenExp(float amount)
    {
        AudioController.Play("sfx_hit");
        expScore.text = amount.ToString(AppConfig.kScoreFormat);
    }

    private void OnTweenCoin(float amount)
    {
        AudioController.Play("sfx_hit");
        coinScore.text = amount.ToString(AppConfig.kScoreFormat);
    }

    private void OnTweenScore(float amount)
    {
        AudioController.Play("sfx_hit");
        totalScore.text = amount.ToString(AppConfig.kScoreFormat);

    }

    /// <summary>
    /// Subscribes while enabled. OnDisable removes a new delegate for the same method, which works
    /// because delegate equality compares target and method.
    /// </summary>
    public void OnEnable()
    {
        KakaoManager.OnLogout += new System.Action(onLogout);
    }

    public void OnDisable()
    {
        KakaoManager.OnLogout -= new System.Action(onLogout);
    }

    public void onLogout()
    {
    }

    /// <summary>
    /// stopRecordingIfNeeded runs first in every case, so any recording ends before navigation. If
    /// a recording was stopped now or earlier, a prompt offers review. YES clears the flag, opens
    /// sharing and leaves this panel in place; NO goes home.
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
    /// Creates the reward panel from its resource name, waits for its show coroutine to complete
    /// and closes it. It then replaces the reward buttons with the restart buttons.
    /// </summary>
    IEnumerator onClickReward()
    {
        UIMCSMessageBox win =BRANELORSysUtil.createUI<UIMCSMessageBox>("panel gacha stage clear reward");

        yield return StartCoroutine(win.show());

        win.close();

        pnlBtnsRestart.gameObject.SetActive(true);
        pnlBtnsReward.gameObject.SetActive(false);
    }

    /// <summary>
    /// Uses the same recording check as onClickHome, but NO calls doGameReady rather than
    /// restarting. Only the path without a recording sets survival mode, picks a random survival
    /// stage and starts the game, in that order.
    /// </summary>
    IEnumerator onClickRestart()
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
            OS_TeamManager.instance.setStartModeSurvival();
            OS_LevelResourceManager.instance.pickRandomSurvivalStage();
            LanteZoManager.instance.onGameStart();

            yield return null;
        }
    }

    void postKakaoStory()
    {
        LanteZoManager.instance.doPostKakaoStory();
    }
}
