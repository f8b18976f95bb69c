/*
 * Recommends one app friend to receive a ticket and sends it after a confirmation box. Start uses
 * the loaded friend list, or asks for it and waits for OnRetrieveAppFriendsInfo, which is
 * subscribed only while enabled. pickRecommendation chooses a friend who accepts messages and
 * whose ticket timer has expired. The cbSend toggle's callback starts the send, and a successful
 * send stores the next allowed time for that friend.
 */
using UnityEngine;
using System.Collections;

public class UIMCS_BulletSendRecommendation : MonoBehaviour {
	public KKProfileImgLoader photoLoader;
	public UILabel lblName;

	string kkid;
	public UIPanel pnlRecommendation;

	public UIToggle cbSend;

	// Use this for initialization
	void Start () {
		checkIfAppFriendsLoadedOnce();
	}

	void showRecommendation() {
		print("showRecommendation:" + kkid);
		// A null kkid means no friend could be recommended, so the panel is hidden.
		if (kkid != null) {
			lblName.text = KakaoManager.instance.getKKNameById (kkid);
			photoLoader.load (kkid, KakaoManager.instance.getProfileThumbUrl (kkid), false);
		} else {
			pnlRecommendation.gameObject.SetActive(false);
		}
	}

	public void coSendTicket ()
	{
		// Turning the toggle on starts the send; turning it off forces it back on without firing
		// callbacks, so the user cannot uncheck it here.
		if(UIToggle.current.value){
			StartCoroutine(coSendTicketRecomm(UIToggle.current.value));
		} else {
			cbSend.Set(true, false);
		}
	}

	IEnumerator coSendTicketRecomm(bool active){
		BRANELORSocialUser socialUser = KakaoManager.instance.app_friends_users[kkid];
		string to_name = KakaoManager.instance.getKKNameById(socialUser.id);
		UIMCSMessageBox box = LanteZoTools.createMsgBox(
			TextManager.GetText("SEND_TICKET_CONFIRM_TITLE"),
			TextManager.GetText("SEND_TICKET_CONFIRM_BODY").Replace("#RECEIVER#", to_name),
			TextManager.GetText("YES"),
			TextManager.GetText("NO")
			);
		
		yield return StartCoroutine(box.show());
		
		UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT result = box.dialogResult;
		
		box.close();
		
		// kkid must still index app_friends_users, because the lookup above throws if the friend
		// is gone.
		if(result == UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT.positive)
		{
			MCSWWW www = new MCSWWW(BRANELORServerUtil.instance.getURL_send_ticket(socialUser.id));
			
			LanteZoTools.setLoading(true);
			yield return StartCoroutine(BRANELORServerUtil.instance.coRequestWWW(www));
			if (www.wwwStatus == MCSWWW.WWW_STATUS.ok)
			{
				KakaoLBManager.instance.sendTicketMsg(socialUser.id);
				Hashtable r = (Hashtable)DorroRix.MiniJSON.jsonDecode(www.www.text);
				// limited_until is a Unix timestamp; if it is 3600 s after OSTimeManager's UTC
				// now, the friend's ticket timer is set to 3600 seconds.
				double limitedUntil = double.Parse(r["limited_until"].ToString());
				
				print("limitedUntil:" + limitedUntil);
				
				System.DateTime till = BRANELORSysUtil.UnixTimeStampToDateTime(limitedUntil);
				
				print("till:" + till);
				
				System.TimeSpan ts = till - OSTimeManager.instance.UTCNow;
				
				int secondsToNextGift = (int)(ts.TotalSeconds);
				
				print("secondsToNextGift:" + secondsToNextGift);
				
				GameUtil.setTicketTimeCounter(socialUser.id, secondsToNextGift);
				
				cbSend.Set(true, false);
				GameProgressManager.GetInstance().syncResult(r);
			}
			LanteZoTools.setLoading(false);
			
			// In the editor, OnSentTicket is called here directly after the send attempt.
			if(BRANELORSysUtil.isEditor())
				KakaoLBManager.instance.OnSentTicket();
		}
		else {
			box.close();
			// Declining the send unchecks the toggle without firing its callback.
			cbSend.Set(false, false);
		}
	}
	
	void OnEnable ()
	{
		KakaoManager.OnRetrieveAppFriendsInfo += HandleOnRetrieveAppFriendsInfo;
	}

	void OnDisable ()
	{
		KakaoManager.OnRetrieveAppFriendsInfo -= HandleOnRetrieveAppFriendsInfo;
	}

	void HandleOnRetrieveAppFriendsInfo ()
	{
		kkid = pickRecommendation();
		showRecommendation();
	}


	void checkIfAppFriendsLoadedOnce(){
		// A null list means friends were never loaded; the recommendation then waits for the
		// retrieve event instead of being picked now.
		if (KakaoManager.instance.app_friends_users == null) {
			KakaoManager.instance.retrieveAppFriends();
		} else {
			kkid = pickRecommendation();
			showRecommendation();
		}
	}
	
	string pickRecommendation() {
		string socialUserId = KakaoManager.instance.pickRandomAppFriends ();
		if (socialUserId == null)
			return null;

		int retry = 0;
		bool retrySucceed = true;
		// Picks are random and can repeat, so up to app_friends_users.Count retries may still miss
		// an eligible friend; reaching that count gives null.
		while (
			KakaoManager.instance.app_friends_users[socialUserId].allowMessage == false
			|| GameUtil.restoreTicketTimeCounter (socialUserId) >= OSTimeManager.instance.UTCNow
		) {
			socialUserId = KakaoManager.instance.pickRandomAppFriends ();
			retry++;

			// unable to recommend
			if(retry >= KakaoManager.instance.app_friends_users.Count){
				retrySucceed = false;
				break;
			}

		}
		print ("getAppFriendsBulletGiftRecommendation pick retry:" + retry);

		if (retrySucceed == false)
			return null;
		else
			return socialUserId;
	}
}
