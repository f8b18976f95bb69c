/*
 * Keeps the player's coins and bills in PlayerPrefs, runs the shop and in-app purchase flows,
 * shows message boxes and result panels, and starts new games after a server handshake. Local
 * spending is tracked in expenseCoins and expenseBills. Those pending amounts are added back
 * before saving and subtracted again by restoreMoney, so the stored totals lag local spending
 * until a commit or a server sync. Most flows are coroutines that open a UIMCSMessageBox, wait for
 * its show coroutine, read dialogResult, then close it. They act on the answer, usually through a
 * BRANELORServerUtil request whose JSON reply is passed to GameProgressManager.syncResult or
 * syncMoney. The store's purchase callbacks end by clearing the purchase-wait overlay that
 * buyGoldbar turns on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DorroRix;
using GameAnalyticsSDK;

public partial class LanteZoManager : MonoBehaviour {//packs local user data

	/// <summary>
	/// Set by the billing supported and not-supported events; buyGoldbar goes to the store only
	/// when this is true or it runs in the editor.
	/// </summary>
	public bool isBillingSupported = false;
	public int _heart;
	/// <summary>
	/// The one live manager, set in Awake; every member reaches its siblings through this
	/// reference.
	/// </summary>
	public static LanteZoManager instance;

	/// <summary>
	/// The open shop panels, kept so other flows can close or cancel them; each stays null until
	/// its shop has been opened once.
	/// </summary>
	private UIMCSMessageBox shopCoin;
	private UIMCSMessageBox shopTicket;
	private UIMCSMessageBox shopInstructor;
	private UIMCSMessageBox shopTeamSlot;
	private UIMCSGoldbarShopExtra shopGoldBarExtra;
	private UIMCSMessageBox shopGoldBar;


	/// <summary>
	/// PlayerPrefs keys for the saved wallet; coins and bills are also rewritten by the commit
	/// methods, coupons and points only by syncMoney.
	/// </summary>
	private static string kCoinsInPossession = "DF_COINS_IN_POSSESION";
	private static string kCouponsInPossession = "DF_COPONS_IN_POSSESION";
	private static string kBillsInPossession = "DF_BILLS_IN_POSSESION";
	private static string kPointsInPossession = "DF_POINTS_IN_POSSESION";


	public static string bulk_purchase_playerpref_key = "KDF_BULK_PURCHASE_QTY"; 
	private static string KDF_WINDRUNNER_REWARD = "KDF_REWARD_WINDRUNNER_TIME";
	public static string kDF_INVITATION_SENT = "DF_INVITATION_SENT_";

	/// <summary>
	/// Set only by queryInventoryFailedEvent here; buyGoldbar reads it to decide whether to query
	/// the store inventory before buying.
	/// </summary>
	[HideInInspector]
	public bool	isProductQuried = false;


	/// <summary>
	/// Cache of the bulk purchase quantity; getPurchaseQty reloads it from PlayerPrefs on every
	/// call.
	/// </summary>
	private int _purchaseQty = 0;

	/// <summary>
	/// Purchase data from the signature-verified event, sent to the server by the one-argument
	/// coOnPurchasedSucceeded; that event has to arrive before the success callback.
	/// </summary>
	private string _IAB_SignedData;
	private string _IAB_Signature;

	/// <summary>
	/// Amounts spent locally but not yet committed; restoreMoney subtracts them from the stored
	/// totals to get what the player holds.
	/// </summary>
	public int expenseCoins = 0;
	public int expenseBills = 0;


	/// <summary>
	/// Live balances shown by the money labels; they may be lower than the saved values by the
	/// pending expenses.
	/// </summary>
	public int _coins_in_possesion = 0;
	public int _bills_in_possetion = 0;

	/// <summary>
	/// Guards against starting two games at once; set by onRequireStartNewGame and cleared only at
	/// the end of coArrangeNewGame.
	/// </summary>
	private bool isStarting;

	public UIMCSMessageBox suggestOtherGame;


	/// <summary>
	/// Subscriptions are paired with the removals in OnDisable, so a disabled manager gets no
	/// billing or message events.
	/// </summary>
	void OnEnable() {
		GoogleIABManager.billingSupportedEvent 		+= billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent 	+= billingNotSupportedEvent;
		KakaoManager.OnSentMessage += OnSentMessage;
		KakaoManager.OnSentMessageFailed += OnSentMessageFailed;
	}
	
	void OnDisable() {
		GoogleIABManager.billingSupportedEvent 		-= billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent 	-= billingNotSupportedEvent;
		KakaoManager.OnSentMessage -= OnSentMessage;
		KakaoManager.OnSentMessageFailed -= OnSentMessageFailed;
	}
	
	/// <summary>
	/// Publishes the singleton and keeps the manager alive across scene loads.
	/// </summary>
	void Awake()
	{
		instance = this;
		DontDestroyOnLoad (this);

	}


	/// <summary>
	/// Clears pending expenses before restoreMoney, so the balances loaded at start equal the saved
	/// PlayerPrefs values.
	/// </summary>
	void Start () {
		IABAndroidManager.initBilling();
		{
			resetExpenses();
			restoreMoney();
		}
	

	}
	
		
	public void billingSupportedEvent() {
		print("billingSupportedEvent:");
		isBillingSupported = true;
	}

	
	
	public void billingNotSupportedEvent(string error) {
		print("billing not SupportedEvent:"+error);
		isBillingSupported = false;
	}

	
	/// <summary>
	/// Raised at the start of coArrangeNewGame, before the game is prepared and before the server
	/// start request.
	/// </summary>
	public static event System.Action OnNewGameWillStart;

	

	/// <summary>
	/// Each shop opener instantiates its panel, waits for the show coroutine and closes the panel
	/// afterwards, keeping the reference for other flows.
	/// </summary>
	public IEnumerator onClickBuyCoin() {
		shopCoin = (Instantiate(Resources.Load("UI/panel shop coin")) as GameObject).GetComponent<UIMCSMessageBox>();
		yield return StartCoroutine(shopCoin.show());
		shopCoin.close();
	}

	public IEnumerator onClickBuyTicket() {
		shopTicket = (Instantiate(Resources.Load("UI/panel shop ticket")) as GameObject).GetComponent<UIMCSMessageBox>();
		yield return StartCoroutine(shopTicket.show());
		shopTicket.close();
	}

	public IEnumerator onClickBuyInstructor() {
		shopInstructor = BRANELORSysUtil.createUI<UIMCSMessageBox>("panel shop instructor");
		yield return StartCoroutine(shopInstructor.show());
		shopInstructor.close();
	}
	public IEnumerator coOnClickAddTeamSlots() {
		shopTeamSlot = BRANELORSysUtil.createUI<UIMCSMessageBox> ("panel shop teamslot");

		yield return StartCoroutine (shopTeamSlot.show ());
		shopTeamSlot.close ();
	}

	/// <summary>
	/// Gives the extra gold bar panel its product from GameProgressManager before showing it.
	/// </summary>
	public IEnumerator openGoldBarExtra() {
		shopGoldBarExtra = (Instantiate(Resources.Load("UI/panel shop goldbar extra")) as GameObject).GetComponent<UIMCSGoldbarShopExtra>();
		shopGoldBarExtra.setProduct(GameProgressManager.GetInstance().goldbar_extra);
		
		yield return StartCoroutine(shopGoldBarExtra.show());
		shopGoldBarExtra.close();
	}


	
	public IEnumerator onClickBuyGoldBar() {
		shopGoldBar = (Instantiate(Resources.Load("UI/panel shop goldbar")) as GameObject).GetComponent<UIMCSMessageBox>();
		yield return StartCoroutine(shopGoldBar.show());
		shopGoldBar.close();
		
	}

	/// <summary>
	/// Buys coins with bills. Index n picks the price and quantity from GameProgressManager's coin
	/// shop. With enough bills and a yes answer, the server exchange is requested; on success coins
	/// are charged, the bills price is consumed and committed, and then syncMoney overwrites both
	/// with the server's totals. Without enough bills the player is offered the gold bar shop
	/// instead, and the open coin shop is cancelled first.
	/// </summary>
	public IEnumerator buyCoin(int n) {
		print ("buyCoin"+n);
		int price = GameProgressManager.GetInstance().getCoinShop_Price(n);



		int qtyToCharge= GameProgressManager.GetInstance().getCoinShop_Qty(n);
		
		// The balance check is local and uses the bills currently held, which already exclude
		// pending expenses.
		if(price <= instance.getBillsInPossesion()) {
			
			
			UIMCSMessageBox box = LanteZoTools.createMsgBox(TextManager.GetText("CONFIRM_PURCHASE"),TextManager.GetText("CONFIRM_BUY_COIN"),TextManager.GetText("YES"),TextManager.GetText("NO"));
			yield return StartCoroutine(box.show());
			UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT b = box.dialogResult;
			box.close();
			
			if(b == UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT.positive) {
				
				
				MCSWWW www = new MCSWWW(BRANELORServerUtil.instance.getURL_exchange(GameProgressManager.PRICE_TYPE.bills,GameProgressManager.PRICE_TYPE.coins,price,qtyToCharge));
				LanteZoTools.setLoading(true);
				yield return StartCoroutine(BRANELORServerUtil.instance.coRequestWWW(www));
				if(www.wwwStatus == MCSWWW.WWW_STATUS.ok) {
					
					instance.chargeCoins(qtyToCharge);
					// Consumed with commit, so expenseBills does not keep this price after the
					// server has charged it.
					consumeBudget(price,GameProgressManager.PRICE_TYPE.bills,true);
					Hashtable ht = (Hashtable)MiniJSON.jsonDecode(www.www.text);
					// The server's money block replaces the locally adjusted values in PlayerPrefs
					// and in the live balances.
					instance.syncMoney(ht["money"] as Hashtable);
					instance.alert(TextManager.GetText("PURCHASE_COMPLETE"),TextManager.GetText("COIN_PURCHASE_COMPLETE"));
				}
				LanteZoTools.setLoading(false);
			}	
		}
		else {
			
			UIMCSMessageBox box = LanteZoTools.createMsgBox(TextManager.GetText("NOT_ENOUGH_BILLS_TITLE"),TextManager.GetText("NOT_ENOUGH_BILLS_ASK_PURCHASE_BILLS"),TextManager.GetText("YES"),TextManager.GetText("NO"));
			yield return StartCoroutine(box.show());
			UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT b = box.dialogResult;
			box.close();
			
			if(b == UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT.positive) {
				
				// Cancels the coin shop dialog, if one was opened, before opening the gold bar
				// shop.
				if(shopCoin != null) {
					shopCoin.cancelDialog();
				}
				
				
				StartCoroutine(onClickBuyGoldBar());
			}			
		}
		
	}


	/// <summary>
	/// Starts a real-money gold bar purchase. After a yes, the product key at index n is looked up
	/// in the catalogue and the server is asked to open a purchase. Its reply gives the purchase id
	/// and the store product name, both kept on BRANELORServerUtil. The code then waits until the
	/// store's inventory query finishes and asks the store to buy that product name. The
	/// purchase-wait overlay stays on until one of the purchase callbacks below clears it.
	/// </summary>
	public IEnumerator buyGoldbar (int n) {
		string prId = GameProgressManager.GetInstance().getGoldBar_ProductKey(n);
		
		if(BRANELORSysUtil.isEditor() || isBillingSupported) {
			
			
			UIMCSMessageBox box = LanteZoTools.createMsgBox(TextManager.GetText("BILLS_PURCHASE_CONFIRM_TITLE"),TextManager.GetText("BILLS_PURCHASE_CONFIRM_BODY"),TextManager.GetText("YES"),TextManager.GetText("NO"));
			yield return StartCoroutine(box.show());
			
			UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT b = box.dialogResult;
			box.close();
			
			if(b == UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT.positive) {
				// The loop only re-finds the key already read for index n; the break after the
				// first match means at most one server request is made.
				int goldbarcnt = GameProgressManager.GetInstance().getGoldBarProductCnt();
				for(int i =0;i<goldbarcnt; ++i) {
					string prdId = GameProgressManager.GetInstance().getGoldBar_ProductKey(i);
					if(prdId.Equals(prId)) {
						
						MCSWWW www = new MCSWWW(BRANELORServerUtil.instance.getURL_try_to_purchase(prdId));
						LanteZoTools.setLoadingWaitPurchase(true);
						yield return StartCoroutine(BRANELORServerUtil.instance.coRequestWWW(www));
						if(www.wwwStatus == MCSWWW.WWW_STATUS.ok) {
							
							Hashtable ht = (Hashtable)MiniJSON.jsonDecode(www.www.text);
							BRANELORServerUtil.instance.try_to_purchase_id = ht["purchase_id"].ToString();							
							BRANELORServerUtil.instance.try_to_purchase_product_name = ht["product_name"].ToString();
							
							// The inventory is queried with all gold bar product keys; the printed
							// list is for the log only.
							if(!isProductQuried) {
								
								string[] pros = GameProgressManager.GetInstance().getGoldBar_ProductKeys();
								for(int j=0;j<pros.Length;j++) {
									print(pros[j]);
								}
								
								IABAndroidManager.queryInventory(GameProgressManager.GetInstance().getGoldBar_ProductKeys());
								
							}
							
							
							// Polls once per frame; the purchase call waits for
							// IABAndroidManager's own query flag, not for this class's field.
							while(!IABAndroidManager.instance.isProductQuried) {
								yield return null;
							}
							
							IABAndroidManager.instance.purchaseProduct(BRANELORServerUtil.instance.try_to_purchase_product_name);
							
						}
						else {
							// On a failed server request the overlay is cleared here, since no
							// store callback will follow.
							LanteZoTools.setLoadingWaitPurchase(false);
						}
						
						break;
					}
				}
				
				
				
				
			}	
		}
		else {
			// When billing is unsupported, initialisation is started again so that a later tap may
			// succeed, and the player is told to retry.
			IABAndroidManager.initBilling();
			
			UIMCSMessageBox box = LanteZoTools.createMsgBox(TextManager.GetText("SORRY_TITLE"),TextManager.GetText("BILLING_NOT_SUPPORT_TRY_AGAIN"),"OK",string.Empty);
			yield return StartCoroutine(box.show());
			box.close();
		}
		
	}
	
	
	/// <summary>
	/// Deducts a price from the matching balance and, with commit, removes it from the pending
	/// expenses and saves the result. Only bills and coins are handled; any other price type
	/// changes nothing apart from the sandbox log.
	/// </summary>
	public void consumeBudget(int price, GameProgressManager.PRICE_TYPE prty, bool commit) {

			if(AppConfig.isSandBox) {
				print(">>>  consumeBudget:"+price+" type:"+prty+" commit:"+commit);
			}

			if(prty == GameProgressManager.PRICE_TYPE.bills) {
				instance.consumeBills(price);
				if(commit) {
					instance.commitBills(price);
				}
			}
			else if(prty == GameProgressManager.PRICE_TYPE.coins) {
				instance.consumeCoins(price);
				if(commit) {
					instance.commitCoins(price);
				}
			}
		
	}
	
	
	/// <summary>
	/// Runs onOK on a positive answer and onCancel on any other result; both are invoked without a
	/// null check, so callers must pass real delegates.
	/// </summary>
	public IEnumerator confirm(string title, string body, System.Action onOK, System.Action onCancel, string yesTitle = "YES", string noTitle = "NO") {
		
		UIMCSMessageBox box = LanteZoTools.createMsgBox(TextManager.GetText(title),TextManager.GetText(body),TextManager.GetText(yesTitle),TextManager.GetText(noTitle));
		yield return StartCoroutine(box.show());
		UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT b = box.dialogResult;
		box.close();
		
		if(b == UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT.positive) {
			onOK();
		}
		else {
			onCancel();
		}
	}
	
	/// <summary>
	/// Single-button alert whose callback runs only on a positive result; the title, body and
	/// button are text keys resolved through TextManager.
	/// </summary>
	public IEnumerator alert(string title, string body, System.Action onOK, string yesTitle = "YES") {
		UIMCSMessageBox box = LanteZoTools.createMsgBox(TextManager.GetText(title),TextManager.GetText(body),TextManager.GetText(yesTitle),null);
		yield return StartCoroutine(box.show());
		UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT b = box.dialogResult;
		box.close ();
		
		if(b == UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT.positive) {
			onOK();
		}
		
	}

	/// <summary>
	/// Fire-and-forget wrappers: simpleToast localises its body, while alert and toast expect text
	/// that is already localised.
	/// </summary>
	public void simpleToast(string body) {
		StartCoroutine(coSimpleToast(TextManager.GetText(body)));
	}

	public void alert(string title, string body) {
		StartCoroutine(coAlert(title,body));
	}
	public void alert(string title, string body, float z) {
		StartCoroutine(coAlert(title,body,z));
	}
	
	public void toast(string title, string body) {
		StartCoroutine(coToast(title,body));
	}
	
	public IEnumerator coAlert(string title, string body) {
		UIMCSMessageBox box = LanteZoTools.createMsgBox(title,body,TextManager.GetText("DIALOG_OK"),string.Empty);
		yield return StartCoroutine(box.show());
		box.close();
	}

	/// <summary>
	/// The z value is passed to createMsgBox; alarms use -14 and the refund alert uses -10.
	/// </summary>
	public IEnumerator coAlert(string title, string body, float z) {
		UIMCSMessageBox box = LanteZoTools.createMsgBox(title,body,TextManager.GetText("DIALOG_OK"),string.Empty,z);
		yield return StartCoroutine(box.show());
		box.close();
	}

	/// <summary>
	/// No button titles and show(1), so this box is shown without buttons rather than waiting for
	/// an answer.
	/// </summary>
	public IEnumerator coToast(string title, string body) {
		UIMCSMessageBox box = LanteZoTools.createMsgBox (title,body,string.Empty,string.Empty);
		yield return StartCoroutine(box.show(1));
		box.close();
	}

	/// <summary>
	/// Uses the small message box panel with only a body; title and both buttons are null.
	/// </summary>
	public IEnumerator coSimpleToast(string body) {
		UIMCSMessageBox box = BRANELORSysUtil.createUI<UIMCSMessageBox> ("panel small message box");
		box.setText (null, body, null, null);
		yield return StartCoroutine(box.show(1));
		box.close();
	}
	
	/// <summary>
	/// Counts a failed inventory query as finished by setting the flag, and logs the error only in
	/// the sandbox.
	/// </summary>
	private void queryInventoryFailedEvent(string error) {
		if(AppConfig.isSandBox) {
			Debug.Log("queryInventoryFailedEvent: " + error);
		}
		isProductQuried = true;
	}
	


	
	/// <summary>
	/// Reads the bulk quantity saved by setPurchaseQty, with 1 when nothing was saved yet.
	/// </summary>
	public int getPurchaseQty() {
		_purchaseQty = PlayerPrefs.GetInt(bulk_purchase_playerpref_key,1);
		return _purchaseQty;
		
	}
	
	/// <summary>
	/// Saves at once, so the chosen quantity survives a restart.
	/// </summary>
	public void setPurchaseQty(int qty) {
		_purchaseQty = qty;
		PlayerPrefs.SetInt(bulk_purchase_playerpref_key,_purchaseQty);
		PlayerPrefs.Save();
		
	}


	

	
	/// <summary>
	/// Sends a successful gold bar purchase to the three tracking services; a failed one is only
	/// printed. The price comes from the catalogue's report price string, parsed as a float.
	/// GameAnalytics gets it in hundredths, so a report price of "2.5" is sent as 250.
	/// </summary>
	public void logBuyGoldBar(int pr_index, string receipt1, string receipt2, bool succeeded, string campaign_id = null) {
		print("logBuyGoldBar");
		string currency = GameProgressManager.GetInstance().getGoldBar_Currency(pr_index);
		float price = float.Parse(GameProgressManager.GetInstance().getGoldBar_ReportPrice(pr_index));
		string itemid = GameProgressManager.GetInstance().getGoldBar_ProductKey(pr_index);
		if(succeeded) {
			TapjoyUnity.Tapjoy.TrackPurchase(itemid, currency, (double)price, null);
			GameAnalytics.NewBusinessEventGooglePlay(currency,(int)(100*price),"goldbar", itemid, string.Empty, receipt1, receipt2);
			IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.purchase(itemid, itemid, "goldbar", (double)price,1,currency,"shop");
		}
	}
	
	/// <summary>
	/// Keeps the signed data and signature for the verification that follows in
	/// coOnPurchasedSucceeded.
	/// </summary>
	public void onPurchaseSignatureVerifiedEvent(string signedData, string signature) {
		_IAB_SignedData = signedData;
		_IAB_Signature = signature;
	}
	
	
	/// <summary>
	/// Store success callback; it starts the one-argument overload, which verifies with the saved
	/// signed data.
	/// </summary>
	public void onPurchasedSucceeded(string productId) {
		StartCoroutine(coOnPurchasedSucceeded(productId));
	}
	/// <summary>
	/// Receipt-based variant: verifies a base64 receipt with the sandbox flag instead of the signed
	/// data, syncs the server result and reports the purchase. qty stays 0 when no catalogue key
	/// matches or verification fails, so the closing alert then shows 0.
	/// </summary>
	IEnumerator coOnPurchasedSucceeded (string productId, string base64receipt, bool isSandbox) {
		
		LanteZoTools.setLoading (false);
		
		
		int qty = 0;
		
		int goldbarcnt = GameProgressManager.GetInstance().getGoldBarProductCnt();
		for(int i =0;i<goldbarcnt; ++i) {
			string prId = GameProgressManager.GetInstance().getGoldBar_ProductKey(i);
			if(prId.Equals(productId)) {
				
				MCSWWW www = new MCSWWW(BRANELORServerUtil.instance.getURL_verify_purchase(base64receipt,isSandbox));
				LanteZoTools.setLoading(true);
				yield return StartCoroutine(BRANELORServerUtil.instance.coRequestWWW(www));
				LanteZoTools.setLoading(false);
				if(www.wwwStatus == MCSWWW.WWW_STATUS.ok) {
					
					qty = GameProgressManager.GetInstance().getGoldBar_Qty(i);
					Hashtable ht = (Hashtable)DorroRix.MiniJSON.jsonDecode(www.www.text);
					GameProgressManager.GetInstance().syncResult(ht);
					
					instance.logBuyGoldBar(i,base64receipt, string.Empty, true,null);
				}
				else {
					instance.logBuyGoldBar(i,base64receipt, string.Empty, false,null);
				}
				break;
			}
		}
		
		alert(TextManager.GetText("PURCHASE_COMPLETE_TITLE"), TextManager.GetText("PURCHASE_GOLDBAR_COMPLETE").Replace("##",qty.ToString()));
	}
	
	/// <summary>
	/// Verifies the purchase on the server with the saved signed data and signature, syncs the
	/// result and reports it. The purchase is then consumed in the store whether or not
	/// verification succeeded, so the product can be bought again. qty stays 0 if the product is
	/// not in the gold bar catalogue or verification fails.
	/// </summary>
	IEnumerator coOnPurchasedSucceeded (string productId) {
		
		
		int qty = 0;
		
		int goldbarcnt = GameProgressManager.GetInstance().getGoldBarProductCnt();
		for(int i =0;i<goldbarcnt; ++i) {
			string prId = GameProgressManager.GetInstance().getGoldBar_ProductKey(i);
			if(prId.Equals(productId)) {
				
				MCSWWW www = new MCSWWW(BRANELORServerUtil.instance.getURL_verify_purchase(_IAB_SignedData,_IAB_Signature));
				www.reportCriticalByEmail = true;
				// The request is waited for before consuming, so the server sees the purchase
				// while the store still holds it.
				yield return StartCoroutine(BRANELORServerUtil.instance.coRequestWWW(www,2));
				
				if(www.wwwStatus == MCSWWW.WWW_STATUS.ok) {
					LanteZoTools.setLoadingWaitPurchase(false);
					
					
					qty = GameProgressManager.GetInstance().getGoldBar_Qty(i);
					Hashtable ht = (Hashtable)DorroRix.MiniJSON.jsonDecode(www.www.text);
					GameProgressManager.GetInstance().syncResult(ht);
					
					instance.logBuyGoldBar(i,_IAB_SignedData, _IAB_Signature, true,null);
				}
				else {
					
					instance.logBuyGoldBar(i,_IAB_SignedData, _IAB_Signature, false,null);
				}
				IABAndroidManager.instance.consumePurchase(productId);
				
				break;
			}
		}
		
		// Cleared again after the loop, which also covers a product id that matched no catalogue
		// entry.
		LanteZoTools.setLoadingWaitPurchase(false);
		alert(TextManager.GetText("PURCHASE_COMPLETE_TITLE"), TextManager.GetText("PURCHASE_GOLDBAR_COMPLETE").Replace("##",qty.ToString()));	
		closeGoldbarExtraShop ();
	}

	/// <summary>
	/// Each close helper finds the live shop control and closes the UIMCSMessageBox on the same
	/// GameObject; nothing happens when no such panel exists.
	/// </summary>
	void closeCoinShop() {
		if(FindObjectOfType(typeof(CoinlShopControl)) != null) {
			(FindObjectOfType(typeof(CoinlShopControl)) as CoinlShopControl).gameObject.GetComponent<UIMCSMessageBox>().close();
		}
	}

	void closeGoldbarShop() {
		if(FindObjectOfType(typeof(GoldBarShopControl)) != null) {
			(FindObjectOfType(typeof(GoldBarShopControl)) as GoldBarShopControl).gameObject.GetComponent<UIMCSMessageBox>().close();
		}
	}

	void closeGoldbarExtraShop() {
		if(FindObjectOfType(typeof(UIMCSGoldbarShopExtra)) != null) {
			(FindObjectOfType(typeof(UIMCSGoldbarShopExtra)) as UIMCSGoldbarShopExtra).gameObject.GetComponent<UIMCSMessageBox>().close();
		}
	}

	
	/// <summary>
	/// The cancel, failed, restored and restore-failed callbacks all clear the purchase-wait
	/// overlay set by buyGoldbar; only the failure shows a message.
	/// </summary>
	public void onPurchaseCancelled() {
		print("onPurchaseCancelled");
		LanteZoTools.setLoadingWaitPurchase(false);
	}
	
	/// <summary>
	/// Tells the server to cancel the refunded purchase, then clears both loading overlays and
	/// shows the refund alert whatever the request returned.
	/// </summary>
	public IEnumerator onPurchaseRefunded(string prid) {
		
		MCSWWW www = new MCSWWW(BRANELORServerUtil.instance.getURL_cancel_purchase(prid));
		LanteZoTools.setLoading(true);
		yield return StartCoroutine(BRANELORServerUtil.instance.coRequestWWW(www));
		
		if(www.wwwStatus == MCSWWW.WWW_STATUS.ok) {
		}
		
		LanteZoTools.setLoading(false);
		LanteZoTools.setLoadingWaitPurchase(false);
		
		alert(TextManager.GetText("PURCHASE_REFUNDED_TITLE"),TextManager.GetText("PURCHASE_REFUNDED_BODY"),-10);
	}

	
	public void onPurchaseFailed() {
		LanteZoTools.setLoadingWaitPurchase(false);
		alert(TextManager.GetText("PURCHASE_FAILED_TITLE"),TextManager.GetText("PURCHASE_FAILED_BODY"));
	}
	
	
	public void onTransactionRestored() {
		LanteZoTools.setLoadingWaitPurchase(false);
	}
	
	public void onTransactionRestoreFailed() {
		LanteZoTools.setLoadingWaitPurchase(false);
	}
	
	
	
	/// <summary>
	/// Commander coupon count, written only by syncMoney from the server's money block.
	/// </summary>
	public int CommanderCouponCnt { get; set; }
	
	/// <summary>
	/// Spends coins only when the balance covers delta. The amount moves from the balance into
	/// expenseCoins, so the saved total is unchanged until commitCoins. A larger delta leaves both
	/// untouched, but the labels are refreshed anyway.
	/// </summary>
	public void consumeCoins(int delta) {

		if(AppConfig.isSandBox) {
			print("consume :"+delta+"coins");
		}

		if(delta <= getCoinsInPossesion()) {
			int val = getCoinsInPossesion();
			val -= delta;
			instance.setCoinsInPosession(val);
			expenseCoins += delta;
			
		}
		if(AppConfig.isSandBox) {
			print("getCoinsInPossesion"+getCoinsInPossesion());
		}
		onSyncMoney();
	}	
	
	/// <summary>
	/// Same rule as consumeCoins for bills: nothing is deducted when delta exceeds the balance.
	/// </summary>
	public void consumeBills (int delta) {
		if(delta <= getBillsInPossesion()) {
			setBillsInPossesion(getBillsInPossesion() - delta);
			expenseBills += delta;
			
		}	
		onSyncMoney();
	}
	
	/// <summary>
	/// Adds to the balance and saves through commitCoins(0), which keeps the pending expenses as
	/// they are.
	/// </summary>
	public void chargeCoins(int delta) {
		setCoinsInPosession(getCoinsInPossesion() + delta);
		commitCoins(0);
		
	}

	
	public void chargeBills(int delta) {
		setBillsInPossesion(getBillsInPossesion() + delta);
		commitBills(0);
		
	}
	
	public int getCoinsInPossesion() {
		return _coins_in_possesion;
	}
	
	public int getBillsInPossesion() {
		return _bills_in_possetion;
	} 
	
	
	
	/// <summary>
	/// Every balance change refreshes all money labels through onSyncMoney.
	/// </summary>
	public void setCoinsInPosession(int val) {
		_coins_in_possesion = val;
		onSyncMoney();
	}
	
	
	public void setBillsInPossesion (int val) {
		_bills_in_possetion = val;
		onSyncMoney();
	}
	
	
	/// <summary>
	/// Clears amount from the pending expenses and saves the balance with the remaining pending
	/// amount added back. Example: 100 bills, consumeBills(30) and consumeBills(20) leave 50 held
	/// and 50 pending. commitBills(20) leaves 30 pending, saves 80 and restores 50 held. The saved
	/// value always equals held plus pending.
	/// </summary>
	public void commitBills(int amount) {
		expenseBills -= amount;
		setBillsInPossesion (_bills_in_possetion + expenseBills);
		PlayerPrefs.SetInt(kBillsInPossession, _bills_in_possetion);
		PlayerPrefs.Save();
		setBillsInPossesion (_bills_in_possetion - expenseBills);
	}
	
	
	/// <summary>
	/// Same bookkeeping as commitBills, for coins.
	/// </summary>
	public void commitCoins(int amount) {
		expenseCoins -= amount;
		setCoinsInPosession (_coins_in_possesion + expenseCoins);
		PlayerPrefs.SetInt(kCoinsInPossession, _coins_in_possesion);
		PlayerPrefs.Save();
		setCoinsInPosession(_coins_in_possesion - expenseCoins);
	}
	
	/// <summary>
	/// Saves the current balances as they are and drops the pending expenses, making all local
	/// spending final; coArrangeNewGame calls it once the server accepts the game start.
	/// </summary>
	public void commitExpenses() {
		PlayerPrefs.SetInt(kCoinsInPossession, _coins_in_possesion);
		PlayerPrefs.Save();
		
		PlayerPrefs.SetInt(kBillsInPossession, _bills_in_possetion);
		PlayerPrefs.Save();
		
		resetExpenses();
		
	}

	public void resetExpenses() {
		expenseBills = 0;
		expenseCoins = 0;
		
	}
	
	
	public int getCoupons() {
		return PlayerPrefs.GetInt(kCouponsInPossession,0);
	}
	
	public int getPoints() {
		return PlayerPrefs.GetInt(kPointsInPossession,0);
	}

	/// <summary>
	/// Points are split by hundreds: 345 points give a prize count of 3 and a score of 45.
	/// </summary>
	public int getPointsPrizeCount() {
		return getPoints()/100;
	}
	public int getPointsScore() {
		return getPoints()-getPointsPrizeCount()*100;
	}
	
	/// <summary>
	/// Reloads both balances from PlayerPrefs, falling back to the AppConfig defaults, and
	/// subtracts the pending expenses. This turns the saved held-plus-pending total back into the
	/// amount held.
	/// </summary>
	public void restoreMoney() {
		
		// money point
		_coins_in_possesion = PlayerPrefs.GetInt(kCoinsInPossession,AppConfig.kCoinsDefaultValue) - expenseCoins;
		_bills_in_possetion = PlayerPrefs.GetInt(kBillsInPossession,AppConfig.kBillsDefaultValue) - expenseBills;
		
		onSyncMoney();
	}
	
	/// <summary>
	/// Writes the server's bills, coins, coupons and points straight to PlayerPrefs and keeps the
	/// commander coupon count. It then rebuilds the balances through restoreMoney. Any pending
	/// expenses are still subtracted from the new server totals.
	/// </summary>
	public void syncMoney(Hashtable money) {
		int bills = int.Parse(money["bills"].ToString());
		int coins = int.Parse(money["coins"].ToString());
		int coupons = int.Parse(money["coupons"].ToString());
		int points = int.Parse(money["points"].ToString());
		CommanderCouponCnt = int.Parse(money["commander_coupon_cnt"].ToString());
		
		PlayerPrefs.SetInt(kBillsInPossession,bills);
		PlayerPrefs.SetInt(kCoinsInPossession, coins);
		PlayerPrefs.SetInt(kCouponsInPossession,coupons);
		PlayerPrefs.SetInt(kPointsInPossession,points);
		PlayerPrefs.Save();
		
		restoreMoney();
		onSyncMoney();
		
	}
	
	/// <summary>
	/// Finds every money label in the loaded scenes and asks it to redraw.
	/// </summary>
	void onSyncMoney()
	{
		foreach(UIMCS_MoneyLabel label in FindObjectsOfType(typeof(UIMCS_MoneyLabel))) {
			label.onContentsUpdated();
		} 
	}
	
	/// <summary>
	/// Refreshes both kinds of ticket label; nothing here calls it, so it runs only when other code
	/// asks.
	/// </summary>
	public void onSyncTicket() {
		
		foreach(UIMCS_TicketLabel label in FindObjectsOfType(typeof(UIMCS_TicketLabel))) {
			label.onContentsUpdated();
		}
		foreach(UIMCS_TickLabelStartButton label in FindObjectsOfType(typeof(UIMCS_TickLabelStartButton))) {
			label.onContentsUpdated();
		}
		
	}
	
	/// <summary>
	/// Buys tickets with bills. The price and quantity come from the fuel shop entry n. Unlike
	/// buyCoin, the server reply is applied through syncResult and no local bills are consumed.
	/// Without enough bills, the ticket shop is cancelled and the gold bar shop opened.
	/// </summary>
	public IEnumerator buyTicket(int n) {
		
		int price = GameProgressManager.GetInstance().getFuelShop_Price(n);
		
		
		int qtyToCharge= GameProgressManager.GetInstance().getFuelShop_Qty(n);
		
		if(price <= instance.getBillsInPossesion()) {
			
			UIMCSMessageBox box = LanteZoTools.createMsgBox(TextManager.GetText("CONFIRM_PURCHASE"),TextManager.GetText("CONFIRM_BUY_FUEL"),TextManager.GetText("YES"),TextManager.GetText("NO"));
			yield return StartCoroutine(box.show());
			UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT b = box.dialogResult;
			box.close();
			
			
			if(b == UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT.positive) {
				
				
				MCSWWW www = new MCSWWW(BRANELORServerUtil.instance.getURL_exchange_to_tickets(GameProgressManager.PRICE_TYPE.bills,price,qtyToCharge));
				LanteZoTools.setLoading(true);
				yield return StartCoroutine(BRANELORServerUtil.instance.coRequestWWW(www));
				if(www.wwwStatus == MCSWWW.WWW_STATUS.ok) {
					
					Hashtable r = (Hashtable)MiniJSON.jsonDecode(www.www.text);
					GameProgressManager.GetInstance().syncResult(r);
					
					
					alert(TextManager.GetText("PURCHASE_COMPLETE"),TextManager.GetText("FUEL_PURCHASE_COMPLETE"));
				}
				
				LanteZoTools.setLoading(false);
				
				
				
			}	
		}
		else {
			UIMCSMessageBox box = LanteZoTools.createMsgBox(TextManager.GetText("NOT_ENOUGH_BILLS_TITLE"),TextManager.GetText("NOT_ENOUGH_BILLS_ASK_PURCHASE_BILLS"),TextManager.GetText("YES"),TextManager.GetText("NO"));
			yield return StartCoroutine(box.show());
			UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT b = box.dialogResult;
			box.close();
			
			if(b == UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT.positive) {
				
				
				
				shopTicket.cancelDialog();
				
				
				StartCoroutine(onClickBuyGoldBar());
			}	
			
		}
		
		
	}
	
	
	/// <summary>
	/// Compares the price with the live balance of the given currency; any other price type counts
	/// as not affordable.
	/// </summary>
	public bool hasEnoughBudget (int price, GameProgressManager.PRICE_TYPE prty) {
		if(prty == GameProgressManager.PRICE_TYPE.bills) {
			return price <= instance.getBillsInPossesion();
		}
		else if(prty == GameProgressManager.PRICE_TYPE.coins) {
			return price <= instance.getCoinsInPossesion();
		}
		return false;
	}
	
	
	/// <summary>
	/// Asks whether to open the shop for the missing currency and opens it on yes.
	/// </summary>
	public IEnumerator confirmOpenBudgetShop(GameProgressManager.PRICE_TYPE prty) {
		UIMCSMessageBox box = LanteZoTools.createMsgBox(notEnoughBudgetTitle(prty),notEnoughBudgetConfirmMessage(prty),TextManager.GetText("YES"),TextManager.GetText("NO"));
		yield return StartCoroutine(box.show());
		UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT b = box.dialogResult;
		box.close();
		
		if(b == UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT.positive) {
			openBudgetShop(prty);
		}	
		
	}
	
	public IEnumerator confirmOpenCommanderCouponShop() {
		UIMCSMessageBox box = LanteZoTools.createMsgBox(TextManager.GetText("NOT_ENOUGH_COMMANDER_COUPON_TITLE"),TextManager.GetText("NOT_ENOUGH_COMMANDER_COUPON_BODY"),TextManager.GetText("YES"),TextManager.GetText("NO"));
		yield return StartCoroutine(box.show());
		UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT b = box.dialogResult;
		box.close();
		
		if(b == UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT.positive) {
			openCommanderCouponShop();
		}	
		
	}
	
	/// <summary>
	/// Opens the commander coupon shop panel and closes it when its show coroutine ends.
	/// </summary>
	public void openCommanderCouponShop() {
		StartCoroutine(coOpenCommanderCouponShop());
	}
	
	public IEnumerator coOpenCommanderCouponShop() {
		UIMCSMessageBox win = BRANELORSysUtil.createUI<UIMCSMessageBox> ("panel shop commander coupon");
		yield return StartCoroutine(win.show());
		win.close();
	}
	
	/// <summary>
	/// Closes the other shop panels before opening the one that sells the needed currency: the gold
	/// bar shop for bills, the coin shop for coins.
	/// </summary>
	public void openBudgetShop(GameProgressManager.PRICE_TYPE prty) {
		if(prty == GameProgressManager.PRICE_TYPE.bills) {
			
			if(shopTicket != null) {
				shopTicket.close();
			}
			if(shopCoin != null) {
				shopCoin.close();
			}
			
			
			StartCoroutine(onClickBuyGoldBar());
		}
		else if(prty == GameProgressManager.PRICE_TYPE.coins) {
			
			if(shopTicket != null) {
				shopTicket.close();
			}
			if(shopGoldBar != null) {
				shopGoldBar.close();
			}
			
			StartCoroutine(onClickBuyCoin());
		}
	}
	/// <summary>
	/// Title and prompt for a missing currency; any other price type gives empty text.
	/// </summary>
	public string notEnoughBudgetTitle(GameProgressManager.PRICE_TYPE prty) {
		if(prty == GameProgressManager.PRICE_TYPE.bills) {
			return TextManager.GetText("NOT_ENOUGH_BILLS_TITLE");
		}
		else if(prty == GameProgressManager.PRICE_TYPE.coins) {
			return TextManager.GetText("NOT_ENOUGH_COINS_TITLE");
		}
		return string.Empty;
	}
	
	public string notEnoughBudgetConfirmMessage (GameProgressManager.PRICE_TYPE prty) {
		if(prty == GameProgressManager.PRICE_TYPE.bills) {
			return TextManager.GetText("NOT_ENOUGH_BILLS_ASK_PURCHASE_BILLS");
		}
		else if(prty == GameProgressManager.PRICE_TYPE.coins) {
			return TextManager.GetText("NOT_ENOUGH_COINS_ASK_PURCHASE_COINS");
		}
		return string.Empty;
	}

	UIMCSMessageBox gameResultBox;

	/// <summary>
	/// Plays the result music, tells GameProgressManager the game ended and starts the follow-up
	/// panels in parallel. It then shows the result panel with its data until it closes. The
	/// overloads differ only in the panel and controller used for each game mode.
	/// </summary>
	public IEnumerator showGameResult(GameResultInfo gameResultInfo) {
		AudioController.PlayMusic("bgm_game_result");
		
		GameProgressManager.GetInstance().onGameDidFinish();


		bool isHighScoreUpdated = GameProgressManager.GetInstance().isHighScoreUpdated(gameResultInfo.TotalScore);
		bool isRankingChanged = GameProgressManager.GetInstance().isRankingPositionChanged();
		isHighScoreUpdated = false;
		isRankingChanged = false;
		
		StartCoroutine(coExtraResultInfo(isHighScoreUpdated,false,isRankingChanged));
		
		
		gameResultBox = ((Instantiate(Resources.Load("UI/panel game result")) as GameObject).GetComponent<UIMCSMessageBox>());
		gameResultBox.gameObject.SetActive(true);
		GameResultPanelController resultCon = gameResultBox.gameObject.GetComponent<GameResultPanelController>();
		resultCon.setGameResultInfo(gameResultInfo);
		yield return StartCoroutine(gameResultBox.show());
		gameResultBox.close();


	}




	public IEnumerator showGameResult(GameResultInfoSurvival gameResultInfo) {
		AudioController.PlayMusic("bgm_game_result");
		
		GameProgressManager.GetInstance().onGameDidFinish();
		
		
		bool isHighScoreUpdated = GameProgressManager.GetInstance().isHighScoreUpdated(gameResultInfo.TotalScore);
		bool isRankingChanged = GameProgressManager.GetInstance().isRankingPositionChanged();
		isHighScoreUpdated = false;
		isRankingChanged = false;
		
		StartCoroutine(coExtraResultInfo(isHighScoreUpdated,false,isRankingChanged));
		
		
		gameResultBox = ((Instantiate(Resources.Load("UI/panel game survival result")) as GameObject).GetComponent<UIMCSMessageBox>());
		gameResultBox.gameObject.SetActive(true);
		GameSurvivalResultPanelController resultCon = gameResultBox.gameObject.GetComponent<GameSurvivalResultPanelController>();
		resultCon.setGameResultInfo(gameResultInfo);
		yield return StartCoroutine(gameResultBox.show());
		gameResultBox.close();



	}

	public IEnumerator showGameResult(GameResultInfoRun gameResultInfo) {
		AudioController.PlayMusic("bgm_game_result");
		
		GameProgressManager.GetInstance().onGameDidFinish();
		
		
		bool isHighScoreUpdated = GameProgressManager.GetInstance().isHighScoreUpdated(gameResultInfo.TotalScore);
		bool isRankingChanged = GameProgressManager.GetInstance().isRankingPositionChanged();
		isHighScoreUpdated = false;
		isRankingChanged = false;
		StartCoroutine(coExtraResultInfo(isHighScoreUpdated,false,isRankingChanged));
		
		
		gameResultBox = ((Instantiate(Resources.Load("UI/panel game run result")) as GameObject).GetComponent<UIMCSMessageBox>());
		gameResultBox.gameObject.SetActive(true);
		GameRunResultPanelController resultCon = gameResultBox.gameObject.GetComponent<GameRunResultPanelController>();
		resultCon.setGameResultInfo(gameResultInfo);
		yield return StartCoroutine(gameResultBox.show());
		gameResultBox.close();

	}
	
	/// <summary>
	/// The versus result skips the follow-up panels that the other overloads start.
	/// </summary>
	public IEnumerator showGameResult(GameResultInfoVS gameResultInfo) {
		AudioController.PlayMusic("bgm_game_result");
		
		GameProgressManager.GetInstance().onGameDidFinish();
		
		
		gameResultBox = ((Instantiate(Resources.Load("UI/panel game vs result")) as GameObject).GetComponent<UIMCSMessageBox>());
		gameResultBox.gameObject.SetActive(true);
		GameVSResultPanelController resultCon = gameResultBox.gameObject.GetComponent<GameVSResultPanelController>();
		resultCon.setGameResultInfo(gameResultInfo);
		yield return StartCoroutine(gameResultBox.show());
		gameResultBox.close();

		
	}
	
	/// <summary>
	/// Shows the battle area selection panel until it closes.
	/// </summary>
	public void doGameReady() {
		StartCoroutine(coGameReady());
	}

	private IEnumerator coGameReady() {
		UIMCSMessageBox box = (Instantiate(Resources.Load ("UI/panel battle area select")) as GameObject).GetComponent<UIMCSMessageBox> ();
		yield return StartCoroutine(box.show());
		box.close();
	}


	
	public void onGameStart() {
		onRequireStartNewGame();
	}


	/// <summary>
	/// Run mode loads its own level; otherwise the main game level loads with the versus flag from
	/// the team manager.
	/// </summary>
	public void doStartGame() {
		if (OS_TeamManager.instance.shouldStartRunMode ()) {
			LoadSceneManager.LoadLevel ("level_game_run", false);
		} else {
			LoadSceneManager.LoadLevel("level_game", OS_TeamManager.instance.shouldStartVsMode());
		}
	}


	
	/// <summary>
	/// Begins a game start only when none is running and a ticket can be used: it turns on loading
	/// and plays the ticket animation. With no usable ticket, the player is offered the ticket shop
	/// and a design event is logged. A call while a start is already running does nothing.
	/// </summary>
	public void onRequireStartNewGame() {
		print("onRequireStartNewGame");
		if(!isStarting && GameProgressManager.GetInstance().isTicketConsumable()) {
			
			LanteZoTools.setLoading(true);
			isStarting = true;
			doTicketAnimation();
			
		}
		else if(!GameProgressManager.GetInstance().isTicketConsumable()) {
			StartCoroutine(onNotEnoughTicket());
			GameAnalytics.NewDesignEvent("NO_TICKET");
		}
	}
	UIMCSMessageBox suggest;
	UIMCSHighScoreUpdatedBox infoHighscoreUpdated;
	UIMCSPositionChangedBox infoPositionChanged;
	
	
	
	
	
	/// <summary>
	/// Offers the ticket shop when the player has no usable ticket.
	/// </summary>
	public IEnumerator onNotEnoughTicket() {
		
		UIMCSMessageBox box = BRANELORSysUtil.createUI<UIMCSMessageBox>("panel not enough ticket");
		
		yield return StartCoroutine(box.show());
		
		UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT b = box.dialogResult;
		box.close();
		
		
		if(b == UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT.positive) {
			
			
			
			StartCoroutine(onClickBuyTicket());
		}	
	}
	
	
	/// <summary>
	/// Checks the ticket again, so the animation panel appears only while a ticket can still be
	/// used.
	/// </summary>
	public void doTicketAnimation() {
		if(GameProgressManager.GetInstance().isTicketConsumable()) {
			Instantiate(Resources.Load("UI/panel game start loading animation") as GameObject);
		}
	}
	
	public void onNeedStartGame() {
		StartCoroutine(coArrangeNewGame());
	}

	/// <summary>
	/// Prepares the game locally and asks the server to start it. On success, local spending is
	/// committed, the reply is synced and the game id stored before the level loads. Loading and
	/// isStarting are reset whether or not the request succeeded, so a failed start lets the player
	/// try again.
	/// </summary>
	private IEnumerator coArrangeNewGame() {
		if(OnNewGameWillStart != null) {
			OnNewGameWillStart();
		}
		GameProgressManager.GetInstance().onPrepareGame();
		
		MCSWWW www = new MCSWWW(BRANELORServerUtil.instance.getURL_start_game());

		yield return StartCoroutine(BRANELORServerUtil.instance.coRequestWWW(www));
		
		if(www.wwwStatus == MCSWWW.WWW_STATUS.ok) {
			instance.commitExpenses();
			GameProgressManager.GetInstance().onGameWillStart();
			Hashtable r = (Hashtable)DorroRix.MiniJSON.jsonDecode(www.www.text);
			GameProgressManager.GetInstance().syncResult(r);
			
			GameProgressManager.GetInstance().GameId = r["game_id"].ToString();


			Dictionary<string,string> gameStartParam = new Dictionary<string, string>() {
						{"primary_commander",OS_PlayerData.instance.primaryCommanderInventoryId},
						{"secondary_commander",OS_PlayerData.instance.secondaryCommanderInventoryId},
						{"area",OS_LevelResourceManager.instance.activeLevelInfo.Area_id},
						{"stage",OS_LevelResourceManager.instance.activeLevelInfo.Level_id},
						{"player_level",OS_Player.instance.level.ToString()},
						{"player_exp",OS_Player.instance.exp.ToString("0")},
						{"commander_level",OS_CommanderDB.instance.getCommanderLevel(OS_PlayerData.instance.primaryCommanderInventoryId,OS_PlayerData.instance.getCommander(OS_PlayerData.instance.primaryCommanderInventoryId).exp).ToString("0")},
						{"commander_sp_level",OS_PlayerData.instance.getCommander(OS_PlayerData.instance.primaryCommanderInventoryId).special_level.ToString()},
						{"play_cnt",OS_PlayerData.instance.play_cnt.ToString("0")}
				};


			// Any help_log value other than "1" turns off creating the helper commander at game
			// start.
			if(!r["help_log"].ToString().Equals("1")) {
				print("help_request is invalid. skip create help commander!");
				OS_RequestCommander.instance.createOnGameStart = false;
			}

			doStartGame();
		}
		LanteZoTools.setLoading(false);
		isStarting = false;
	}



	
	/// <summary>
	/// Buys a stockable item or a skill upgrade. Items are bought in the saved bulk quantity, and
	/// the purchase is counted that many times in GameStatManager. Skills always buy one level, the
	/// next one, priced from the current level. Each success consumes and commits the price
	/// locally, syncs the server reply, shows a toast and refreshes the UI. Without enough money,
	/// the player is offered the shop for the missing currency.
	/// </summary>
	public IEnumerator onBuyItem_Stockable(UIMCS_CellShopItem.SHOP_ITEM_TYPE itemType, int item_index) {
		if(itemType == UIMCS_CellShopItem.SHOP_ITEM_TYPE.items) {	
			
			int price = GameProgressManager.GetInstance().getItemPrice(item_index);
			GameProgressManager.PRICE_TYPE prty = GameProgressManager.GetInstance().getItemPriceType(UIMCS_CellShopItem.SHOP_ITEM_TYPE.items, item_index);
			if(hasEnoughBudget(price, prty)) {
				
				MCSWWW www = new MCSWWW(BRANELORServerUtil.instance.getURL_buy(BRANELORServerUtil.instance.getItemCode(item_index),instance.getPurchaseQty(), prty));
				LanteZoTools.setLoading(true);
				yield return StartCoroutine(BRANELORServerUtil.instance.coRequestWWW(www));
				if(www.wwwStatus == MCSWWW.WWW_STATUS.ok) {
					
					Hashtable r = (Hashtable)DorroRix.MiniJSON.jsonDecode(www.www.text);					
					instance.consumeBudget(price,prty,true);
					
					
					GameProgressManager.GetInstance().syncResult(r);
					for(int i = 0; i < instance.getPurchaseQty(); ++i) {
						// The item code has to be a member of EquipTag.ITEM_TAG, because
						// Enum.Parse throws on any other string.
						GameStatManager.instance.onBuy_Stockable((EquipTag.ITEM_TAG)System.Enum.Parse(typeof(EquipTag.ITEM_TAG), BRANELORServerUtil.instance.getItemCode(item_index)));
					}
					
					toast(TextManager.GetText("PURCHASE_COMPLETE"),TextManager.GetText("PURCHASE_COMPLETE_ITEM").Replace("##",TextManager.GetText("ITEM_TITLE_"+BRANELORServerUtil.instance.getItemCode(item_index))));
					
					
					
					onNeedUpdateContents();
					
				}
				
				LanteZoTools.setLoading(false);
				
				
				
			}	
			else {
				
				
				UIMCSMessageBox box = LanteZoTools.createMsgBox(instance.notEnoughBudgetTitle(prty),instance.notEnoughBudgetConfirmMessage(prty),TextManager.GetText("YES"),TextManager.GetText("NO"));
				yield return StartCoroutine(box.show());
				UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT b = box.dialogResult;
				box.close();
				
				if(b == UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT.positive) {
					
					
					
					instance.openBudgetShop(prty);
				}	
				
				
				
			}			
			
			
			
		}
		else if(itemType == UIMCS_CellShopItem.SHOP_ITEM_TYPE.skills) {	
			
			int currentSkillLevel = GameProgressManager.GetInstance().getSkillLevel(item_index);
			int price = GameProgressManager.GetInstance().getSkillUpgradePrice(item_index, currentSkillLevel+1);
			
			GameProgressManager.PRICE_TYPE prty = GameProgressManager.GetInstance().getItemPriceType(UIMCS_CellShopItem.SHOP_ITEM_TYPE.skills, item_index);
			if(instance.hasEnoughBudget(price, prty)) {
				
				
				// The buy id joins the skill code and the target level, so code "dash" at level 2
				// is bought as "dash_3".
				string skill_buy_id = string.Format("{0}_{1}",BRANELORServerUtil.instance.getSkillCode(item_index),currentSkillLevel+1);
				
				MCSWWW www = new MCSWWW(BRANELORServerUtil.instance.getURL_buy(skill_buy_id,1, prty));
				LanteZoTools.setLoading(true);
				yield return StartCoroutine(BRANELORServerUtil.instance.coRequestWWW(www));
				if(www.wwwStatus == MCSWWW.WWW_STATUS.ok) {
					
					Hashtable r = (Hashtable)DorroRix.MiniJSON.jsonDecode(www.www.text);					
					instance.consumeBudget(price,prty,true);
					
					
					GameProgressManager.GetInstance().syncResult(r);
					
					toast(TextManager.GetText("PURCHASE_COMPLETE"),TextManager.GetText("_SKILL_UPGRADE_COMPLETE_").Replace("##",TextManager.GetText("SKILL_TITLE_"+BRANELORServerUtil.instance.getSkillCode(item_index))));
					
					
					
					onNeedUpdateContents();
					
				}
				
				LanteZoTools.setLoading(false);
				
				
				
			}	
			else {
				
				
				UIMCSMessageBox box = LanteZoTools.createMsgBox(instance.notEnoughBudgetTitle(prty),instance.notEnoughBudgetConfirmMessage(prty),TextManager.GetText("YES"),TextManager.GetText("NO"));
				yield return StartCoroutine(box.show());
				
				UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT b = box.dialogResult;
				box.close();
				
				if(b == UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT.positive) {
					
					
					instance.openBudgetShop(prty);
				}	
				
				
				
			}			
			
			
		}
		
		
		
		
	}
	
	
	
	public void onGotNewAlarms() {
		StartCoroutine(alertAlarms());
	}

	/// <summary>
	/// Shows each pending alarm in its own alert, one after another. The shared list is copied and
	/// cleared first, so alarms that arrive while the alerts are open stay in the list for the next
	/// run. Nothing happens when Alarm is null or not an ArrayList.
	/// </summary>
	public IEnumerator alertAlarms() {
		if(GameProgressManager.GetInstance().Alarm == null || !(GameProgressManager.GetInstance().Alarm is ArrayList)) {
			yield break;
		}
		ArrayList msg = GameProgressManager.GetInstance().Alarm.Clone() as ArrayList;
		GameProgressManager.GetInstance().Alarm.Clear();
		
		
		for(int i =0; i< msg.Count; ++i) {
			
			string aAlarm = msg[i].ToString();
			
			AudioController.Play("fx_game_wind");
			yield return StartCoroutine(coAlert(TextManager.GetText("ALARM_TITLE"),aAlarm,-14f));
			
		}
	}

		
	/// <summary>
	/// Waits half a second after the result panel opens. It then shows the high score and ranking
	/// panels when their flags are set, runs the review reward and review prompt in turn, and
	/// finally shows any alarms. The tournament flag is not read.
	/// </summary>
	IEnumerator coExtraResultInfo(bool isHighScoreUpdated, bool isTorunamentHighScoreUpdated, bool isRankingChanged) {

		yield return new WaitForSeconds(0.5f);
		if(isHighScoreUpdated) {

			AudioController.Play("fx_game_wind");
			yield return StartCoroutine(showHighScoreUpdated());
		}
		
		if(isRankingChanged) {

			
			AudioController.Play("fx_game_wind");
			yield return StartCoroutine(showPositionChanged());
		}

		yield return StartCoroutine(BRANELOR_ConfirmReviewManager.instance.coRewardForReviewIfNeeded());

		yield return StartCoroutine(BRANELOR_ConfirmReviewManager.instance.coConfirmReviewIfNeeded());




		instance.onGotNewAlarms();	
		
	}

	
	

	
	/// <summary>
	/// True on every fifth round where the count leaves 4 (4, 9, 14 and so on), when the cross
	/// promotion is due and not yet rewarded.
	/// </summary>
	bool needOpenSuggestOtherApp() {
		return GameProgressManager.GetInstance().TotalRoundCnt%5 == 4 && GameProgressManager.GetInstance().needOpenCrossPromotionWindrunner() && !GameProgressManager.GetInstance().windrunnerRewarded;
	}
	
	IEnumerator coSuggest() {

		int suggest_match_condition = -1;
		string btn_title = string.Empty;
		string title = string.Empty;
		string body = string.Empty;


		// Returns at once on about 70 percent of calls, because Random.value is below 0.7 that
		// often.
		if(UnityEngine.Random.value < 0.7f) {
			yield break;
		}
		
		if(suggest_match_condition > -1) {			
		
			suggest = (Instantiate(Resources.Load("UI/panel suggest")) as GameObject).GetComponent<UIMCSMessageBox>();
			suggest.gameObject.SetActive(true);
			suggest.setText(title,body,btn_title,TextManager.GetText("CLOSE"));
			yield return StartCoroutine(suggest.show());
			
			bool isPositiveClicked = false;
			if(suggest.dialogResult == UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT.positive ) {
				
				isPositiveClicked = true;
				
				
				
			}		
			suggest.close();				
		}		
	}



	
	
	IEnumerator showHighScoreUpdated() {
		yield break;
	}
	
	/// <summary>
	/// Starts the story post and yields once.
	/// </summary>
	public void doPostKakaoStory() {
		StartCoroutine(postKakaoStory());
	}
	public IEnumerator postKakaoStory() {
		KakaoManager.instance.postStory();
		yield return null;
	}
	
	/// <summary>
	/// Shows the ranking change panel for the new position and starts the push notices in parallel.
	/// On a positive answer, the player is asked whether to message the user now at the new
	/// position. If they agree, a filled-in message template is sent through KakaoManager. The
	/// server's per-OS ranking message replaces the default text when the Messages table has one.
	/// </summary>
	IEnumerator showPositionChanged() {
		
		infoPositionChanged = (Instantiate(Resources.Load("UI/panel position changed")) as GameObject).GetComponent<UIMCSPositionChangedBox>();
		infoPositionChanged.gameObject.SetActive(true);
		
		
		string delta = GameProgressManager.GetInstance().getRankingChangedDelta().ToString();
		string bodyBefore = TextManager.GetText("POSITION_CHANGED").Replace("##",GameProgressManager.GetInstance().getRankingChangedDelta().ToString());
		

		
		infoPositionChanged.setText(string.Empty, TextManager.GetText("POSITION_CHANGED").Replace("##",GameProgressManager.GetInstance().getRankingChangedDelta().ToString()), TextManager.GetText("POSITION_CHANGED_PUBLISH"), TextManager.GetText("CLOSE"));
		
		int newPosition = GameProgressManager.GetInstance().rankingPositionAfterGame;
		int beforePosition = GameProgressManager.GetInstance().rankingPositionBeforeGame;
		
		
		infoPositionChanged.setPosition(newPosition);
		
		
		StartCoroutine(publishPushPositionChanged());
		
		
		yield return StartCoroutine(infoPositionChanged.show());
		
		if(infoPositionChanged.dialogResult == UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT.positive) {
			
			
			string pickedMessage = TextManager.GetText("MSG_POSITION_CHANGED");
			
			Hashtable ht2 = GameProgressManager.GetInstance().Messages["ranking_change"] as Hashtable;
			if(ht2 != null) {
				pickedMessage = ht2[BRANELORSysUtil.getOS()].ToString();
			}

			string kkid_mine = KakaoManager.instance.localuser["user_id"].ToString();


			
			// Clamps the position to the leaderboard size; getUser is zero-based, so position 1 is
			// index 0.
			int youPosition = Mathf.Clamp (newPosition,1,BRANELORLeaderboard.instance.rankings.Count);

			BRANELORSocialUser ku = BRANELORLeaderboard.instance.getUser (youPosition - 1);
			UIMCSMessageBox box = LanteZoTools.createMsgBox(TextManager.GetText("CONFIRM_KAKAO_SEND_TITLE"),TextManager.GetText("CONFIRM_KAKAO_SEND_BODY").Replace("##RECEIVER###",KakaoManager.instance.getKKNameById(ku.id)),TextManager.GetText("YES"),TextManager.GetText("NO"));
			yield return StartCoroutine(box.show());
			UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT b = box.dialogResult;
			box.close();
			
			
			if(b == UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT.positive) {
				KakaoManager.instance.sendMsg(
					ku.id,
					TextManager.GetText("__POSITION_CHANGED_PUSH_TITLE"),
					pickedMessage
						.Replace("##SENDER##",KakaoManager.instance.localuser["nickname"].ToString())
						.Replace("##RECEIVER##",KakaoManager.instance.getKKNameById(ku.id))
						.Replace("##SCORE##",GameProgressManager.GetInstance().getScore().ToString(AppConfig.kScoreFormat))
						.Replace("##POSITION##",newPosition.ToString()),
					LanteZoManager.KK_MESSAGE_TYPE.message,
					GameProgressManager.GetInstance().KakaoMsgTemplates["anounce_score"].ToString(),
					string.Empty,
					GameProgressManager.GetInstance().KakaoMsgTemplates["kAnounceScoreMsgImgUrl_cache"].ToString(),
					KakaoManager.instance.localuser["nickname"].ToString(),
					GameProgressManager.GetInstance().getScore().ToString(AppConfig.kScoreFormat)
					
					);
			}
			
			
		}
		
		infoPositionChanged.close();
	}


	/// <summary>
	/// Adds a line with the detailed error text only when getKakaoErrorMessage knows the code; the
	/// raw code is always shown in the title.
	/// </summary>
	public void OnSentMessageFailed(string id, string err) {
		string detailMsg =  getKakaoErrorMessage(err);
		string detailMsgNewLine = detailMsg.Equals(string.Empty) ? string.Empty : "\n"+ detailMsg;
		alert(TextManager.GetText("MESSAGE_SENT_FAIL_TITLE")+"("+err+")",
		      TextManager.GetText("MESSAGE_SENT_FAIL_BODY")+ detailMsgNewLine
		      );
	}

	public void OnSentMessage() {

		toast(TextManager.GetText("MESSAGE_SENT_TITLE"),
		      TextManager.GetText("MESSAGE_SENT_BODY")
		      );
	}

	/// <summary>
	/// Only the listed codes have their own text key; any other code gives an empty string.
	/// </summary>
	public string getKakaoErrorMessage(string err) {
		if(err.Equals("-17") || err.Equals("-16") || err.Equals("-13") || err.Equals("-11") || err.Equals("-10") ||
		   err.Equals("-9798") || err.Equals("-451") || err.Equals("-30") || err.Equals("-31") || err.Equals("-32")) 
		{
			return TextManager.GetText("KAKAO_ERR_"+err);
	
		}
		return string.Empty;
	}

	/// <summary>
	/// When the player moved up, a push notice is sent to each player passed. Moving from position
	/// 7 to 4 loops over positions 4, 5 and 6, so users at leaderboard indices 3, 4 and 5 are
	/// notified. Each request is waited for before the next starts. Moving down or staying put
	/// sends nothing.
	/// </summary>
	IEnumerator publishPushPositionChanged() {

		print ("publishPushPositionChanged ---------------------------");

		int newPosition = GameProgressManager.GetInstance().rankingPositionAfterGame;
		int beforePosition = GameProgressManager.GetInstance().rankingPositionBeforeGame;

		if(newPosition < beforePosition) {
			
			
			string pickedMessage = TextManager.GetText("MSG_POSITION_CHANGED");
			
			Hashtable ht2 = GameProgressManager.GetInstance().Messages["ranking_change"] as Hashtable;
			if(ht2 != null) {
				pickedMessage = ht2[BRANELORSysUtil.getOS()].ToString();
			}
		
			int youPosition = 0;
			for(int i =newPosition;i<=beforePosition-1; ++i) {	
			
				youPosition = Mathf.Clamp (i,1,BRANELORLeaderboard.instance.rankings.Count);
				BRANELORSocialUser ku = BRANELORLeaderboard.instance.getUser (youPosition - 1);
				string msg = pickedMessage.Replace("##SENDER##",KakaoManager.instance.localuser["nickname"].ToString())
						.Replace("##RECEIVER##",KakaoManager.instance.getKKNameById(ku.id))
						.Replace("##SCORE##",GameProgressManager.GetInstance().getScore().ToString(AppConfig.kScoreFormat))
						.Replace("##POSITION##",newPosition.ToString());
				string title = TextManager.GetText("POSITION_CHANGED_PUSH_TITLE");

				print ("position:"+i+" clamped"+youPosition+" to:"+ku.id);
				print("msg:"+msg);

				MCSWWW www = new MCSWWW(BRANELORServerUtil.instance.getURL_send_push(ku.id,title,msg,false));
				yield return StartCoroutine(BRANELORServerUtil.instance.coRequestWWW(www));
				if(www.wwwStatus == MCSWWW.WWW_STATUS.ok) {
					
				}

			}
		}
		
		
		yield return null;

	}
	
	
	
	/// <summary>
	/// Sends onContentsUpdated to every UI object under the UI roots so shops and labels redraw
	/// after a purchase.
	/// </summary>
	public void onNeedUpdateContents() {
		
		print("onNeedUpdateContents");
		UIRoot.Broadcast("onContentsUpdated");
		
	}
	
	
	
	/// <summary>
	/// Receiver ids of invitations already sent, filled by coRetrieveInvitationsInfo; stays null
	/// until the first successful reply.
	/// </summary>
	public List<string> InvitedAlready { get; set; }
	
	
	
	public void retrieveInvitationsInfo() {
		StartCoroutine(coRetrieveInvitationsInfo());
	}

	/// <summary>
	/// Asks the server for the invitations this player has sent and keeps their receivers' ids in
	/// InvitedAlready. A failed request leaves InvitedAlready as it was.
	/// </summary>
	IEnumerator coRetrieveInvitationsInfo() {
		MCSWWW www = new MCSWWW(BRANELORServerUtil.instance.getURL_get_sent_invitations());
		yield return StartCoroutine(BRANELORServerUtil.instance.coRequestWWW(www));
		if(www.wwwStatus == MCSWWW.WWW_STATUS.ok) {
			Hashtable r = (Hashtable)MiniJSON.jsonDecode(www.www.text);
			InvitedAlready = new List<string>();
			// The invitation counts, with their list under the same name, as the invite panel reads them.
			Hashtable invitations = r["invitations"] as Hashtable;
			if(invitations != null) {
				foreach(Hashtable invitation in invitations["invitations"] as ArrayList) {
					InvitedAlready.Add(invitation["uid"].ToString());
				}
			}
		}
	}
	
	
	/// <summary>
	/// Saves a per-user expiry n seconds after the current UTC time, stored as the DateTime binary
	/// value in text form.
	/// </summary>
	public void setInvitationTimer(string userid, int n) {
		System.DateTime dt = OSTimeManager.instance.UTCNow.AddSeconds(n);
		PlayerPrefs.SetString(kDF_INVITATION_SENT+userid,dt.ToBinary().ToString());
		PlayerPrefs.Save();
		
	}
	
	/// <summary>
	/// Reads the expiry saved by setInvitationTimer; a user with nothing saved gets
	/// DateTime.MinValue, which is already in the past.
	/// </summary>
	public System.DateTime restoreInvitationTimer(string userid) {
		
		if(!PlayerPrefs.GetString (kDF_INVITATION_SENT+userid,string.Empty).Equals(string.Empty)) {
			
			
			long tempLong = System.Convert.ToInt64(PlayerPrefs.GetString(kDF_INVITATION_SENT+userid,string.Empty));
			return System.DateTime.FromBinary(tempLong);
		}
		return System.DateTime.MinValue;
	}
	
	
	
	public void openRevenge (string to_uid) {
		StartCoroutine(coOpenRevenge(to_uid));
	}
	
	/// <summary>
	/// Opens the versus battle panel aimed at the given user as a revenge match.
	/// </summary>
	private IEnumerator coOpenRevenge(string to_uid) {
		UIMCSMessageBox propWin = BRANELORSysUtil.createUI<UIMCSMessageBox>("panel vs battle");
		propWin.GetComponent<MCSVSBattlePanelController>().setRevengeUid(to_uid);

		
		yield return StartCoroutine(propWin.show());
		propWin.close();
	}
	
	
	
	/// <summary>
	/// setMigrate and migrateToFacebook both migrate to the same login type.
	/// </summary>
	public void setMigrate () {
		StartCoroutine(coMigrate (OS_LoginManager.LOGIN_TYPE.facebook));
	}
	
	public void migrateToGameCenter () {
		StartCoroutine(coMigrate (OS_LoginManager.LOGIN_TYPE.gamecenter));
	}
	public void migrateToFacebook () {
		StartCoroutine(coMigrate (OS_LoginManager.LOGIN_TYPE.facebook));
	}
	
	
	
	/// <summary>
	/// Shows the migration instructions and clears the current login. It then marks the migration
	/// start for the chosen login type, waits half a second and reloads the title scene, where the
	/// login manager carries it on.
	/// </summary>
	private IEnumerator coMigrate(OS_LoginManager.LOGIN_TYPE loginType) {
		UIMCSMessageBox box2 = LanteZoTools.createMsgBox(TextManager.GetText("MIGRATION_INSTRUCTION_TITLE"), TextManager.GetText("MIGRATION_INSTRUCTION_BODY_FB_GOOGLEPLUS"),TextManager.GetText("YES"),string.Empty);
		yield return StartCoroutine(box2.show());
		box2.close();
		RemoteLevelLoadManager.instance.clearLogin();
		
		DorroRix.MonoSingletonBase<OS_LoginManager>.instance.setMigrationBegin(loginType);
		yield return new WaitForSeconds(0.5f);
		LoadSceneManager.LoadLevel("title");
	}

	public void openMissionTeamSelect() {
		StartCoroutine(coOpenMissionTeamSelect());
	}

	/// <summary>
	/// Shows the mission team selection panel until it closes.
	/// </summary>
	private IEnumerator coOpenMissionTeamSelect() {
		UIMCSMessageBox win = BRANELORSysUtil.createUI<UIMCSMessageBox> ("panel mission teams main");
		yield return StartCoroutine(win.show());
		win.close();
	}

	/// <summary>
	/// Message kinds passed to KakaoManager.sendMsg; the ranking message uses the message kind.
	/// </summary>
	public enum KK_MESSAGE_TYPE {likes, invitation,message}
}
