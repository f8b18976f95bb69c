/*
 * Runs a free single-card draw for a stage-clear reward on a message-box panel. Start shuffles
 * three cards and waits in ready_pick1; clicking one calls doPick, which hides the overlay and
 * starts coPick. coPick locks the cards, requests the reward for the current game id, keeps the
 * spinner up for at least 3.3 seconds, flips the picked card with the first result and shows an
 * alert naming the reward. On success it then removes the card and cancels the dialog; a failed
 * request cancels the dialog without a flip.
 */
using UnityEngine;
using System.Collections;

public class UIMCS_GachaStageClearReward : MonoBehaviour
{
    /// <summary>
    /// There is one pick only: ready_pick1 waits for a click, finish follows a successful request,
    /// and error cancels the dialog.
    /// </summary>
    public enum STATE { ready_pick1, finish, error }
    public GameObject fxSpin_nomalState;
    public GameObject fxSpin_runState;
    public GameObject fx_runEffect;
    public GameObject pnlOverlay;
    public Animator pick3_animator;
    public GameObject pnlLoading;

    public STATE state = STATE.ready_pick1;

    UIMCS_RewardCardPanel pickedCardPanel;
    /// <summary>
    /// Reward ids from the server. Only index 0 is read, for the picked card.
    /// </summary>
    ArrayList gacha_result;

    private void Awake()
    {

    }

    private void OnEnable()
    {
        AudioController.PlayMusic("bgm_home_02");
    }

    private void OnDisable()
    {
        AudioController.PlayMusic("bgm_home");
    }

    /// <summary>
    /// Activates the card set 0.2 seconds and one frame after hiding it, then shows the overlay and
    /// triggers the shuffle.
    /// </summary>
    IEnumerator Start()
    {
        gacha_result = new ArrayList();
        pnlLoading.SetActive(false);
        pnlOverlay.SetActive(false);
        fx_runEffect.SetActive(false);
        fxSpin_runState.SetActive(false);
        fxSpin_nomalState.SetActive(true);
        pick3_animator.gameObject.SetActive(false);

        yield return new WaitForSeconds(0.2f);
        pick3_animator.gameObject.SetActive(true);
        yield return null;
        AudioController.Play("sfx_card_3_shuffle");
        pnlOverlay.SetActive(true);
        pick3_animator.SetTrigger("pick");
        state = STATE.ready_pick1;
    }


    public void doPick()
    {
        if (state == STATE.ready_pick1)
        {
        }

        pnlOverlay.SetActive(false);
        GetComponent<UIMCSMessageBox>().btnNegative.gameObject.SetActive(false);
        // Looks for the reward panel among the children of the NGUI button whose click is being
        // handled.
        pickedCardPanel = UIButton.current.GetComponentInChildren<UIMCS_RewardCardPanel>();
        print("pickedCardPanel;" + pickedCardPanel);
        StartCoroutine(coPick());
    }

    IEnumerator coGetGacha_1()
    {
        // The request carries the current game id from GameProgressManager.
        MCSWWW www = new MCSWWW(BRANELORServerUtil.instance.getURL_get_stage_clear_reward(GameProgressManager.GetInstance().GameId));
        yield return StartCoroutine(BRANELORServerUtil.instance.coRequestWWW(www));

        if (www.wwwStatus == MCSWWW.WWW_STATUS.ok)
        {
            Hashtable result = (Hashtable)DorroRix.MiniJSON.jsonDecode(www.www.text);
            GameProgressManager.GetInstance().syncResult(result);
            gacha_result = result["gacha_stage_reward"] as ArrayList;
            print(gacha_result);
            // A successful response ends the draw; there is no second round.
            state = STATE.finish;
        }
        else
        {
            state = STATE.error;
        }
    }

    IEnumerator coPick()
    {
        AudioController.StopMusic(0.5f);
        AudioController.Play("sfx_card_gacha_run_effect");
        if (state == STATE.ready_pick1)
        {
            toggleCardTouch(pick3_animator.transform, false);
        }

        GetComponent<BRANELOR_Shakable>().shakeCamera(3f, Vector3.one * 5f);

        fx_runEffect.SetActive(true);
        fxSpin_runState.SetActive(true);

        float timer = Time.time;
        pnlLoading.SetActive(true);
        if (state == STATE.ready_pick1)
        {
            yield return StartCoroutine(coGetGacha_1());
        }

        // Pads the draw to 3.3 seconds of game time: a 0.5 second request waits another 2.8
        // seconds.
        timer = Time.time - timer;
        if (timer < 3.3f)
        {
            yield return new WaitForSeconds(3.3f - timer);
        }
        pnlLoading.SetActive(false);

        if (state == STATE.error)
        {
            GetComponent<UIMCSMessageBox>().cancelDialog();
            yield break;
        }

        AudioController.Play("sfx_commander_flip");

        pickedCardPanel.GetComponent<Animator>().SetTrigger("show_flip");
        // The reward panel takes only the reward id, with no inventory id.
        pickedCardPanel.setInfo(gacha_result[0].ToString());

        yield return new WaitForSeconds(0.5f);

        yield return StartCoroutine(coAlertPickedRewardInfo());

        AudioController.PlayMusic("bgm_home_02");

        // coGetGacha_1 sets finish on success and errors have already returned, so this branch
        // removes the card and closes the dialog.
        if (state == STATE.finish)
        {
            pickedCardPanel.GetComponent<Animator>().SetTrigger("remove_picked");
            yield return new WaitForSeconds(0.6f);
            GetComponent<UIMCSMessageBox>().cancelDialog();
        }
    }

    void toggleCardTouch(Transform cardholderTransform, bool enable)
    {
        foreach (BoxCollider c in cardholderTransform.GetComponentsInChildren<BoxCollider>())
        {
            c.enabled = enable;
        }
    }

    public void onClickBuyCoupon()
    {
        LanteZoManager.instance.openCommanderCouponShop();
    }

    IEnumerator coAlertPickedRewardInfo()
    {
        AudioController.Play("sfx_commander_picked_alert_popup");
        AudioController.Play("sfx_commander_picked");
        UIMCSMessageBox win = createAlertMsgBox(
            string.Empty
            , TextManager.GetText("STAGE_CLEAR_REWARD_PICKED_BODY").Replace("##", OS_RewardsManager.instance.getReward(gacha_result[0].ToString()).getRewardName())
            , string.Empty
            , TextManager.GetText("OK")
            );
        yield return StartCoroutine(win.show());
        win.close();
    }

    public UIMCSMessageBox createAlertMsgBox(string title, string body, string btnPositiveTitle, string btnNegativeTitle)
    {
        UIMCSMessageBox win = BRANELORSysUtil.createUI<UIMCSMessageBox>("panel small message box");
        win.setText(title
            , body
            , btnPositiveTitle
            , btnNegativeTitle
            , true);
        BRANELORSysUtil.playSafe("fx_home_msgbox");
        return win;
    }


    UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT b;
    /// <summary>
    /// Shows a yes/no box whose positive button carries the first commander second-pick price, and
    /// stores the answer in b.
    /// </summary>
    IEnumerator coConfirmSecondPick()
    {
        AudioController.Play("sfx_commander_2pick_coinfirm_popup");
        UIMCSMessageBox win = createAlertMsgBox(
            string.Empty
            , TextManager.GetText("CONFIRM_COMMANDER_SECOND_PICKED_BODY")
            , TextManager.GetText("YES")
            , TextManager.GetText("NO")
            );
        OS_PR_Price price = OS_Products.instance.commanderSecondPickPrices[0];
        win.btnPositive.GetComponent<UIMCS_TimedUpgradePriceBtn>().setPrice((GameProgressManager.PRICE_TYPE)System.Enum.Parse(typeof(GameProgressManager.PRICE_TYPE), price.buy_money_type), price.buy_price);
        yield return StartCoroutine(win.show());
        b = win.dialogResult;
        win.close();
    }
}
