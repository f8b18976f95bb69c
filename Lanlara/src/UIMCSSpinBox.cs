/*
 * Runs a three-wheel slot spin dialog whose outcome comes from a server request. The free button
 * is shown when the charge timer reported by GameStatManager is not running, and the coin button
 * otherwise. Either click leads to beginSpin, which asks the server for a result and sets every
 * wheel's target index. It then broadcasts doSpin and stops the first wheel. onCompleteSpin then
 * runs coComplete, which turns the light beams off, rebuilds the buttons, reports a win or a miss
 * and syncs the server result. isSpinning is shared by all these steps and blocks new spins,
 * Update's button rebuild and the buy-coin button while a spin runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIMCSSpinBox : UIMCSMessageBox
{
	public UILabel lblPosition;
	public UIMCSAnimation grabBtnAnimation;
	public SpinWheelControl firstWheel;
	public UILabel lblFreeCouponCnt;
	public UIImageButton btnPickFree;
	public UIImageButton btnPickCharge;
	public UIImageButton btnClose;
	public SpinWheelControl[] wheels;
	private bool canSpin;
	private bool isSpinning;
	private bool isPanelDown;
	private int MAX_CHANCE_CNT = 1000;
	private float yHidden = 600;
	private int[] prizeChanceMap;

	public UIPanel pnlSpinFull;
	public UIPanel pnlSpinCharging;
	public UIPanel pnlChargeInstruction;
	public UIPanel pnlFreeAvailableInstruction;
	public int prizeCount;
	private Hashtable gachaResult;

	private int spin_price;

	public UISprite bgLightBeam1;
	public UISprite bgLightBeam2;

	void Start ()
	{
		base.Start();

		// The price is read once here, so the charge button title, the budget check and the
		// deduction all use the same value for the dialog's life; "##" in the title text is
		// replaced by the price formatted with AppConfig.kScoreFormat.
		spin_price = GameProgressManager.GetInstance().spinPrice;

		isSpinning = false;
		isPanelDown = false;
		btnPickCharge.setTitle(TextManager.GetText("BTN_SPIN_CHARGE_TITLE").Replace("##", spin_price.ToString(AppConfig.kScoreFormat)));

		canSpin = true;

		arrangeButtons();
		setupPrize();

		// The light beams stay hidden until beginSpin turns them on, and coComplete turns them off
		// again.
		if (bgLightBeam1)
			bgLightBeam1.gameObject.SetActive(false);
		if (bgLightBeam2)
			bgLightBeam2.gameObject.SetActive(false);
	}

	void Update ()
	{
		// canSpin is recomputed only while no spin runs, so the buttons do not swap in the middle
		// of a spin when the charge timer starts.
		if(!isSpinning)
		{
			canSpin = !GameStatManager.instance.needUpdateSpinChageRemaingTime();
			arrangeButtons();
		}

		bool needUpdateRemainingTime = GameStatManager.instance.needUpdateSpinChageRemaingTime();

		// These four panels follow the charge timer every frame, even during a spin: the charge
		// instruction and charging panels show while the timer runs, and the free-available and
		// full panels show otherwise.
		pnlChargeInstruction.gameObject.SetActive(needUpdateRemainingTime);
		pnlFreeAvailableInstruction.gameObject.SetActive(!needUpdateRemainingTime);
		pnlSpinFull.gameObject.SetActive(!needUpdateRemainingTime);
		pnlSpinCharging.gameObject.SetActive(needUpdateRemainingTime);
	}

	private void setupPrize()
	{
		// Every one of the MAX_CHANCE_CNT (1000) slots starts at -1, the same value isWonPrize
		// treats as no prize.
		prizeChanceMap = new int[MAX_CHANCE_CNT];
		for(int i = 0; i < prizeChanceMap.Length; i ++)
			prizeChanceMap[i] = -1;
	}



	private void arrangeButtons()
	{
		if(canSpin)
		{
			// With a spin available, only the animated free button is offered, and close is hidden
			// while the wheels turn.
			grabBtnAnimation.SetAnimate(true);
			btnPickFree.gameObject.SetActive(true);
			btnPickCharge.gameObject.SetActive(false);
			btnClose.gameObject.SetActive(!isSpinning);
		}
		else
		{
			grabBtnAnimation.SetAnimate(false);
			btnPickFree.gameObject.SetActive(false);
			btnPickCharge.gameObject.SetActive(true);
			btnClose.gameObject.SetActive(true);
		}

		updateFreeCouponCnt();
	}

	private bool isWonPrize(int prizeIndex)
	{
		// The server's image index counts as a win when it is 0 or more; -1 or below means no
		// prize.
		return prizeIndex > -1;
	}

	private void updateFreeCouponCnt()
	{
		lblFreeCouponCnt.text = LanteZoManager.instance.getPointsPrizeCount().ToString();
	}

	private int prizePicked;
	private bool isChargedSpin = false;
	IEnumerator beginSpin(bool isFreeSpin)
	{

		if (bgLightBeam1)
			bgLightBeam1.gameObject.SetActive(true);
		if (bgLightBeam2)
			bgLightBeam2.gameObject.SetActive(true);

		print("beginSpin");

		isSpinning = true;

		bool needSpin = false;

		// The spin is decided by the server ("points" wheel); nothing is deducted or shown unless
		// the request comes back ok.
		MCSWWW www = new MCSWWW(BRANELORServerUtil.instance.getURL_spin_wheel("points"));
		yield return StartCoroutine(BRANELORServerUtil.instance.coRequestWWW(www));
		if (www.wwwStatus == MCSWWW.WWW_STATUS.ok) {
			// Only a paid spin costs coins, so free spins pass isFreeSpin true and skip this.
			if(!isFreeSpin)
				LanteZoManager.instance.consumeBudget(spin_price, GameProgressManager.PRICE_TYPE.coins, true);
			gachaResult = (Hashtable)DorroRix.MiniJSON.jsonDecode(www.www.text);

			Hashtable gacha = gachaResult["gacha"] as Hashtable;
			prizePicked = int.Parse(gacha["image"].ToString());

			Hashtable money = gachaResult["money"] as Hashtable;
			if(money != null)
				GameStatManager.instance.onSpinResultArrived(money);

			needSpin = true;
		}

		if (needSpin) {
			// A win lines up all three wheels on the same prize index.
			if(isWonPrize(prizePicked))
			{
				print(" WON PRIZE: " + prizePicked);
				wheels[0].setPrizeIndex(prizePicked);
				wheels[1].setPrizeIndex(prizePicked);
				wheels[2].setPrizeIndex(prizePicked);
			}
			else
			{
				// A miss builds a near-miss from random indices: prizeFake2 lies 1 to
				// prizeCount/2-1 steps after prizeFake, and prizeFake3 lies 1 to prizeCount/4-1
				// steps after prizeFake2, each wrapped by getPrizeIndexAdd.
				int prizeFake = Random.Range(0, prizeCount);
				int prizeFake2 = getPrizeIndexAdd(prizeFake, Random.Range(1,prizeCount/2));
				int prizeFake3 = getPrizeIndexAdd(prizeFake2, Random.Range(1, prizeCount/4));

				// Each test draws a new Random.value, so the odds are chained: about 33% for the
				// first pattern, 0.67×0.33≈22% for the second, about 15% for the third and about
				// 30% for the three-index case.
				if(Random.value < 0.33f)
				{
					wheels[0].setPrizeIndex(prizeFake);
					wheels[1].setPrizeIndex(prizeFake);
					wheels[2].setPrizeIndex(prizeFake2);
				}
				else if(Random.value < 0.33f)
				{
					wheels[0].setPrizeIndex(prizeFake);
					wheels[1].setPrizeIndex(prizeFake2);
					wheels[2].setPrizeIndex(prizeFake);
				}
				else if(Random.value < 0.33f)
				{
					wheels[0].setPrizeIndex(prizeFake2);
					wheels[1].setPrizeIndex(prizeFake);
					wheels[2].setPrizeIndex(prizeFake);
				}
				else
				{
					// The third wheel is moved one step on if it landed back on the first wheel's
					// index.
					if(prizeFake3 == prizeFake)
					{
						prizeFake3 = getPrizeIndexAdd(prizeFake3, 1);
					}
					wheels[0].setPrizeIndex(prizeFake);
					wheels[1].setPrizeIndex(prizeFake2);
					wheels[2].setPrizeIndex(prizeFake3);
				}
			}

			// Every child with a doSpin method starts turning; children without one are ignored.
			gameObject.BroadcastMessage("doSpin", SendMessageOptions.DontRequireReceiver);

			isSpinning = true;

			// The wheels turn for one second before the first wheel is told to stop.
			yield return new WaitForSeconds(1f);

			beginStop();
		} else {
			// On a failed request no wheel was started, so clearing isSpinning returns the dialog
			// to its normal state.
			isSpinning = false;
		}
	}

	private int getPrizeIndexAdd(int n, int addnum)
	{
		// Wraps one lap at most: with prizeCount 8, n 7 and addnum 3, 10 becomes 2.
		n += addnum;
		if(n >= prizeCount)
			n -= prizeCount;
		return n;
	}


	/// <summary>
	/// Public entry point that runs coComplete.
	/// </summary>
	public void onCompleteSpin()
	{
		StartCoroutine(coComplete());
	}

	IEnumerator onClickFreeSpin ()
	{
		if (isSpinning)
			yield break;
		isChargedSpin = false;

		yield return StartCoroutine(beginSpin(true));
	}

	IEnumerator coComplete()
	{
		if (bgLightBeam1)
			bgLightBeam1.gameObject.SetActive(false);
		if (bgLightBeam2)
			bgLightBeam2.gameObject.SetActive(false);

		isSpinning = false;


		// Waits one frame before reading the charge timer again, so canSpin and the buttons follow
		// the state left by the spin.
		yield return null;
		canSpin = !GameStatManager.instance.needUpdateSpinChageRemaingTime();
		arrangeButtons();

		if(AppConfig.isSandBox)
			print("WON PRIZE:" + prizePicked);
		if (isWonPrize(prizePicked)) {
			// On a win, the alert body is the gacha "msg" text from the server result.
			AudioController.Play("loading_panel");
			AudioController.Play("slot_win");
			Hashtable gacha = gachaResult["gacha"] as Hashtable;
			Hashtable money = gachaResult["money"] as Hashtable;

			Hashtable items = gachaResult["items"] as Hashtable;

			KakaoLBManager.instance.alert(TextManager.GetText("SPIN_WIN_TITLE"),
										  gacha["msg"].ToString()
										 );

		} else {
			AudioController.Play("slot_noluck");
			KakaoLBManager.instance.toast(TextManager.GetText("SPIN_NOLUCK_TITLE"), TextManager.GetText("SPIN_NOLUCK_BODY"));
		}

		// The full server result is passed on to GameProgressManager whether the spin won or not.
		GameProgressManager.GetInstance().syncResult(gachaResult);

	}

	public void cancelDialog()
	{
	}

	private void beginStop()
	{
		firstWheel.stop();
	}

	void onClickCharge ()
	{

		if (isSpinning)
			return;

		AudioController.Play("slot_btn");

		// Coins are deducted once the spin request succeeds. isSpinning is set at once, so neither
		// Update nor a second click can start another spin meanwhile.
		if(LanteZoManager.instance.hasEnoughBudget(spin_price, GameProgressManager.PRICE_TYPE.coins))
		{
			canSpin = true;
			isSpinning = true;
			StartCoroutine(doChargedSpin());
		}
		else
		{
			// Without enough coins the spin does not start; a prompt to open the coin shop runs
			// instead.
			StartCoroutine(LanteZoManager.instance.confirmOpenBudgetShop(GameProgressManager.PRICE_TYPE.coins));
		}
	}

	void onClickBuyCoin ()
	{
		// Buying coins is blocked while a spin runs.
		if (!isSpinning)
			StartCoroutine(LanteZoManager.instance.onClickBuyCoin());
	}

	IEnumerator doChargedSpin ()
	{
		isChargedSpin = true;
		yield return StartCoroutine(beginSpin(false));

		yield return new WaitForSeconds(1f);

		beginStop();
	}

	void onClickClose ()
	{
		onClickBtnNegative ();
	}




}
