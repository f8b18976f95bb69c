/*
 * Runs the start scene's consent and login flow. Start finds the KakaoManager object, hides the
 * login button and starts coStart. After 1.6 s coStart runs checkEulaAndProceed, which may show
 * the agreement panel. It then logs in, or skips straight to onLogin when already authenticated or
 * running in the editor. Declining consent either logs out, whose handler loads "start", or loads
 * the splash scene. Event handlers are added in OnEnable and removed in matching pairs in
 * OnDisable. A remote level load runs the second agreement check and then loads "Home".
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EulaSceneController : IXVOVANLoggable
{
	public EULAPanelControllerSCR eulabox;
	public EULAPanelControllerIXVOVAN2Cyronex eulabox2;
	public GameObject messagebox ;
	public GameObject messageboxNotice;
	
	private KakaoManager kakaoMgr;
	public bool internetOK=false;
	/// <summary>
	/// Assigned in Awake, so it refers to the most recently awakened controller.
	/// </summary>
	public static EulaSceneController instance;
	
	public UIPanel pnlLoginBtn;
	/// <summary>
	/// Counts notices handled by loadNotice; it is never reset, so the final 1.8 s wait happens
	/// only if no notice was handled during this object's life.
	/// </summary>
	private int loadedNoticeCnt = 0;
	
	private void  Awake()
	{

		instance = this;
		print("Awake EulaSceneController");
		GameProgressManager gm =GameProgressManager.GetInstance();
	}

	
	private void OnEnable()
	{
		base.OnEnable ();
		KakaoManager.OnLoadLocalUser += onLoadLocalUser;
		KakaoManager.OnLoadLocalUserFailed += onLoadLocalUserFailed;
		KakaoManager.OnLoadAppFrends += onLoadAppFriends;
		KakaoManager.OnLoadFriends += onLoadFriends;
		KakaoManager.OnLogin += onLogin;
		KakaoManager.OnLoginFailed += onLoginFailed;
		KakaoManager.OnLogout += onLogout;
		KakaoManager.OnLogoutFailed += onLogoutFailed;
		// Unregister success and failure reuse the logout handlers, so a completed unregister also
		// returns to the "start" scene.
		KakaoManager.OnUnregister += onLogout;
		KakaoManager.OnUnregisterFailed += onLogoutFailed;

		// A successful remote level load leads into the second agreement step via
		// OnLoadRemoteLevel.
		RemoteLevelLoadManager.OnLoadRemoteLevel += OnLoadRemoteLevel;
		RemoteLevelLoadManager.OnLoadRemoteLevelFailed += OnLoadRemoteLevelFailed;
	}


	private void OnDisable()
	{
		base.OnDisable ();
		KakaoManager.OnLoadLocalUser -= onLoadLocalUser;
		KakaoManager.OnLoadLocalUserFailed -= onLoadLocalUserFailed;
		KakaoManager.OnLoadAppFrends -= onLoadAppFriends;
		KakaoManager.OnLoadFriends -= onLoadFriends;
		KakaoManager.OnLogin -= onLogin;
		KakaoManager.OnLoginFailed -= onLoginFailed;
		KakaoManager.OnLogout -= onLogout;
		KakaoManager.OnLogoutFailed -= onLogoutFailed;
		KakaoManager.OnUnregister -= onLogout;
		KakaoManager.OnUnregisterFailed -= onLogoutFailed;

		RemoteLevelLoadManager.OnLoadRemoteLevel -= OnLoadRemoteLevel;
		RemoteLevelLoadManager.OnLoadRemoteLevelFailed -= OnLoadRemoteLevelFailed;
	}
	
	private void Start()
	{
		// kakaoMgr is set here rather than in Awake, before coStart's delayed checks read it.
		kakaoMgr = GameObject.Find ("Kakao Manager").GetComponent<KakaoManager>();
		BRANELORSysUtil.p ("kakaoMgr:" + kakaoMgr + " isLogin:" + kakaoMgr.isAuthenticated ());
		// The login button stays hidden until a login attempt is needed or fails.
		pnlLoginBtn.gameObject.SetActive (false);
		StartCoroutine(coStart ());
	}
	
	private void onClickLoginBtn()
	{
		kakaoLogin ();
	}

	private IEnumerator coStart()
	{
		yield return new  WaitForSeconds(1.6f);

		// start Play BGM..
		StartCoroutine(checkEulaAndProceed());
		// Home music is started only if neither the clear nor the home track is playing, so a
		// running track is not restarted.
		if(!AudioController.IsPlaying("BGM_GAMECLEAR") && !AudioController.IsPlaying("BGM_HOME"))
		{
			AudioController.PlayMusic("BGM_HOME");
		}
		
		
	}
	
	private IEnumerator checkEulaAndProceed()
	{
		bool canProceed = false;
		
		// canProceed stays false only when the panel was shown and EULAstatManager then reports no
		// agreement.
		if(EULAstatManager.shouldShowEULA())
		{
			// The loading panel is shown for one frame while the agreement panel is activated,
			// then hidden before the panel is shown.
			pnlLoading.gameObject.SetActive(true);
			yield return null;
	
			eulabox.gameObject.SetActive(true);
			AudioController.Play ("loading_panel");
			pnlLoading.gameObject.SetActive(false);
			yield return null;
			
			// Waits for the panel's show coroutine to finish, that is, for the user's choice,
			// before closing it.
			yield return StartCoroutine(eulabox.show());

			eulabox.close();
			
			yield return null;
			// Agreement is read back from EULAstatManager, not from the panel's dialog result.
			if(EULAstatManager.isEulaAgreed())
			{
				canProceed = true;
			}
		}
		else
		{
			canProceed = true;
		}
		
		if(canProceed)
		{
			// In the editor the login step is skipped and onLogin is entered directly.
			if(kakaoMgr.isAuthenticated() || BRANELORSysUtil.isEditor())
			{
				onLogin(); 
			}
			else
			{
				// The button is shown alongside the automatic attempt so the user can retry it.
				pnlLoginBtn.gameObject.SetActive(true);
				kakaoLogin();
			}
		}
		else
		{
			onEulaNotAgreed();
		}	
	}

	private void onEulaNotAgreed()
	{
		print("checkEulaAndProceed 8");
		// A logged-in user is logged out, and onLogout then loads "start". Otherwise the splash
		// scene is loaded directly.
		if(kakaoMgr.isAuthenticated() || BRANELORSysUtil.isEditor())
		{
			kakaoLogout();
		}
		else
		{
			LoadSceneManager.LoadLevel(GameUtil.getSplashSceneName());
		}
	}

	private IEnumerator CheckIXVOVAN2CyronexEualAgreementAndProceed()
	{
		// When the manager does not ask for this agreement, the coroutine goes straight to loading
		// "Home" after one frame.
		if(RemoteLevelLoadManager.instance.shouldShowIXVOVAN2CyronexEula())
		{
			eulabox2.gameObject.SetActive(true);
			AudioController.Play ("loading_panel");
			pnlLoading.gameObject.SetActive(false);
			yield return null;
			
			yield return StartCoroutine(eulabox2.show());
			eulabox2.close();
			
			yield return null;
			// A negative answer takes the same decline path as the first agreement and ends
			// without loading "Home".
			if(eulabox2.dialogResult == UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT.negative)
			{
				onEulaNotAgreed();
				yield break;
			}

			// Agreement is reported to the server via the click URL. "Home" is loaded whatever
			// status the request ends with.
			MCSWWW www = new MCSWWW(BRANELORServerUtil.instance.getURL_click("agree_cyronex_moving"));
			setLoading(true);
			yield return StartCoroutine(BRANELORServerUtil.instance.coRequestWWW(www));
			
			if(www.wwwStatus == MCSWWW.WWW_STATUS.ok)
			{
				
			}
			setLoading(false);
		}
		
		yield return null;
		LoadSceneManager.LoadLevel("Home");
		
	}
	
	
	private IEnumerator loadNotice()
	{
		// Each call handles one notice and then calls itself, so the chain ends only when
		// getNextNoticeId returns null.
		string notice_id = GameProgressManager.GetInstance().getNextNoticeId();
		
		if(AppConfig.isSandBox)
			print(" ************************                       loadNotice:" + notice_id);
		
		if(notice_id != null)
		{
			loadedNoticeCnt++;
			
			Hashtable aNotice = GameProgressManager.GetInstance().getNoticeByNoticeId(notice_id);
			// Invitation-event notices are marked read without being shown.
			if( GameUtil.isInvitationEvent(aNotice))
			{
				GameProgressManager.GetInstance().setReadNotice(aNotice["id"].ToString()); // check read notice
			}
			else
			{
				pnlLoading.gameObject.SetActive(true);
				yield return null;
				
				// A fresh notice panel is instantiated from messageboxNotice for each notice, with
				// only the OK button text set.
				GameObject boxObj = MonoBehaviour.Instantiate(messageboxNotice) as GameObject;
				NoticePanelController box = boxObj.GetComponent<NoticePanelController>();
				box.setContent (aNotice);
				box.setText (string.Empty, string.Empty, TextManager.GetText("DIALOG_OK"), string.Empty);
				
				pnlLoading.gameObject.SetActive(false);
				yield return null;
				
				yield return StartCoroutine( box.show());
				
				// The notice is marked read before the recursive call asks for the next id.
				GameProgressManager.GetInstance().setReadNotice(aNotice["id"].ToString()); // check read notice
				
				// The link result opens positiveLink in the system browser.
				if (box.dialogResult == UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT.link)
				{
					Application.OpenURL(box.positiveLink);
				}
				
				box.close();
				
				// Assets left unreferenced by the closed notice are freed before the next one.
				Resources.UnloadUnusedAssets();
			}
			
			yield return StartCoroutine(loadNotice());
		}
		else
		{
			if(loadedNoticeCnt == 0)
				yield return new WaitForSeconds(1.8f);
		}
		yield return null;
	}
	
	//---------------------------------------
	private void kakaoLogin()
	{
		BRANELORSysUtil.p ("KakaoLogin" );
			// The loading indicator stays on until a login callback such as onLogin or
			// onLoginFailed turns it off.
			setLoading(true);
			kakaoMgr.login();
	}
	
	private void KakaoMessage() {
		
	}
	
	
	private void kakaoLogout() {
		
			setLoading(true);
			kakaoMgr.logout();
	}
	
	private void KakaoUnregister() {
		kakaoMgr.unregister();
	}
	
	private void KakaoClearRegistration() {
		kakaoMgr.clearRegistration();
	}
	
	private void onLoadLocalUserFailed() {
		setLoading(false);
		// A failed local-user load is reported with the auth-failure error code.
		onServerError(AppConfig.ERR_REMOTE_KAKAO_AUTH_FAIL);
	}
	
	private void onLoadAppFriends() {	
	}
	
	private void onLoadFriends() {
	}
	
	/// <summary>
	/// Serves both as the login event handler and as a direct call from checkEulaAndProceed.
	/// Authentication is re-checked here, so an unauthenticated call just shows the login button.
	/// </summary>
	private void onLogin() {
		if(kakaoMgr.isAuthenticated() || BRANELORSysUtil.isEditor())
		{
			pnlLoginBtn.gameObject.SetActive(false);
			
			if(AppConfig.isSandBox)
				print (" >>>>>>>>>>>>  onLogin");
			setLoading(false);
			
			
			// The local user is fetched when it is not cached yet; otherwise it is handled
			// immediately.
			if(KakaoManager.instance.localuser == null)
			{
				print("loadKakaoLocalUser");
				loadKakaoLocalUser();
			}
			else
			{
				print("onloadlocaluser");
				onLoadLocalUser();
				
			}		
				
		}
		else
		{
			pnlLoginBtn.gameObject.SetActive(true);
		}
	}
	
	public void OnLoadRemoteLevel()
	{
		// Loading stays on until the second agreement step finishes its server request.
		setLoading(true);
		StartCoroutine(CheckIXVOVAN2CyronexEualAgreementAndProceed());
	}
	
	public void OnLoadRemoteLevelFailed()
	{
		setLoading(false);
		onServerError(AppConfig.ERR_REMOTE_LEVEL_SETUP_FAIL);
	}
	
	private void onLoginFailed() {
		print("onLoginFailed");
		setLoading(false);
		pnlLoginBtn.gameObject.SetActive(true);
	}
	
	private void onLogout() {
		print ("onLogOUt");
		setLoading(false);

		// Both logout and unregister end by reloading the "start" scene.
		LoadSceneManager.LoadLevel("start");

		
	}
	
	private void onLogoutFailed() {
	}
	
}
