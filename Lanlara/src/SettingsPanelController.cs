/*
 * Drives the settings panel, including version and user labels, option toggles, ticket-receiving
 * permission, logout, and info-share agreement. Toggle changes go through confirmation dialogs,
 * which persist values in UserPrefsManager and then read them back to reset the checkboxes. Ticket
 * permission is changed in two steps: a refresh of the local user is requested, and the completion
 * event triggers the server update.
 */
using UnityEngine;
using System.Collections;

using DorroRix;
using System.Collections.Generic;



public class SettingsPanelController : MonoBehaviour
{
	// Ui.
	public UILabel		lblVer;
	public UILabel		lblUID;
	public UILabel		lblAppVer;
	public bool			isGM;
	public UIPanel pnlContents;
	public UIPanel pnlGMmenu;
	public UIToggle chkLowop;

	public UIToggle chkEasyControl;
	public UIToggle chkAllowTicket; // 티켓 수신 허용 체크박스

	public UIToggle chkBGM;
	public UIToggle chkSFX;
	public UILabel lblGMServer;

	/// <summary>
	/// Each subscription here is matched by an unsubscribe in OnDisable, so handlers do not pile up
	/// across enable cycles.
	/// </summary>
	public void OnEnable()
	{
		BRANELORFacebookManager.OnLogout += onLogout;

		updateToggles();
		BRANELORFacebookManager.OnRefreshLocalUser += onRefreshLocalUser;
		BRANELORFacebookManager.OnRefreshLocalUserFailed += onRefreshLocalUserFailed;
	}
	
	public void OnDisable()
	{
		BRANELORFacebookManager.OnLogout -= onLogout;
		BRANELORFacebookManager.OnRefreshLocalUser -= onRefreshLocalUser;
		BRANELORFacebookManager.OnRefreshLocalUserFailed -= onRefreshLocalUserFailed;
	}
	
	public void onLogout()
	{
		
	}
	
	public void onBack()
	{
	}
	/// <summary>
	/// Syncs every checkbox from stored preferences. For ticket receiving, guests lose the
	/// checkbox, and Facebook users get it forced off when message_blocked is true. Other login
	/// types leave it unchanged.
	/// </summary>
	void updateToggles()
	{
		if(chkLowop != null) {
			chkLowop.isChecked = UserPrefsManager.getOptionLowOp();
		}
		if(chkEasyControl != null) {
			chkEasyControl.value = UserPrefsManager.getEasyControlOp();
		}

		if(DorroRix.MonoSingletonBase<OS_LoginManager>.instance.IsGuestLogin) {
			chkAllowTicket.gameObject.SetActive (false);
		} else if(DorroRix.MonoSingletonBase<OS_LoginManager>.instance.activeSession.loginType == OS_LoginManager.LOGIN_TYPE.facebook) {
			// bool.Parse throws unless the value's text is True or False, ignoring case.
			bool messageBlocked = bool.Parse (DorroRix.MonoSingletonBase<BRANELORFacebookManager>.instance.localuser ["message_blocked"].ToString ());
			bool allowTicket = GameProgressManager.GetInstance().allowTicket;
			if(messageBlocked) {
				// can't
				chkAllowTicket.Set (false, false);
			}else {
				chkAllowTicket.Set (allowTicket, false);
			}

		}
		
		chkBGM.value = UserPrefsManager.getOptionBGM();
		chkSFX.value = UserPrefsManager.getOptionSFX();
	}

	void Update()
	{
	}

	void Start()
	{
		// Produces levelVer.verified.setup(dataVer). For example, 12, verified, not set up and
		// data 3 give 12.1.0(3).
		lblVer.text = GameProgressManager.GetInstance().levelVer+"."+(RemoteLevelLoadManager.instance.isLevelVerified?"1":"0")+"."+(RemoteLevelLoadManager.instance.isLevelSetup?"1":"0")+"("+RemoteLevelLoadManager.instance.dataVer+")";
		lblUID.text = DorroRix.MonoSingletonBase<OS_LoginManager>.instance.activeSession.uid;
		lblAppVer.text = OS_ClientVersion.instance.ClientVersion;

		// For GM accounts the contents shift up 105 units to make room for the GM menu.
		if(GameProgressManager.GetInstance().isGM) {
			pnlContents.transform.localPosition = new Vector3(0,105,0);
			pnlGMmenu.gameObject.SetActive (true);
		}else {
			pnlContents.transform.localPosition = Vector3.zero;
			pnlGMmenu.gameObject.SetActive (false);
		}

		updateGMServer();
	}

	/// <summary>
	/// active only picks the dialog text. On a yes answer the stored value is flipped, a game reset
	/// is flagged, and the splash scene reloads. In every case the checkbox is then reset from the
	/// stored value, so a no answer undoes the click.
	/// </summary>
	IEnumerator onToggleLowOp(bool active)
	{
		string desc_key = "LOWOP_BODY";
		if(!active) {
			desc_key = "LOWOP_BODY_OFF";
		}
		UIMCSMessageBox box = LanteZoTools.createMsgBox(TextManager.GetText("LOWOP_TITLE"),TextManager.GetText(desc_key),TextManager.GetText("YES"),TextManager.GetText("NO"));

		yield return StartCoroutine(box.show());
		UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT result = box.dialogResult;
		box.close();

		if(result == UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT.positive) {
			bool isLowOp = UserPrefsManager.getOptionLowOp();
			UserPrefsManager.setOptionLowOp(!isLowOp);
			GameProgressManager.GetInstance().NeedResetGame = true;
			LoadSceneManager.LoadLevel(GameUtil.getSplashSceneName());
		}
		// check
		bool lowop = UserPrefsManager.getOptionLowOp();
		chkLowop.isChecked = lowop;
	}

	/// <summary>
	/// Same pattern as the low-op toggle, without a reload. The stored value flips only on yes, and
	/// the checkbox is then reset from it.
	/// </summary>
	IEnumerator onToggleEasyControl(bool active)
	{
		UIMCSMessageBox box = LanteZoTools.createMsgBox(TextManager.GetText("EASYCONTROL_TITLE"),TextManager.GetText("EASYCONTROL_BODY"),TextManager.GetText("YES"),TextManager.GetText("NO"));
		
		yield return StartCoroutine(box.show());
		UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT result = box.dialogResult;
		box.close();

		if(result == UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT.positive) {
			bool isEasyControl = UserPrefsManager.getEasyControlOp();
			UserPrefsManager.setEasyControlOp(!isEasyControl);
		}

		if(chkEasyControl != null) {
			chkEasyControl.value = UserPrefsManager.getEasyControlOp();
		}
	}


	/// <summary>
	/// Only asks for a refresh of the local user. The real toggle runs in onRefreshLocalUser or
	/// onRefreshLocalUserFailed, through events subscribed in OnEnable.
	/// </summary>
	public void onToggleAcceptMessage()
	{
		DorroRix.MonoSingletonBase<BRANELORFacebookManager>.instance.refreshLocalUser();
	}

	/// <summary>
	/// Sends the requested state to the server. The checkbox then follows the server's
	/// allow_send_ticket, which counts as allowed only when it equals "1".
	/// </summary>
	IEnumerator coOnToggleAcceptMessage(bool active)
	{
		MCSWWW www = new MCSWWW (BRANELORServerUtil.instance.getURL_allow_receiving_tickets (active));
		LanteZoTools.setLoading(true);
		
		yield return StartCoroutine(BRANELORServerUtil.instance.coRequestWWW(www));
		
		
		// On failure, allowTicket and the checkbox are left as they were. Loading is cleared
		// either way.
		if(www.wwwStatus == MCSWWW.WWW_STATUS.ok) {
			Hashtable result = (Hashtable)DorroRix.MiniJSON.jsonDecode(www.www.text);	
			
			Hashtable user = result["user"] as Hashtable;
			GameProgressManager.GetInstance().allowTicket = user["allow_send_ticket"].ToString().Equals("1");
			chkAllowTicket.Set (GameProgressManager.GetInstance().allowTicket, false);
			
			GameProgressManager.GetInstance().syncResult(result);
		}
		
		LanteZoTools.setLoading(false);
	}

	void updateGMServer()
	{
	}

	void onClickTutorialReset()
	{
		StartCoroutine(KakaoLBManager.instance.onClickTutorialReset());
	}

	/// <summary>
	/// Logs out through the provider matching the login type, with a local-user clear otherwise. It
	/// then clears both sessions and the cached friend lists, flags a game reset, and reloads the
	/// splash scene one frame later.
	/// </summary>
	IEnumerator kakaoLogout()
	{
		LanteZoTools.setLoading(true);
		
		yield return null;
		
		if(DorroRix.MonoSingletonBase<OS_LoginManager>.instance.activeSession.loginType == OS_LoginManager.LOGIN_TYPE.facebook) {
			DorroRix.MonoSingletonBase<BRANELORFacebookManager>.instance.logout();
		} 
		else if(DorroRix.MonoSingletonBase<OS_LoginManager>.instance.activeSession.loginType == OS_LoginManager.LOGIN_TYPE.googleplus) {
			DorroRix.MonoSingletonBase<OS_LoginManager>.instance.logoutGoogle();
		}else {
			DorroRix.MonoSingletonBase<BRANELORFacebookManager>.instance.clearLocaluser();
		}

		DorroRix.MonoSingletonBase<OS_LoginManager>.instance.activeSession.clearSession();
		DorroRix.MonoSingletonBase<OS_LoginManager>.instance.savedLoginSession.clearSession();
		DorroRix.MonoSingletonBase<OS_LoginManager>.instance.setMigrationEnd();

		BRANELORHomeController.instance.kakaoLogout();
		if(DorroRix.MonoSingletonBase<BRANELORFacebookManager>.instance.app_friends != null) DorroRix.MonoSingletonBase<BRANELORFacebookManager>.instance.app_friends.Clear();
		if(DorroRix.MonoSingletonBase<BRANELORFacebookManager>.instance.all_friends != null) DorroRix.MonoSingletonBase<BRANELORFacebookManager>.instance.all_friends.Clear();
		if(DorroRix.MonoSingletonBase<BRANELORFacebookManager>.instance.all_firends_uids != null) DorroRix.MonoSingletonBase<BRANELORFacebookManager>.instance.all_firends_uids.Clear();
		if(DorroRix.MonoSingletonBase<BRANELORFacebookManager>.instance.app_friends_uids != null) DorroRix.MonoSingletonBase<BRANELORFacebookManager>.instance.app_friends_uids.Clear();
		if(DorroRix.MonoSingletonBase<BRANELORFacebookManager>.instance.app_friends_users != null) DorroRix.MonoSingletonBase<BRANELORFacebookManager>.instance.app_friends_users.Clear();
		
		print ("onLogOUt");
		LanteZoTools.setLoading(false);
		
		GameProgressManager.GetInstance().NeedResetGame = true;
		yield return null;
		LoadSceneManager.LoadLevel(GameUtil.getSplashSceneName());
	}

	void onClickUnregisterAccount()
	{
		StartCoroutine(KakaoLBManager.instance.onClickUnregisterAccount());
	}

	void onClickCS()
	{
		StartCoroutine (BRANELORHomeController.instance.onClickContactCSByEmail ());
	}

	void onRefreshLocalUser()
	{
		bool messageBlocked = bool.Parse (DorroRix.MonoSingletonBase<BRANELORFacebookManager>.instance.localuser ["message_blocked"].ToString ());
		bool allowTicket = GameProgressManager.GetInstance().allowTicket;

		// If the local user's messages are blocked, the toggle is refused and forced off.
		// Otherwise the request asks for the opposite of the current allowTicket, which makes it a
		// toggle.
		if(DorroRix.MonoSingletonBase<BRANELORFacebookManager>.instance.getMessageBlocked(DorroRix.MonoSingletonBase<BRANELORFacebookManager>.instance.localuser["user_id"].ToString ())) {
			// can't
			LanteZoManager.instance.alert(TextManager.GetText("_NEED_KKUSER_MESSAGE_ALLOWED_TITLE_"), TextManager.GetText("_NEED_KKUSER_MESSAGE_ALLOWED_BODY_"));
			chkAllowTicket.Set (false, false);
		}else {
			// allow.
			if(allowTicket == false) {
				StartCoroutine(coOnToggleAcceptMessage(true));
			}else {
				StartCoroutine (coOnToggleAcceptMessage(false));
			}
		}



	}

	void onRefreshLocalUserFailed()
	{
		LanteZoManager.instance.alert(TextManager.GetText("_REFRESH_LOCALUSER_FAILED_TITLE"), TextManager.GetText("_REFRESH_LOCALUSER_FAILED_BODY"));
	}

	void migrateToFacebook()
	{
		LanteZoManager.instance.migrateToFacebook();
	}
	void migrateToGameCenter()
	{
		LanteZoManager.instance.migrateToGameCenter();
	}
	void kakao_migrate()
	{

	}
	/// <summary>
	/// On a yes answer, the info-share agreement is withdrawn on the server.
	/// </summary>
	IEnumerator onClickKakaoInfoShareAgreementAnull()
	{
		UIMCSMessageBox box = LanteZoTools.createMsgBox(TextManager.GetText("INFOSHARE_AGREEMENT_ANULL_TITLE"),TextManager.GetText("INFOSHARE_AGREEMENT_ANULL_BODY"),TextManager.GetText("YES"),TextManager.GetText("NO"));
		yield return StartCoroutine(box.show());
		UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT result = box.dialogResult;
		box.close();
		if(result == UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT.positive) {
			yield return StartCoroutine(setEulaAgree(false));
		}
	}

	IEnumerator onClickKakaoInfoShareAgreementAgree()
	{
		UIMCSMessageBox box = LanteZoTools.createMsgBox(TextManager.GetText("INFOSHARE_AGREEMENT_REAGREEMENT_TITLE"),TextManager.GetText("INFOSHARE_AGREEMENT_REAGREEMENT_BODY"),TextManager.GetText("YES"),TextManager.GetText("NO"));
		yield return StartCoroutine(box.show());
		UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT result = box.dialogResult;
		box.close();
		if(result == UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT.positive) {
			// The EULA prefab is created from Resources and shown in re-agreement mode. The
			// agreement is sent only if both dialogs are confirmed.
			EULAPanelControllerSCR eulabox = ((GameObject)Instantiate(Resources.Load("UI/panel eula box"))).GetComponent<EULAPanelControllerSCR>();
			eulabox.hostSceneControllerGameObject = this.gameObject;
			eulabox.setInfoShareReAgreement();
			yield return StartCoroutine(eulabox.show());
			UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT result1 = eulabox.dialogResult;
			eulabox.close();
			if(result1 == UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT.positive) {
				yield return StartCoroutine(setEulaAgree(true));
			}
		}
	}

	/// <summary>
	/// Wraps the request in the loading indicator and merges the response through syncResult on
	/// success.
	/// </summary>
	IEnumerator setEulaAgree(bool agree)
	{
		MCSWWW www = new MCSWWW (BRANELORServerUtil.instance.getURL_set_eula_agree (agree));
		LanteZoTools.setLoading(true);
		
		yield return StartCoroutine(BRANELORServerUtil.instance.coRequestWWW(www));
		
		
		if(www.wwwStatus == MCSWWW.WWW_STATUS.ok) {
			Hashtable result = (Hashtable)DorroRix.MiniJSON.jsonDecode(www.www.text);	
			
			GameProgressManager.GetInstance().syncResult(result);
		}
		
		LanteZoTools.setLoading(false);
	}
}
