/*
 * Sets up and runs the purchase of one more instructor slot. On start it uses the instructor
 * manager's current max count as an index into the instructor price table. When the count is full,
 * it shows the max-only panel and sets the slider to its current position. Otherwise it shows "+1"
 * labels, the next slot's price and a slider one step ahead. onBuyInstructor reads the same price
 * entry and starts a coroutine that either buys through the server or offers to open the budget
 * shop.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class InstructorShopControl : MonoBehaviour {
	public UILabel[] lblQty;
	public UIMCS_TimedUpgradePriceBtn btnBuy;
	public OS_UI_UpgradeSlider slider;
	public GameObject pnlNoMaxOnly;
	public GameObject pnlMaxOnly;

	void Start () {
		// The count of owned slots is also the price index of the next slot, so owning 3 slots
		// selects prices[3] as the fourth slot's price.
		int index = (int)OS_InstructorManager.instance.maxCount;
		if (OS_InstructorManager.instance.isFullCnt()) {
	        slider.setValue(index, index, OS_Products.instance.instructorPrices.prices.Length);
			pnlNoMaxOnly.SetActive (false);
			pnlMaxOnly.SetActive (true);
		} else {
			pnlNoMaxOnly.SetActive (true);
			pnlMaxOnly.SetActive (false);
			for (int i=0; i<lblQty.Length; ++i) {
				lblQty [i].text = "+1";
			}
	        OS_PR_Price price = OS_Products.instance.instructorPrices.prices[index];
	        // The currency type is stored as a string and parsed by name into the PRICE_TYPE enum.
	        btnBuy.setPrice((GameProgressManager.PRICE_TYPE)Enum.Parse (typeof(GameProgressManager.PRICE_TYPE), price.buy_money_type), price.buy_price);

			// The second value is one past the current count, which previews the slot count after
			// buying.
			slider.setValue(index, index+1, OS_Products.instance.instructorPrices.prices.Length);
		}
	}
    public void onBuyInstructor()
    {
        int index = (int)OS_InstructorManager.instance.maxCount;
        OS_PR_Price product = OS_Products.instance.instructorPrices.prices[index];
        StartCoroutine(coOnBuyInstructor(product));
    }
       
    IEnumerator coOnBuyInstructor (OS_PR_Price product)
    {
        print("coOnBuyInstructor");
        if(LanteZoManager.instance.hasEnoughBudget(product.buy_price, BRANELORSysUtil.ToPriceType(product.buy_money_type)) == true)                
        {
            string item_id = product.pr_id;
            MCSWWW www = new MCSWWW(BRANELORServerUtil.instance.getURL_buy_instructor(item_id, 1));
            LanteZoTools.setLoading(true);
            // The loading indicator stays on until the server request coroutine finishes.
            yield return StartCoroutine(BRANELORServerUtil.instance.coRequestWWW(www));
            LanteZoTools.setLoading(false);            
            if(www.wwwStatus == MCSWWW.WWW_STATUS.ok)
            {
                Hashtable info = (Hashtable)DorroRix.MiniJSON.jsonDecode(www.www.text);
                GameProgressManager.GetInstance().syncResult(info);
            }
            yield return null;

            // The toast and closing of the shop dialog run after the request whatever status it
            // ended with.
            LanteZoManager.instance.toast(TextManager.GetText("INSTRUCTOR_BUY_OK_TITLE"), TextManager.GetText("INSTRUCTOR_BUY_OK_BODY"));
            GetComponent<UIMCSMessageBox>().cancelDialog();
		} else {
			UIMCSMessageBox msgbox = LanteZoTools.createMsgBox(
				LanteZoManager.instance.notEnoughBudgetTitle(BRANELORSysUtil.ToPriceType(product.buy_money_type)), 
				LanteZoManager.instance.notEnoughBudgetConfirmMessage(BRANELORSysUtil.ToPriceType(product.buy_money_type)), 
				TextManager.GetText("YES"), TextManager.GetText("NO")
			);
			yield return StartCoroutine(msgbox.show());
			UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT result = msgbox.dialogResult;
			msgbox.close();
			// Choosing no just closes the prompt and leaves the shop open.
			switch (result) {
			case UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT.positive:
				LanteZoManager.instance.openBudgetShop(BRANELORSysUtil.ToPriceType(product.buy_money_type));
				break;
			case UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT.negative:
				break;
			}
		}
    }

}
