/*
 * Runs a paid commander card draw as a coroutine-driven state machine on a message-box panel.
 * Start shuffles three cards and waits in ready_pick1; a card click calls doPick, which checks the
 * coupon count and starts coPick. coPick locks the cards, fetches the draw through coGetGacha_1,
 * keeps the spinner up for at least 3.3 seconds, flips the picked card and shows an alert. When
 * the server returns three or more results, it reveals the other cards and offers a priced second
 * pick; accepting reshuffles two cards into ready_pick2, and the next click runs coPick again with
 * coGetGacha_2. Errors and declines cancel the dialog.
 */
using UnityEngine;
using System.Collections;

public class UIMCS_GachaCommander : MonoBehaviour
{
    /// <summary>
    /// The state tells coPick which request to send and what follows the flip: ready_pick1 and
    /// ready_pick2 wait for a click, can_pick2 offers a second pick, and finish and error end the
    /// dialog.
    /// </summary>
    public enum STATE { ready_pick1, can_pick2, ready_pick2, finish, error }
    public GameObject fxSpin_nomalState;
    public GameObject fxSpin_runState;
    public GameObject fx_runEffect;
    public GameObject pnlOverlay;
    public Animator pick3_animator;
    public Animator pick2_animator;
    public GameObject pnlLoading;

    /// <summary>
    /// Start sets this to ready_pick1 again. doPick and coPick read it to choose between the coupon
    /// check and the price check, and between the two server calls.
    /// </summary>
    public STATE state = STATE.ready_pick1;

    /// <summary>
    /// This is the card under the clicked button. It receives the first result and is skipped when
    /// the unchosen cards are filled.
    /// </summary>
    UIMCS_CommanderCardPanel pickedCardPanel;
    /// <summary>
    /// Holds the server's card ids. Index 0 belongs to the picked card and later entries go to
    /// unchosen cards. Each request replaces the list, and the second request is built from the
    /// first round's list.
    /// </summary>
    ArrayList gacha_result;
    /// <summary>
    /// Inventory id from the latest response. Only the picked card receives it.
    /// </summary>
    string newInventoryId = string.Empty;

    private void Awake()
    {
        
    }
    
    private void OnEnable()
    {
        // The music switches while the panel is enabled, and OnDisable puts the home track back.
        AudioController.PlayMusic("bgm_home_02");
    }
    
    private void OnDisable()
    {
        AudioController.PlayMusic("bgm_home");
    }

    /// <summary>
    /// Hides both card sets and the effects first. After 0.2 seconds and one more frame it
    /// activates the three-card animator, so the pick trigger reaches an active Animator.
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
        pick2_animator.gameObject.SetActive(false);

        yield return new WaitForSeconds(0.2f);
        pick3_animator.gameObject.SetActive(true);
        yield return null;
        AudioController.Play("sfx_card_3_shuffle");
        pnlOverlay.SetActive(true);
        pick3_animator.SetTrigger("pick");
        state = STATE.ready_pick1;
    }

    
    /// <summary>
    /// Meant for a card button's click handler: UIButton.current is the NGUI button whose event is
    /// firing, and the picked panel is looked up among that button's children.
    /// </summary>
    public void doPick()
    {
        if (state == STATE.ready_pick1)
        {
            // With no coupon, the shop confirmation runs and the pick stops here, leaving the
            // cards and the state untouched.
            if (LanteZoManager.instance.CommanderCouponCnt < 1)
            {
                StartCoroutine(LanteZoManager.instance.confirmOpenCommanderCouponShop());
                return;
            }
        }
        else if (state == STATE.ready_pick2)
        {
            // The second pick uses only the first entry of commanderSecondPickPrices. Its money
            // type string is mapped to a price type for the budget check.
            OS_PR_Price price = OS_Products.instance.commanderSecondPickPrices[0];
            if (!LanteZoManager.instance.hasEnoughBudget(price.buy_price, OS_GameUtil.ToPriceType(price.buy_money_type)))
            {
                StartCoroutine(LanteZoManager.instance.confirmOpenBudgetShop(OS_GameUtil.ToPriceType(price.buy_money_type)));
            }
        }

        // From here the draw goes ahead. The overlay and the negative button are hidden, and the
        // back button is swallowed; coConfirmSecondPick shows the negative button again.
        pnlOverlay.SetActive(false);
        GetComponent<UIMCSMessageBox>().swallowBackButton = true;
        GetComponent<UIMCSMessageBox>().btnNegative.gameObject.SetActive(false);
        pickedCardPanel = UIButton.current.GetComponentInChildren<UIMCS_CommanderCardPanel>();
        print("pickedCardPanel;" + pickedCardPanel);
        StartCoroutine(coPick());
    }

    IEnumerator coGetGacha_1()
    {
        // First draw: requests the buy_commander URL with no arguments. The shared server
        // coroutine runs the request and sets wwwStatus.
        MCSWWW www = new MCSWWW(BRANELORServerUtil.instance.getURL_buy_commander());
        yield return StartCoroutine(BRANELORServerUtil.instance.coRequestWWW(www));

        if (www.wwwStatus == MCSWWW.WWW_STATUS.ok)
        {
            Hashtable result = (Hashtable)DorroRix.MiniJSON.jsonDecode(www.www.text);
            // The whole response is synced into game progress before the draw fields are read.
            GameProgressManager.GetInstance().syncResult(result);
            gacha_result = result["gacha_commander"] as ArrayList;
            newInventoryId = result["new_commander_inventory_id"] as string;
            print(gacha_result);
            // Three or more results allow a second pick. For example, with three results the
            // picked card shows index 0 and the other two get 1 and 2. Fewer results end the draw
            // after the flip.
            state = gacha_result.Count >= 3 ? STATE.can_pick2 : STATE.finish;
        }
        else
        {
            // Any status other than ok becomes error, which makes coPick cancel the dialog after
            // the minimum wait.
            state = STATE.error;
        }
    }

    IEnumerator coGetGacha_2()
    {
        OS_PR_Price price = OS_Products.instance.commanderSecondPickPrices[0];
        // Second draw: sends the first round's results and the second-pick price id, so
        // gacha_result must still hold the first response here.
        MCSWWW www = new MCSWWW(BRANELORServerUtil.instance.getURL_buy_commander(gacha_result , price.pr_id));
        yield return StartCoroutine(BRANELORServerUtil.instance.coRequestWWW(www));

        if (www.wwwStatus == MCSWWW.WWW_STATUS.ok)
        {
            Hashtable result = (Hashtable)DorroRix.MiniJSON.jsonDecode(www.www.text);
            GameProgressManager.GetInstance().syncResult(result);
            // Overwrites the first round's list. Only index 0 is used, for the card picked from
            // the two.
            gacha_result = result["gacha_commander"] as ArrayList;
            newInventoryId = result["new_commander_inventory_id"] as string;
            print(gacha_result);
        }
        else
        {
            state = STATE.error;
        }
    }

    /// <summary>
    /// Shared by both rounds. The state on entry decides which card set is locked and which request
    /// is sent.
    /// </summary>
    IEnumerator coPick()
    {
        AudioController.StopMusic(0.5f);
        AudioController.Play("sfx_card_gacha_run_effect");
        if (state == STATE.ready_pick1)
        {
            // Disables every BoxCollider under the active card set while the draw runs.
            toggleCardTouch(pick3_animator.transform, false);
        }
        else if (state == STATE.ready_pick2)
        {
            toggleCardTouch(pick2_animator.transform, false);
        }

        GetComponent<BRANELOR_Shakable>().shakeCamera(3f, Vector3.one * 5f);

        fx_runEffect.SetActive(true);
        fxSpin_runState.SetActive(true);

        // Time.time is scaled game time. The wait below pads the request to 3.3 seconds: a 1.2
        // second request waits another 2.1 seconds, and a 4 second one waits nothing.
        float timer = Time.time;
        pnlLoading.SetActive(true);
        if (state == STATE.ready_pick1)
        {
            yield return StartCoroutine(coGetGacha_1());
        }
        else if (state == STATE.ready_pick2)
        {
            yield return StartCoroutine(coGetGacha_2());
            // This is set only after a successful request, so an error from coGetGacha_2 is
            // kept and the dialog is cancelled below.
            if (state != STATE.error)
            {
                state = STATE.finish;
            }
        }
        
        timer = Time.time - timer;
        if (timer < 3.3f)
        {
            yield return new WaitForSeconds(3.3f - timer);
        }
        pnlLoading.SetActive(false);

        if (state == STATE.error)
        {
            // The error case returns before any card reads gacha_result.
            GetComponent<UIMCSMessageBox>().cancelDialog();
            yield break;
        }

        AudioController.Play("sfx_commander_flip");

        pickedCardPanel.GetComponent<Animator>().SetTrigger("show_flip");
        // The picked card gets result 0 and the new inventory id. The unchosen cards below get
        // null in its place.
        pickedCardPanel.setInfo(gacha_result[0].ToString(), newInventoryId);

        yield return new WaitForSeconds(0.5f);

        // The reveal below starts only after the alert coroutine has finished.
        yield return StartCoroutine(coAlertPickedCommanderInfo());

        AudioController.PlayMusic("bgm_home_02");
        if (state == STATE.can_pick2)
        {
            // idx starts at 1 because index 0 went to the picked card. It advances only for
            // unchosen cards, so with three cards they get 1 and 2 in hierarchy order.
            int idx = 1;
            foreach (UIMCS_CommanderCardPanel card in GetComponentsInChildren<UIMCS_CommanderCardPanel>())
            {
                AudioController.Play("sfx_card_other2_show");
                AudioController.Play("sfx_whip");
                if (card != pickedCardPanel)
                {
                    card.GetComponent<Animator>().SetTrigger("show_unchosen");
                    card.setInfo(gacha_result[idx++].ToString(), null);
                }
                else
                {
                    card.GetComponent<Animator>().SetTrigger("remove_picked");
                }
            }
            // coConfirmSecondPick leaves the player's answer in field b, which the block below
            // reads.
            yield return StartCoroutine(coConfirmSecondPick());
            {
                if (b == UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT.positive)
                {
                    OS_PR_Price price = OS_Products.instance.commanderSecondPickPrices[0];
                    // The budget is checked again after the player accepts and before the card
                    // sets are swapped.
                    if (LanteZoManager.instance.hasEnoughBudget(price.buy_price, BRANELORSysUtil.ToPriceType(price.buy_money_type)))
                    {
                        AudioController.Play("sfx_whip");
                        foreach (UIMCS_CommanderCardPanel card in GetComponentsInChildren<UIMCS_CommanderCardPanel>())
                        {
                            if (card != pickedCardPanel)
                            {
                                card.GetComponent<Animator>().SetTrigger("remove_picked");
                            }
                        }
                        yield return new WaitForSeconds(0.5f);

                        pick3_animator.gameObject.SetActive(false);
                        pick2_animator.gameObject.SetActive(true);
                        pnlOverlay.SetActive(true);
                        AudioController.Play("sfx_card_2_shuffle");
                        pick2_animator.SetTrigger("pick");
                        // Back to waiting. The next card click runs doPick with the price check
                        // and then coGetGacha_2.
                        state = STATE.ready_pick2;
                    }
                    else
                    {
                        UIMCSMessageBox win = LanteZoTools.createMsgBox(
                            LanteZoManager.instance.notEnoughBudgetTitle(BRANELORSysUtil.ToPriceType(price.buy_money_type))
                            , LanteZoManager.instance.notEnoughBudgetConfirmMessage(BRANELORSysUtil.ToPriceType(price.buy_money_type))
                            , TextManager.GetText("YES")
                            , TextManager.GetText("NO")
                            );
                        yield return StartCoroutine(win.show());
                        UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT bt = win.dialogResult;
                        win.close();
                        if (bt == UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT.positive)
                        {
                            // The state stays can_pick2, the dialog is not cancelled, and this
                            // coroutine ends here.
                            LanteZoManager.instance.openBudgetShop(BRANELORSysUtil.ToPriceType(price.buy_money_type));
                        }
                        else
                        {
                            state = STATE.finish;
                            GetComponent<UIMCSMessageBox>().cancelDialog();
                        }
                    }
                }
                else
                {
                    state = STATE.finish;
                    GetComponent<UIMCSMessageBox>().cancelDialog();
                }
            }
        }
        else if (state == STATE.finish)
        {
            // Removes the picked card and waits 0.6 seconds before cancelling the dialog.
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

    IEnumerator coAlertPickedCommanderInfo()
    {
        // Looks up the commander for the first result; its name replaces ## in the localized body.
        OS_DB_Commander db = OS_CommanderDB.instance.getDB(gacha_result[0].ToString());
        AudioController.Play("sfx_commander_picked_alert_popup");
        AudioController.Play("sfx_commander_picked");
        UIMCSMessageBox win = createAlertMsgBox(
            string.Empty
            , TextManager.GetText("COMMANDER_PICKED_BODY").Replace("##", db.CommanderName)
            , string.Empty
            , TextManager.GetText("OK")
            );
        yield return StartCoroutine(win.show());
        win.close();
    }

    /// <summary>
    /// Builds a small message box from the named UI resource, sets its texts and plays the open
    /// sound. Callers show and close the box themselves.
    /// </summary>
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


    /// <summary>
    /// Holds the answer from the last second-pick confirmation. It is a field because the coroutine
    /// cannot return a value.
    /// </summary>
    UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT b;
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
        // Enum.Parse maps the money type name to PRICE_TYPE for the priced button. A name that
        // matches no member throws.
        win.btnPositive.GetComponent<UIMCS_TimedUpgradePriceBtn>().setPrice((GameProgressManager.PRICE_TYPE)System.Enum.Parse(typeof(GameProgressManager.PRICE_TYPE), price.buy_money_type), price.buy_price);
        yield return StartCoroutine(win.show());
        b = win.dialogResult;
        win.close();
        // After the confirmation closes, this panel's window-open handling is fired again and its
        // negative button is shown, undoing the hiding done in doPick.
        GetComponent<UIMCSMessageBox>().fireWinOpen();
        GetComponent<UIMCSMessageBox>().btnNegative.gameObject.SetActive(true);
    }
}
