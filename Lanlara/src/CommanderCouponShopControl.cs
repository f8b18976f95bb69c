/*
 * Shows the first commander coupon's price on the buy button and runs its purchase. onBuyCoupon
 * starts a coroutine that checks the player's budget. If there is enough, it sends a server
 * request while a loading indicator is up, merges the returned JSON into game progress, then shows
 * a toast and closes the dialog. If the money is short, it asks whether to open the shop for that
 * currency.
 */
using UnityEngine;
using System.Collections;

public class CommanderCouponShopControl : MonoBehaviour {

    public UILabel[] lblQty;
    public UIMCS_TimedUpgradePriceBtn btnBuy;
	void Start () {
		
        for (int i = 0; i < lblQty.Length; ++i)
        {
            // Every quantity label shows +1, matching the single coupon that each purchase request
            // asks for.
            lblQty[i].text = "+1";
        }
       OS_PR_Price price = OS_Products.instance.commanderCouponPrices[0];
        // The money type string is parsed by name into the PRICE_TYPE enum; Enum.Parse throws if
        // the string matches no member.
        btnBuy.setPrice((GameProgressManager.PRICE_TYPE) System.Enum.Parse(typeof(GameProgressManager.PRICE_TYPE), price.buy_money_type) , price.buy_price);
    }

    public void onBuyCoupon()
    {
        OS_PR_Price prod = OS_Products.instance.commanderCouponPrices[0];
        StartCoroutine(coOnBuyCoupon(prod));
    }
    IEnumerator coOnBuyCoupon(OS_PR_Price product)
    {
        //check 돈있냐
        if (LanteZoManager.instance.hasEnoughBudget(product.buy_price, BRANELORSysUtil.ToPriceType(product.buy_money_type)))
        {
        //구매 처리.
            string item_id = product.pr_id;
            MCSWWW www = new MCSWWW(BRANELORServerUtil.instance.getURL_buy_commander_coupon(item_id, 1));

            LanteZoTools.setLoading(true);
            // Loading is switched off once the request finishes, whatever its status, so the
            // indicator also goes away on failure.
            yield return StartCoroutine(BRANELORServerUtil.instance.coRequestWWW(www));
            LanteZoTools.setLoading(false);

            if (www.wwwStatus == MCSWWW.WWW_STATUS.ok)
            {
                // The body is decoded as a JSON object only on success, and syncResult merges it
                // into local progress.
                Hashtable ret = (Hashtable)DorroRix.MiniJSON.jsonDecode(www.www.text);
                GameProgressManager.GetInstance().syncResult(ret);


            }

            yield return null;

            //구매 결과 토스트.
            if (www.wwwStatus == MCSWWW.WWW_STATUS.ok)
            {
                LanteZoManager.instance.toast(TextManager.GetText("COMMANDER_COUPON_BUY_OK_TITLE"), TextManager.GetText("COMMANDER_COUPON_BUY_OK_BODY"));
                // cancelDialog sets a negative result on the message box on this object, which
                // ends its show() wait.
                GetComponent<UIMCSMessageBox>().cancelDialog();
            }
        }
        else
        {
            UIMCSMessageBox box = LanteZoTools.createMsgBox(LanteZoManager.instance.notEnoughBudgetTitle(BRANELORSysUtil.ToPriceType(product.buy_money_type)),
                                                            LanteZoManager.instance.notEnoughBudgetConfirmMessage(BRANELORSysUtil.ToPriceType(product.buy_money_type)), TextManager.GetText("YES"), TextManager.GetText("NO"));
            // Blocks until a button is pressed; the result is read before the box is closed and
            // destroyed.
            yield return StartCoroutine(box.show());
            UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT ret = box.dialogResult;
            box.close();
            if (ret == UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT.positive)
            {
                LanteZoManager.instance.openBudgetShop(BRANELORSysUtil.ToPriceType(product.buy_money_type));
            }
        }        
    }

}
