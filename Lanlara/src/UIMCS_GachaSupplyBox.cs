/*
 * Runs a free supply-box draw: the player picks one of three boxes, the server returns contents
 * for every box, and the picked box opens before the others. Awake caches the box panels, Start
 * shuffles them and waits in ready_pick1, and a click goes through doPick to coPick. coPick locks
 * the boxes and sends a click request through coGetGacha_1. That coroutine fills every box from
 * the response, giving the first list to the picked box, while coPick keeps the spinner up for at
 * least 3.3 seconds. On success coPick opens the picked box, shows the rest, and shows the cancel
 * button and the next-time panel instead of closing the dialog; errors cancel it.
 */
using UnityEngine;
using System.Collections;
using Prime31;
using System.Collections.Generic;

/// <summary>
/// Serializable data for one item in a box, decoded from the supply_box part of the response.
/// </summary>
[System.Serializable]
public class SupplyBoxItem
{
    public string pr_id;
    public string category;
    public string name;
    public string pr_thumb;
    public string item_code;
    public int qty;
}
public class UIMCS_GachaSupplyBox : MonoBehaviour
{
    /// <summary>
    /// ready_pick1 waits for a click, finish follows a response that includes supply_box, and error
    /// covers a failed request or a missing supply_box.
    /// </summary>
    public enum STATE
    { 
        ready_pick1, 
        finish, 
        error 
    }
    public GameObject fxSpin_nomalState;
    public GameObject fxSpin_runState;
    public GameObject fx_runEffect;
    public GameObject pnlOverlay;
    public Animator pick3_animator;
    public GameObject pnlLoading;
    public GameObject panelConfirmAds;
    public GameObject btnCancel;
    public GameObject nextTimeInfoPanel;

    public STATE state = STATE.ready_pick1;

    SupplyBoxCardPanel pickedCardPanel;
    ArrayList gacha_result;

    /// <summary>
    /// One item list per box. Index 0 belongs to the picked box and the rest go to the other boxes
    /// in cached order.
    /// </summary>
    public List<List<SupplyBoxItem>> supplyBoxInfo;

    /// <summary>
    /// Cached once in Awake, in hierarchy order. coGetGacha_1 fills the boxes in this order.
    /// </summary>
    SupplyBoxCardPanel[] supplyBoxes;
    

    private void Awake()
    {
        supplyBoxes = GetComponentsInChildren<SupplyBoxCardPanel>();
    }

    private void OnEnable()
    {
        AudioController.PlayMusic("bgm_home_02");
    }

    private void OnDisable()
    {
        AudioController.PlayMusic("bgm_home");
    }

    IEnumerator Start()
    {
        gacha_result = new ArrayList();
        pnlLoading.SetActive(false);
        pnlOverlay.SetActive(false);
        fx_runEffect.SetActive(false);
        fxSpin_runState.SetActive(false);
        fxSpin_nomalState.SetActive(true);
        pick3_animator.gameObject.SetActive(false);
        // The ads confirmation panel is shown from the start. nextTimeInfoPanel is hidden only
        // after the shuffle trigger.
        panelConfirmAds.SetActive(true);
        yield return new WaitForSeconds(0.2f);
        pick3_animator.gameObject.SetActive(true);
        yield return null;
        AudioController.Play("sfx_card_3_shuffle");
        pnlOverlay.SetActive(true);
        pick3_animator.SetTrigger("pick");
        nextTimeInfoPanel.SetActive(false);
        state = STATE.ready_pick1;
    }


    public void doPick()
    {
        if (state == STATE.ready_pick1)
        {
            
        }

        pnlOverlay.SetActive(false);
        GetComponent<UIMCSMessageBox>().btnNegative.gameObject.SetActive(false);
        // The picked box is found under the NGUI button whose click is firing. It is compared by
        // reference against the cached boxes when they are filled.
        pickedCardPanel = UIButton.current.GetComponentInChildren<SupplyBoxCardPanel>();
        print("pickedCardPanel;" + pickedCardPanel);
        StartCoroutine(coPick());
    }

    IEnumerator coGetGacha_1()
    {
        // Builds a click URL with the free_supply_box code and a bills reward, whose amount comes
        // from the server game-setting config. A new GUID gives each request its own click id.
        var url = DorroRix.OSURL.addInfo(
                    "click_code", "free_supply_box",
                    "reward_type", MONEY_TYPE.bills.ToString(),
                    "reward_value", DorroRix.MonoSingletonBase<DorroRix.BRANELORServerGameSettingConfigManager>.instance.config.videoAdsFreeGoldBarCnt,
                    "click_id", System.Guid.NewGuid().ToString()
                ).getURL("click");
        MCSWWW www = new MCSWWW(url);
        yield return StartCoroutine(BRANELORServerUtil.instance.coRequestWWW(www));

        if (www.wwwStatus == MCSWWW.WWW_STATUS.ok)
        {
            // The response is decoded twice: MiniJSON for the progress sync, and Prime31 to read
            // the supply_box object.
            Hashtable result = (Hashtable)DorroRix.MiniJSON.jsonDecode(www.www.text);
            GameProgressManager.GetInstance().syncResult(result);
            var supplyBox = Prime31.Json.jsonDecode(www.www.text).getObject("supply_box");

            // A successful request without supply_box is treated as an error.
            if (supplyBox != null)
            {
                supplyBoxInfo = Prime31.Json.decodeObject<List<List<SupplyBoxItem>>>(supplyBox);
                for (int i = 0; i < supplyBoxes.Length; i++)
                {
                    // First pass: the picked box gets list 0.
                    if (supplyBoxes[i] == pickedCardPanel)
                    {
                        supplyBoxes[i].SetInfo(supplyBoxInfo[0]);
                    }
                }

                // Second pass: the other boxes take lists 1 and 2 in cached order. If the middle
                // of three boxes is picked, the first box gets list 1 and the last gets list 2.
                // The response needs one list per box or the index runs past the end.
                int cidx = 1;
                for (int i = 0; i < supplyBoxes.Length; i++)
                {
                    if (supplyBoxes[i] != pickedCardPanel)
                    {
                        supplyBoxes[i].SetInfo(supplyBoxInfo[cidx++]);
                    }
                }
                state = STATE.finish;
            }
            else
            {
                state = STATE.error;
            }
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

        // Waits for the picked box's own reveal coroutine before anything else is shown.
        yield return StartCoroutine(pickedCardPanel.showPicked());

        yield return new WaitForSeconds(0.5f);

        AudioController.PlayMusic("bgm_home_02");
        // After a successful draw, waits another half second, then opens each box that was not
        // picked.
        if (state == STATE.finish)
        {
            yield return new WaitForSeconds(0.5f);

            foreach (var card in GetComponentsInChildren<SupplyBoxCardPanel>())
            {
                if (card != pickedCardPanel)
                {
                    card.showUnpicked();
                }
            }
            // Unlike the other draw flows, this path leaves the dialog open and shows btnCancel
            // and nextTimeInfoPanel.
            btnCancel.gameObject.SetActive(true);
            nextTimeInfoPanel.SetActive(true);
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

    /// <summary>
    /// Plays the two picked sounds and yields one frame; no alert box is shown.
    /// </summary>
    IEnumerator coAlertPickedRewardInfo()
    {
        AudioController.Play("sfx_commander_picked_alert_popup");
        AudioController.Play("sfx_commander_picked");
        yield return null;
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
    /// Shows a yes/no box priced with the first commander second-pick price and stores the answer
    /// in b.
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
