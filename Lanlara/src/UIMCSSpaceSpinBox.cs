using UnityEngine;
using System.Collections;

/// <summary>
/// Space-themed prize wheel dialog with one wheel. The server decides the face the wheel lands on
/// and the prize; the wheel reports back through onCompleteSpin once it has stopped.
/// </summary>
public class UIMCSSpaceSpinBox : UIMCSMessageBox
{
	public SpaceSpinWheelControl wheel;
	public UIImageButton btnSpin;
	public UIImageButton btnClose;
	/// <summary>
	/// Number of faces on the wheel; the wheel draws its random faces below it.
	/// </summary>
	public int prizeCount;

	private bool isSpinning = false;
	private int prizePicked;
	private Hashtable gachaResult;

	/// <summary>
	/// Called by the spin button; a click while the wheel turns is ignored.
	/// </summary>
	void onClickSpin()
	{
		if (isSpinning)
			return;

		AudioController.Play("slot_btn");
		StartCoroutine(beginSpin());
	}

	/// <summary>
	/// The result is requested before the wheel moves. If the request fails the wheel never starts
	/// and the buttons come back.
	/// </summary>
	IEnumerator beginSpin()
	{
		isSpinning = true;
		arrangeButtons();

		MCSWWW www = new MCSWWW(BRANELORServerUtil.instance.getURL_spin_wheel("space"));
		yield return StartCoroutine(BRANELORServerUtil.instance.coRequestWWW(www));
		if (www.wwwStatus != MCSWWW.WWW_STATUS.ok) {
			isSpinning = false;
			arrangeButtons();
			yield break;
		}

		gachaResult = (Hashtable)DorroRix.MiniJSON.jsonDecode(www.www.text);
		Hashtable gacha = gachaResult["gacha"] as Hashtable;
		prizePicked = int.Parse(gacha["image"].ToString());

		wheel.setPrizeIndex(prizePicked);
		// Children without a doSpin method are skipped.
		gameObject.BroadcastMessage("doSpin", SendMessageOptions.DontRequireReceiver);

		// The wheel spins freely for one second, then slows down to the picked face.
		yield return new WaitForSeconds(1f);
		wheel.stop();
	}

	/// <summary>
	/// Called by the wheel once it has landed: the prize named by the face is announced with the
	/// server's message, and the result is synced.
	/// </summary>
	public void onCompleteSpin()
	{
		isSpinning = false;
		arrangeButtons();

		Hashtable gacha = gachaResult["gacha"] as Hashtable;
		KakaoLBManager.instance.alert(TextManager.GetText("SPIN_SPACE_PRIZE_NM_" + prizePicked.ToString("00")),
		                              gacha["msg"].ToString());

		GameProgressManager.GetInstance().syncResult(gachaResult);
	}

	void arrangeButtons()
	{
		btnSpin.gameObject.SetActive(!isSpinning);
		btnClose.gameObject.SetActive(!isSpinning);
	}

	void onClickClose()
	{
		onClickBtnNegative();
	}
}
