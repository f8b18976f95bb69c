using System.Collections;
using UnityEngine;

using DorroRix;

/// <summary>
/// Result screen for a run: shows the distance run and the kills, then counts up score, coins and
/// experience before showing bonuses, an ad and the free gift.
/// </summary>
public class GameRunResultPanelController : MCSUIEveryPlayResutBehavior
{
    #region Public members

    public UILabel coinScore;
    public UILabel expScore;
    public UILabel totalScore;

    public UILabel lblDistance;
    public UILabel lblKillCnt;

    public UILabel expBonusRate;
    public UILabel coinBonusRate;
    public UILabel scoreBonusRate;

    public UILabel coinBonusTitle;
    public UILabel scoreBonusTitle;
    public UILabel expBonusTitle;

    public string gameEndPlacementId;

    //////////
    #endregion Public members

    public GameResultInfoRun result { get; set; } // holds the result passed by the caller

    /// <summary>
    /// Must be called after the serialized labels are wired, since it immediately resets them and
    /// starts the reveal coroutine.
    /// </summary>
    public void setGameResultInfo(GameResultInfoRun info)
    {
        result = info;
        updateScoreResult();
    }

    /// <summary>
    /// Distance is shown in whole metres, e.g. 1234.6 reads "1,235m".
    /// </summary>
    public void updateScoreResult()
    {
        totalScore.text = "0";
        coinScore.text = "0";
        expScore.text = "0";

        lblDistance.text = string.Format("{0:#,0}m", result.Distance);
        lblKillCnt.text = result.KillCnt.ToString(AppConfig.kScoreFormat);

        scoreBonusRate.text = string.Empty;
        coinBonusRate.text = string.Empty;
        expBonusRate.text = string.Empty;

        coinBonusTitle.text = string.Empty;
        scoreBonusTitle.text = string.Empty;
        expBonusTitle.text = string.Empty;

        StartCoroutine(doAnimation());
    }

    IEnumerator doAnimation()
    {
        // Waits one frame so the panel is fully active before recording state is touched.
        yield return null;
        handleExistingRecording();

        // Each count-up runs for the same time as the wait after it, so the looping count sound
        // stops when the number reaches its final value.
        iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", result.TotalScore, "time", 1.0f, "onupdate", "OnTweenScore"));
        AudioController.Play("sfx_money_count_lp");
        yield return new WaitForSeconds(1.0f);
        AudioController.Stop("sfx_money_count_lp");
        AudioController.Play("sfx_money_count_done");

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

        // The score bonus is a fraction, so it is scaled by 100 here; the coin and exp percents
        // are already in percent units.
        scoreBonusRate.text = string.Format("BONUS {0:0}%", result.TotalBonusScoreRate * 100f);
        expBonusRate.text = string.Format("BONUS {0:0}%", result.ExtraExpPercent.Hidden());
        coinBonusRate.text = string.Format("BONUS {0}%", result.ExtraCoinPercent.Hidden());

        coinBonusTitle.text = getSpotEventTitle("coins");
        scoreBonusTitle.text = getSpotEventTitle("score");
        expBonusTitle.text = getSpotEventTitle("exp");

        DorroRix.MonoSingletonBase<Lanlara.Util.BRANELORAdsPlacementManager>.instance.show(gameEndPlacementId, false);

        yield return null;

        yield return StartCoroutine(MonoSingletonBase<OSPlayerFreeGift>.instance.showIfAvailable(false, true));

        yield return null;
    }

    /// <summary>
    /// A bonus title shows only while its spot event is valid and its value is positive.
    /// </summary>
    string getSpotEventTitle(string eventKey)
    {
        if (OS_SpotEventManager.instance.isEventValid(eventKey) && OS_SpotEventManager.instance.getSpotEventValue(eventKey) > 0)
        {
            return OS_SpotEventManager.instance.getSpotEventTitle(eventKey);
        }
        return string.Empty;
    }

    /// <summary>
    /// Called by iTween through its "onupdate" name.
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

    void onClickHome()
    {
        // If a recording exists, the player is offered the sharing modal first; choosing NO
        // continues to the home scene.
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
            OS_TeamManager.instance.setStartModeRun();
            LanteZoManager.instance.onGameStart();

            yield return null;
        }
    }
}
