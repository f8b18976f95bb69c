/*
 * Drives the home screen. On start it sends an analytics event, finds the scene's KakaoLBManager
 * and shows the loading indicator. With an active session it takes the login path; without one it
 * goes back to the splash scene. The login path hides the loading indicator, activates
 * pnlContents, broadcasts "shown" into it and asks KakaoLBManager to build the content panels.
 * BRANELORFacebookManager events are subscribed in OnEnable and removed in OnDisable, so these
 * handlers fire only while the component is enabled. Public coroutines open the community page,
 * the customer-service web view, the email composer and the event board.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using DorroRix;

public class BRANELORHomeController : UIMCSBaseWin {

	public UIPanel pnlContents;
	public UIPanel pnlLoading;
	public UIPanel pnlLoadingWaitPurchasing;

	public EULAPanelController eulabox;


	private KakaoLBManager kakaoLBManager;
	/// <summary>
	/// Set in Awake to the most recently awakened home controller. NoticePanelController checks it
	/// for null to decide whether to toggle the loading indicator.
	/// </summary>
	public static BRANELORHomeController instance;


	public bool internetOK = false;

	/// <summary>
	/// Persistent flag read and written by coProcessCoach, where 0 means the coach popup has not
	/// been shown yet.
	/// </summary>
	public BRANELORPersistentInt coash_scroll_shown;

	void Awake() {
		GameProgressManager gpm = GameProgressManager.GetInstance();
		instance = this;

		// -1 is Unity's SleepTimeout.NeverSleep, which keeps the screen on.
		Screen.sleepTimeout = -1;
	}

	void OnEnable() {
		BRANELORFacebookManager.OnLoadLocalUser += onLoadLocalUser;
		BRANELORFacebookManager.OnLoadLocalUserFailed += onLoadLocalUserFailed;
		BRANELORFacebookManager.OnLogin 		   += onLogin;
		BRANELORFacebookManager.OnLoginFailed   += onLoginFailed;
		BRANELORFacebookManager.OnLogout 	   += onLogout;
		BRANELORFacebookManager.OnLogoutFailed  += onLogoutFailed;
		BRANELORFacebookManager.OnUnregister 	 += onUnregister;
		BRANELORFacebookManager.OnUnregisterFailed += onUnregisterFailed;

		base.OnEnable();
	}

	void OnDisable() {
		BRANELORFacebookManager.OnLoadLocalUser -= onLoadLocalUser;
		BRANELORFacebookManager.OnLoadLocalUserFailed -= onLoadLocalUserFailed;
		BRANELORFacebookManager.OnLogin 		-= onLogin;
		BRANELORFacebookManager.OnLoginFailed   -= onLoginFailed;
		BRANELORFacebookManager.OnLogout 	   -= onLogout;
		BRANELORFacebookManager.OnLogoutFailed  -= onLogoutFailed;
		BRANELORFacebookManager.OnUnregister    -= onUnregister;
		BRANELORFacebookManager.OnUnregisterFailed -= onUnregisterFailed;

		base.OnDisable();
	}



	/// <summary>
	/// Shows the coach popup at most once. The flag is set to 1 before the popup opens, so it stays
	/// suppressed even if the popup never finishes.
	/// </summary>
	public IEnumerator coProcessCoach() {
		if (coash_scroll_shown.val == 0) {
			coash_scroll_shown.val = 1;

			UIMCSMessageBox propWin = BRANELORSysUtil.createUI<UIMCSMessageBox>("panel loading scroll coach");
			// Waits until the popup's show coroutine ends, then closes it.
			yield return StartCoroutine(propWin.show());

			propWin.close();
		}
	}

	/// <summary>
	/// The back button asks for exit confirmation through the inherited doConfirmExitDefault
	/// coroutine.
	/// </summary>
	protected override void HandleOnBackButtonPressed() {
		StartCoroutine(doConfirmExitDefault());
	}


	void Start() {
		SA.Common.Pattern.Singleton<AndroidGoogleAnalytics>.Instance.SendEvent("Location", "Home", string.Empty);

		BRANELORSysUtil.p("BRANELORFacebookManager:" + BRANELORFacebookManager.instance + " isLogin:" + BRANELORFacebookManager.instance.isAuthenticated());

		// GetComponent is called on the result of GameObject.Find, so a scene with no object named
		// "KakaoLBManager" throws a NullReferenceException here.
		kakaoLBManager = GameObject.Find("KakaoLBManager").GetComponent<KakaoLBManager>();
	    // The loading indicator stays on until onLogin or onLoadLocalUserFailed turns it off.
	    LanteZoTools.setLoading(true);
		StartCoroutine(checkInternetAndStart());
	}

	void onInternetCheck(bool isOk) {
	}

	/// <summary>
	/// Branches only on whether OS_LoginManager has an active session. With one, the login path
	/// runs synchronously before the first yield; otherwise the splash scene is loaded.
	/// </summary>
	IEnumerator checkInternetAndStart() {
		if (OS_LoginManager.instance.HasActiveSession) {
			checkEulaAndProceed();
		} else {
			LoadSceneManager.LoadLevel(GameUtil.getSplashSceneName());
		}

		// Starts the home music only when neither the result track nor the home track is playing,
		// so a track already running is not cut off or restarted.
		if (!AudioController.IsPlaying("bgm_game_result") && !AudioController.IsPlaying("bgm_home"))
			AudioController.PlayMusic("bgm_home");

		yield return null;
	}

	void showLogin() {
		pnlContents.gameObject.SetActive(false);
	}



	void beginLoadContents() {
		kakaoLBManager.initContentsPanels();
	}

	/// <summary>
	/// Repeats the session check: with an active session it calls onLogin directly, otherwise it
	/// returns to the splash scene.
	/// </summary>
	void checkEulaAndProceed() {
			// Login Page;
			bool agree = true;

			if (agree) {
				if (OS_LoginManager.instance.HasActiveSession) {
					this.onLogin();
				} else {
					LoadSceneManager.LoadLevel(GameUtil.getSplashSceneName());
				}
			}
	}

	void KakaoMessage() {
	}

	/// <summary>
	/// Turns loading on, clears the stored EULA agreement and hands logout to KakaoLBManager. This
	/// method does not turn the loading indicator off again.
	/// </summary>
	public void kakaoLogout() {
		LanteZoTools.setLoading (true);
		EULAstatManager.setEulaAgreed (false);
		KakaoLBManager.instance.onLogout ();
	}
		

	/// <summary>
	/// Unregisters through BRANELORFacebookManager first. The KakaoLBManager step runs only when
	/// that instance exists, because Unity's bool conversion treats a missing or destroyed object
	/// as false. The result arrives later through onUnregister or onUnregisterFailed.
	/// </summary>
	public void UnregisterAccount() {
		BRANELORFacebookManager.instance.unregister ();

		if (KakaoLBManager.instance) {
			KakaoLBManager.instance.onUnregister ();
		}
	}

	void KakaoClearRegistration() {
		BRANELORFacebookManager.instance.clearRegistration ();
	}

	void onLoadLocalUser() {
		BRANELORSysUtil.p("BRANELORHome: onLoadLocalUser");
	}

	/// <summary>
	/// A failed local-user load still clears the loading indicator and builds the content panels,
	/// so the home screen is not left blocked.
	/// </summary>
	void onLoadLocalUserFailed() {
		LanteZoTools.setLoading (false);
		beginLoadContents();
	}

	/// <summary>
	/// pnlContents is activated before the "shown" broadcast because Unity does not deliver
	/// messages to inactive objects. A receiver such as PanelAnimationController.shown(true) then
	/// gets the message.
	/// </summary>
	void onLogin() {
		LanteZoTools.setLoading(false);

		if (!pnlContents.gameObject.activeInHierarchy)
			pnlContents.gameObject.SetActive(true);
		pnlContents.gameObject.BroadcastMessage("shown", true, SendMessageOptions.DontRequireReceiver);

		beginLoadContents();
	}

	void onLoginFailed() {
	}

	void onLogout() {
	}

	void onLogoutFailed() {
		KakaoLBManager.instance.alert(TextManager.GetText("KAKAO_ERROR_TITLE"),TextManager.GetText("KAKAO_LOGOUT_FAILED"));
	}

	/// <summary>
	/// Clears the EULA agreement, sets GameProgressManager.NeedResetGame, then reloads the splash
	/// scene.
	/// </summary>
	void onUnregister() {
		EULAstatManager.setEulaAgreed (false);

		GameProgressManager gpm = GameProgressManager.GetInstance();
		gpm.NeedResetGame = true;
		LoadSceneManager.LoadLevel(GameUtil.getSplashSceneName());
	}

	void onUnregisterFailed() {
		KakaoLBManager.instance.alert(TextManager.GetText("KAKAO_ERROR_TITLE"),TextManager.GetText("KAKAO_UNREGISTER_FAILED"));
	}



	/// <summary>
	/// Opens the community URL in the external browser and finishes after one frame.
	/// </summary>
	public IEnumerator onCommunity() {
		string community_url = BRANELORServerUtil.instance.get_community_web_url();
		MonoBehaviour.print (community_url);

		Application.OpenURL (community_url);
		yield return null;
	}

	/// <summary>
	/// Instantiates the "UI/panel webview" prefab, waits for its show coroutine to end, then closes
	/// it.
	/// </summary>
	public IEnumerator onCS() {
		string app_url = BRANELORServerUtil.instance.get_cs_web_url();
		MonoBehaviour.print (app_url);
		GameObject obj = Resources.Load("UI/panel webview") as GameObject;

		CyronexPlatformViewPanelController box = GameObject.Instantiate(obj).GetComponent<CyronexPlatformViewPanelController>();
		yield return StartCoroutine(box.show(app_url, string.Empty));

		box.close();

	}


	/// <summary>
	/// Asks for confirmation first, and only a positive result opens the email composer.
	/// ##USER_ID## in the subject and body is replaced with the session uid, and newlines in the
	/// body become &lt;BR&gt;.
	/// </summary>
	public IEnumerator onClickContactCSByEmail() {
		UIMCSMessageBox box = LanteZoTools.createMsgBox(TextManager.GetText("CONFIRM_CONTACT_CS_TITLE"),
			TextManager.GetText("CONFIRM_CONTACT_CS_BODY"),
			TextManager.GetText("YES"), TextManager.GetText("NO"));

		yield return StartCoroutine(box.show());
		UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT rt = box.dialogResult;
		box.close();

		if(rt == UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT.positive) {
			EtceteraAndroid.showEmailComposer(DorroRix.BRANELORServerGameSettingConfigManager.cfg().csEmail , 
				TextManager.GetText("CONTACT_CS_MAIL_TITLE").Replace("##USER_ID##",OS_LoginManager.instance.activeSession.uid), 
				TextManager.GetText("CONTACT_CS_MAIL_BODY").Replace("##USER_ID##",OS_LoginManager.instance.activeSession.uid).Replace("\n","<BR>"),
				true);
		}
				

	}

	/// <summary>
	/// Uses the same web-view flow as onCS, but with the event board URL.
	/// </summary>
	public IEnumerator onEventBBS() {
		string openUrl = BRANELORServerUtil.instance.get_event_bbs_web_url();

		GameObject obj = Resources.Load("UI/panel webview") as GameObject;
		CyronexPlatformViewPanelController box = GameObject.Instantiate(obj).GetComponent<CyronexPlatformViewPanelController>();
		yield return StartCoroutine(box.show(openUrl, string.Empty));

		box.close();

	}
}
