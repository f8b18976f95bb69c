#define LATEST_FACEBOOK_SDK
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Dynamic;
using Lanlara;
using Lanlara.Util;
using Facebook.MiniJSON;
using System;
#if UNITY_IPHONE
using UnityEngine.SocialPlatforms;
#else
#endif
public class TitleSceneController : IXVOVANLoggable
{
	public UIPanel pnlBtnsLogin;
	public UIPanel loading;
	public UILabel lblLadingInfo;

	private bool skipRemoteLevelValidation;

	private bool canProceed;

	public UIPanel pnlProgressbar;
	public UISlider uiProgressbar;
	public UILabel lblProgress;

	private float elapsed;

	public static bool isAudioDidSetup=false;
	
	private float maxWaitTime = 5.0f;
	private int playMAX = 20;

	private bool isTouchAllowed;

	private int bgThemeIndex;	
	public int BGThemeIndex
	{
		get
		{
			return bgThemeIndex;
		}
	}	

	public string preStartupAdPlacementId;
	public string startupAdPlacementId;

	private KakaoManager kakaoMgr;
	
	private void OnEnable ()
	{
		base.OnEnable();
		RemoteLevelLoadManager.OnLoadRemoteLevel += OnLoadRemoteLevel;
		RemoteLevelLoadManager.OnLoadRemoteLevelFailed += OnLoadRemoteLevelFailed;
		RemoteLevelLoadManager.OnMigrationFailed += HandleOnMigrationFailed;
		BRANELORFacebookManager.OnLogin+=onLogin;
		BRANELORFacebookManager.OnLoginFailed+=onLoginFailed;
		BRANELORFacebookManager.OnLogout+=onLogout;
	}

	private void OS_GuestUserManager_OnNativeGameSerivceUserStateChanged(bool isReady)
	{
		
		print("OS_GuestUserManager_OnNativeGameSerivceUserStateChanged");

		if(isReady==false)
		{
			return;
		}
	}
	private void OnDisable ()
	{
		base.OnDisable();
		RemoteLevelLoadManager.OnLoadRemoteLevel -= OnLoadRemoteLevel;
		RemoteLevelLoadManager.OnLoadRemoteLevelFailed -= OnLoadRemoteLevelFailed;
		RemoteLevelLoadManager.OnMigrationFailed -= HandleOnMigrationFailed;
		BRANELORFacebookManager.OnLogin-=onLogin;
		BRANELORFacebookManager.OnLoginFailed-=onLoginFailed;		
		BRANELORFacebookManager.OnLogout-=onLogout;			
	}

	protected override void HandleOnBackButtonPressed()
	{
		StartCoroutine(doConfirmExitDefault());
	}
	
	private void onLoadLocalUserFailed()
	{
	}
	
	private void onLoadAppFriends()
	{
	}
	
	private void onLoadFriends()
	{
	}
	
	private void onLoginFailed()
	{
		MonoBehaviour.print("onLoginFailed");		
		setLoading(false);					
		LanteZoManager.instance.alert("SORRY","Can't connect to Facebook");
		
	}
	
	private void onLogout()
	{
		MonoBehaviour.print("onLogOUt");		
		setLoading(false);					
		LoadSceneManager.LoadLevel(GameUtil.getSplashSceneName());
	}	
	private void onLogoutFailed()
	{
	}
	
	private void onLogin()
	{
		if(BRANELORFacebookManager.instance.isAuthenticated() || BRANELORSysUtil.isEditor())
		{
			MonoBehaviour.print(" >>>>>>>>>>>>  onLogin");
			pnlBtnsLogin.gameObject.SetActive(false);
			setLoading(true);
			if(BRANELORFacebookManager.instance.localuser==null)
			{
				MonoBehaviour.print("loadFacebookLocaluser");
				loadFacebookLocalUser();
			}
			else{
				MonoBehaviour.print("onloadlocaluser");
				onLoadLocalUser();
			}
		}
		else
		{
			MonoBehaviour.print("on Login , but still not isAuthenticated");
			pnlBtnsLogin.gameObject.SetActive(true);
		}
	}
    // Use this for initialization
    void Awake()
    {
		base.Awake();	// call base
		
		skipRemoteLevelValidation = AppConfig.isSandBox;
		canProceed = false;

        Screen.sleepTimeout = SleepTimeout.NeverSleep;

		bgThemeIndex = UnityEngine.Random.Range(0,4);

		lblLadingInfo.text = TextManager.GetText("TITLE_LOADING");
    }

	// Use this for initialization
	void Start () 
	{

		resetGuestPlayCountIfNeeded();

		if(loading!=null)
		{
			loading.gameObject.SetActive(false);
		}
		pnlBtnsLogin.gameObject.SetActive(false);
		pnlProgressbar.gameObject.SetActive(false);

		StartCoroutine(coStartGame());
		
		isTouchAllowed = true;
	}
	
	private IEnumerator coStartGame()
	{
		
		GameProgressManager pm = GameProgressManager.GetInstance();
		canProceed=true;
		
		if(pm.hasServerError)
		{
			canProceed = false;
			yield return null;
			StartCoroutine(BRANELORServerUtil.instance.onNeedTerminate());
			yield break;
		}
		
		if (canProceed)
		{
			loading.gameObject.SetActive(true);
		}

		yield return null;

		// Version Check
		if (canProceed)
		{
			yield return StartCoroutine(coLoadHealthCheck());
		}

		// Remote EULA
		if (canProceed)
		{
			yield return StartCoroutine(coLoadRemoteEULAandNotice());
		}
	
		if (canProceed)
		{
			MonoBehaviour.print("*lvd ver:"+pm.isLivedVersion());
			
			// Title BGM
			if (!isAudioDidSetup)
			yield return StartCoroutine(coLoadRemoteAsset());
			StartAudio();
			
			// Wait for LoginManager Ready
			// Sometime server have problem and nativeGameServiceUser will be problematic
			// To prevent error, just break and assume failed
			MonoBehaviour.print("OS_LoginManager.instance.isReady:"+OS_LoginManager.instance.isReady);
			elapsed =0;
			while(!OS_LoginManager.instance.isReady)
			{
				elapsed+=Time.deltaTime;
				if(elapsed > maxWaitTime)break;
				yield return null;	
			}
			
			elapsed =0;
			while(!BRANELORFacebookManager.instance.isReady)
			{
				elapsed+=Time.deltaTime;
				if(elapsed > maxWaitTime)break;
				yield return null;	
			}
			
			yield return StartCoroutine(handleFBLogin());
		}
		else
		{
			LanteZoManager.instance.alert("SORRY","We have error with the game server.");
		}
	}
	
	private IEnumerator handleGooglePlayLogin ()
	{
		yield return null;
	}
	
	private IEnumerator handleKakaoLogin ()
	{
		if(KakaoManager.instance.isAuthenticated())
		{
			if(OS_LoginManager.instance.IsGuestLogin == true)
			{
				MonoBehaviour.print("Kakao is Logged In, ignore guest login");
			}
			if(KakaoManager.instance.localuser == null)
			{
				lblLadingInfo.text = TextManager.GetText("LOADING_INFO_CONNECTING");
				yield return null;						
				loading.gameObject.SetActive(true);
				loadKakaoLocalUser();					
			}
			else{
				lblLadingInfo.text = TextManager.GetText("LOADING_INFO_LOADING_GAME_DATA");
				yield return null;						
				onLoadLocalUser();
			}
		}
		else if(OS_LoginManager.instance.IsGuestLogin == true 
		        && OS_LoginManager.instance.IsMigrationInProgress == false
		        && !BRANELORSysUtil.isEditor()
		        )
		{
			setLoading(true);
			yield return StartCoroutine(RemoteLevelLoadManager.instance.coIXVOVAN_login(OS_LoginManager.instance.activeSession.uid,true,RemoteLevelLoadManager.MIGRATION_MODE.none));
		}
		else
		{
			MonoBehaviour.print("kakao not isAuthenticated");					
			loading.gameObject.SetActive(false);
			pnlBtnsLogin.gameObject.SetActive(true);
		}
	}
	

	private IEnumerator handleFBLogin ()
	{

		MonoBehaviour.print("handleFBLogin");
		MonoBehaviour.print("facebook session:"+FB.IsLoggedIn);
		if(BRANELORFacebookManager.instance.isAuthenticated() && OS_LoginManager.instance.ShouldAutoLogin(OS_LoginManager.LOGIN_TYPE.facebook))
		{
			MonoBehaviour.print("handleFBLogin condition1");
			if(OS_LoginManager.instance.IsGuestLogin == true)
			{
				Debug.LogError("FB is signed in, but also Guest mode is true");
			}
			if(BRANELORFacebookManager.instance.localuser == null)
			{
				lblLadingInfo.text = TextManager.GetText("LOADING_INFO_CONNECTING");
				yield return null;						
				loading.gameObject.SetActive(true);
				loadFacebookLocalUser();					
			}
			else{
				lblLadingInfo.text = TextManager.GetText("LOADING_INFO_LOADING_GAME_DATA");
				yield return null;						
				onLoadLocalUser();
			}
		}
		else if( OS_LoginManager.instance.nativeGameServiceUser.isSignedIn 
	        	&& OS_LoginManager.instance.ShouldAutoLogin(OS_LoginManager.LOGIN_TYPE.gamecenter) 
	        	&& OS_LoginManager.instance.nativeGameServiceUser.UID.Equals(OS_LoginManager.instance.savedLoginSession.uid))
		{
			MonoBehaviour.print("handleFBLogin condition2");
			setLoading(true);
			OS_LoginManager.instance.setActiveSession(
				OS_LoginManager.LOGIN_TYPE.gamecenter,
				OS_LoginManager.instance.nativeGameServiceUser.UID,
				OS_LoginManager.instance.nativeGameServiceUser.name,
				OS_LoginManager.instance.nativeGameServiceUser.profile_url);
			BRANELORFacebookManager.instance.setLocalUser();
			LoadGameCenterFriends(delegate(){
			StartCoroutine(RemoteLevelLoadManager.instance.coIXVOVAN_login(OS_LoginManager.instance.activeSession.uid,false,RemoteLevelLoadManager.MIGRATION_MODE.none));
			});				
		}
		else if( OS_LoginManager.instance.nativeGameServiceUser.isSignedIn 
	        	&& OS_LoginManager.instance.ShouldAutoLogin(OS_LoginManager.LOGIN_TYPE.googleplus) 
	        	&& OS_LoginManager.instance.nativeGameServiceUser.UID.Equals(OS_LoginManager.instance.savedLoginSession.uid))
		{
			MonoBehaviour.print("handleFBLogin condition2");
			setLoading(true);
			OS_LoginManager.instance.setActiveSession(
				OS_LoginManager.LOGIN_TYPE.googleplus,
				OS_LoginManager.instance.nativeGameServiceUser.UID,
				OS_LoginManager.instance.nativeGameServiceUser.name,
				OS_LoginManager.instance.nativeGameServiceUser.profile_url);
			
			BRANELORFacebookManager.instance.setLocalUser();
			LoadGooglePlusFriends(delegate(){
			StartCoroutine(RemoteLevelLoadManager.instance.coIXVOVAN_login(OS_LoginManager.instance.activeSession.uid,false,RemoteLevelLoadManager.MIGRATION_MODE.none));
			});				
		}
		else if(OS_LoginManager.instance.IsMigrationInProgress == false 
				&& OS_LoginManager.instance.ShouldAutoLogin(OS_LoginManager.LOGIN_TYPE.guest))
		{
			MonoBehaviour.print("handleFBLogin condition3");
			setLoading(true);
			OS_LoginManager.instance.restoreActiveSessionFromLastSavedSession();
			BRANELORFacebookManager.instance.setLocalUser();
			yield return StartCoroutine(RemoteLevelLoadManager.instance.coIXVOVAN_login(OS_LoginManager.instance.activeSession.uid,true,RemoteLevelLoadManager.MIGRATION_MODE.none));
		}
		else
		{
			loading.gameObject.SetActive(false);
			pnlBtnsLogin.gameObject.SetActive(true);
			pnlBtnsLogin.BroadcastMessage("updateContents",SendMessageOptions.DontRequireReceiver);
		}
	}
	
	private IEnumerator checkEulaAndProceed()
	{
		canProceed = false;
		if(EULAstatManager.shouldShowEULA())
		{
			var eulabox = ((GameObject)MonoBehaviour.Instantiate(Resources.Load("UI/panel eula box"))).GetComponent<EULAPanelControllerSCR>();
			eulabox.hostSceneControllerGameObject = gameObject;
			eulabox.gameObject.SetActive(true);
			yield return StartCoroutine(eulabox.show());
			eulabox.close();
			if(EULAstatManager.isEulaAgreed())
			{
				canProceed = true;
			}
		}
		else
		{
			canProceed = true;
		}
	}

	private IEnumerator coNewEulaAgree()
	{
		canProceed = false;
		yield return StartCoroutine(checkEulaAndProceed());
		if(canProceed)
		{
			LoadSceneManager.LoadLevel("home");
		}
	}
	
	private void StartAudio()
	{
		//Set pref loaded data continouslly
		UserPrefsManager.setPrefBGM(UserPrefsManager.getOptionBGM());
		UserPrefsManager.setPrefSFX(UserPrefsManager.getOptionSFX());

		if(AudioController.IsPlaying("bgm_home") == false)
			AudioController.PlayMusic("bgm_home");
	}
	
	public void OnLoadRemoteLevel()
	{
		setLoading(true);
		lblLadingInfo.text = TextManager.GetText("TITLE_LOADING");
		MonoBehaviour.print("OnLoadRemoteLevel");
		
		if(hasNewEula() && !OS_LoginManager.instance.IsGuestLogin)
		{
			MonoBehaviour.print("hasNewEula():"+hasNewEula());
			MonoBehaviour.print("hasNotice():"+hasNotice());
			StartCoroutine(coNewEulaAgree());
		}
		else if(canProceed)
		{	
			LanteZoManager.instance.retrieveInvitationsInfo();
			
			StartCoroutine(handleLoadNextScene());
			
		}
	}

	private IEnumerator handleLoadNextScene()
	{
		print(">>>>>>>>>>>>>>>>>>>>>handleLoadNextScene");

		if(GameProgressManager.GetInstance().isLivedVersion())
		{
			if(!string.IsNullOrEmpty(preStartupAdPlacementId))
			{
				yield return StartCoroutine(BRANELORAdsPlacementManager.instance.WaitAndShow(preStartupAdPlacementId,delegate(){
					print("------------------------------:2"+preStartupAdPlacementId);					
					BRANELORAdsPlacementManager.instance.run(); //our flag
					LoadSceneManager.LoadLevel("home");
					
				}));					
			}			
			else
			{
				//load ad
				print(">>>> load WaitAndShow");
				yield return StartCoroutine(BRANELORAdsPlacementManager.instance.WaitAndShow(startupAdPlacementId,delegate(){
					print("-----loading next scene");
					
					BRANELORAdsPlacementManager.instance.run(); //our flag
					
					LoadSceneManager.LoadLevel("home");
					
				}));					
			}
		}
		else
		{
			print("-----loading next scene");
			BRANELORAdsPlacementManager.instance.run(); //our flag			
			LoadSceneManager.LoadLevel("home");
		}		
	}



	// Assets and sound are not loaded here; the audio system loads them itself.
	private IEnumerator coLoadRemoteAsset()
	{
		yield return null;
		isAudioDidSetup = true;


	}

	void setAssetLoaded(string url,int ver)
	{
		PlayerPrefs.SetInt("KEF_ASSET_LOADED_"+url+"_"+ver,1);
		PlayerPrefs.Save();
	}
	
	bool isAssetLoaded(string url,int ver)
	{
		return (PlayerPrefs.GetInt("KEF_ASSET_LOADED_"+url+"_"+ver,0)==1);
	}
	
	
	IEnumerator loadAsset(string path,int version,bool instantiateImmediate,int total,int current,string assetName)
	{
		while(!Caching.ready)
		{
			yield return null;
		}
		if(AppConfig.isSandBox)MonoBehaviour.print("loading :"+path);
		
		loading.gameObject.SetActive(false);
		using (WWW www = WWW.LoadFromCacheOrDownload(path, version)) 
		{
			yield return null;
			
			if (www.isDone == false)
			{
				pnlProgressbar.gameObject.SetActive(true);
				lblProgress.text = TextManager.GetText("RESOURCE_DOWNLOADING").Replace("#CURRENT#",current.ToString()).Replace("#TOTAL#",total.ToString());
			}
			while (www.isDone == false)
			{
				float progress = www.progress;
				uiProgressbar.sliderValue = progress;
				yield return null;
			}
			
			setAssetLoaded(path,version);
			
			if(total == current)
			{
				pnlProgressbar.gameObject.SetActive(false);
			}
			
			if (www.error == null && instantiateImmediate)
			{
				AssetBundle bundle = www.assetBundle;

				if(assetName==null) Instantiate (bundle.mainAsset);	
				else Instantiate(bundle.LoadAsset(assetName));					
				
				// we don't wish auto unload it and lose the resource after the www load , bundle doesnt keep , only the load resource keep
				bundle.Unload(false);
			}				
			
		}
		
		
	}
	
	public void OnLoadRemoteLevelFailed()
	{
		GameProgressManager.GetInstance().NeedResetGame = true;
		AudioController.StopMusic();
		LoadSceneManager.LoadLevel(GameUtil.getSplashSceneName());
	}

	private void HandleOnMigrationFailed(Hashtable obj)
	{
		StartCoroutine(coHandleOnMigrationFailed(obj));
	}

	private IEnumerator coHandleOnMigrationFailed(Hashtable obj)
	{
		print("old_name :"+obj.getString("old_name"));
		
		string oldName = BRANELORCryptography.Decrypt(obj.getString("old_name"),true);
		oldName = BRANELORCryptography.Decrypt(obj.getString("old_name"),true);
		print("oldName: "+oldName);
		
		string title = TextManager.GetText("MIGRATION_FAILED_NAME").Replace("__NAME__",oldName);
		string body = TextManager.GetText("MIGRATION_FAILED_BODY");
		string yes_title = TextManager.GetText("MIGRATION_DISCARD_GUEST_TITLE").Replace("##NAME##",oldName);
		string no_title = TextManager.GetText("MIGRATION_PRESERVE_GUEST_TITLE").Replace("##NAME##",oldName);
		
		UIMCSMessageBox box = ((GameObject)MonoBehaviour.Instantiate(Resources.Load ("UI/panel message choose migration mode"))).GetComponent<UIMCSMessageBox>();
		box.setText(title
		            ,body
		            ,yes_title
		            ,no_title);
		
		yield return StartCoroutine(box.show ());
		UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT dialogResult = box.dialogResult;
		box.close ();
		
		if (dialogResult == UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT.positive)
		{
			// discard guest
			RemoteLevelLoadManager.instance.clearLogin();
			StartCoroutine(RemoteLevelLoadManager.instance.coIXVOVAN_login(BRANELORFacebookManager.instance.uid(),false,RemoteLevelLoadManager.MIGRATION_MODE.discard_guest));
		}
		else 
		{
			// preserve guest
			RemoteLevelLoadManager.instance.clearLogin();
			StartCoroutine(RemoteLevelLoadManager.instance.coIXVOVAN_login(BRANELORFacebookManager.instance.uid(),false,RemoteLevelLoadManager.MIGRATION_MODE.preserve_guest));
		}		
	}
	
	private IEnumerator onClickLoginBtn()
	{
		isTouchAllowed = false;
		
		if(EULAstatManager.shouldShowEULA())
		{
			yield return StartCoroutine(checkEulaAndProceed());
			isTouchAllowed = true;
		}
		
		if(canProceed)
		{
			MonoBehaviour.print("Agreed");
			if(BRANELORFacebookManager.instance.isAuthenticated() || BRANELORSysUtil.isEditor())
			{
				onLogin();
			}
			else
			{
				doSocialLogin();			
			}
		}
		else
		{
			MonoBehaviour.print("not agreed");
		}
		
		isTouchAllowed = true;
		yield return null;
	}
	
	private bool hasNewEula()
	{
		return EULAstatManager.shouldShowEULA();
	}
	
	private bool hasNotice()
	{
		string noticeId = GameProgressManager.GetInstance().getNextNoticeId();
		bool r = (noticeId == null)?false:true;
		return r;
	}
	
	private IEnumerator coLoadRemoteEULAandNotice()
	{
		canProceed = true;
		MonoBehaviour.print("coLoadRemoteEULAandNotice");
		MCSWWW www = new MCSWWW(BRANELORServerUtil.instance.getURL_check_notice());
		yield return StartCoroutine(BRANELORServerUtil.instance.coRequestWWW(www));
		
		if(www.wwwStatus == MCSWWW.WWW_STATUS.ok)
		{
			GameProgressManager.GetInstance().remoteNotice = DorroRix.MiniJSON.jsonDecode(www.www.text) as Hashtable;
			if(GameProgressManager.GetInstance().remoteNotice != null && GameProgressManager.GetInstance().remoteNotice.ContainsKey("eula"))
			{	
				EULAstatManager.eula = GameProgressManager.GetInstance().remoteNotice["eula"] as Hashtable;
			}
		}
		else // Less Hard-code on Failed
		{
			canProceed = false;
		}
	}


	private IEnumerator onClickNativeLoginPlay()
	{

		if(OS_LoginManager.instance.nativeGameServiceUser.isSignedIn)
		{
			StartCoroutine(startNativeLoginPlayMode());
		}
		else
		{
			pnlBtnsLogin.gameObject.SetActive(false);
			setLoading(true);
			OS_LoginManager.instance.loginGoogle(delegate(bool success) {
				
				if (success)
				{
					StartCoroutine(startNativeLoginPlayMode());
				}
				else
				{
					LanteZoManager.instance.alert("Oops!","CANT SIGIN IN GOOGLE");
					MonoBehaviour.print("can't connect to native login");					
					setLoading(false);
					pnlBtnsLogin.gameObject.SetActive(true);
				}
			});
		}
		
		yield return null;
	}
	
	private IEnumerator onClickGuestPlay()
	{
		#region check confirm
		string btnTitle = TextManager.GetText("ABOUT_GUEST_PLAY_TITLE");
		string btnBody = OS_LoginManager.instance.IsMigrationInProgress==false?TextManager.GetText("ABOUT_GUEST_PLAY_BODY"):TextManager.GetText("ABOUT_CONTINUE_GUEST_PLAY_BODY");
		string guestBody_migration_info = TextManager.GetText("ABOUT_GUEST_PLAY_BODY_2");
		UIMCSMessageBox box = LanteZoTools.createMsgBox(btnTitle,btnBody,TextManager.GetText("YES"),TextManager.GetText("NO"));
		yield return StartCoroutine(box.show ());
		UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT dialogResult = box.dialogResult;
		box.close ();
		
		if(dialogResult == UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT.positive)
		{
			UIMCSMessageBox box2 = LanteZoTools.createMsgBox(btnTitle,guestBody_migration_info,TextManager.GetText("YES"),string.Empty);
			yield return StartCoroutine(box2.show ());
			box2.close ();			
			
			yield return null;
			#endregion check confirm
			if (OS_LoginManager.instance.IsMigrationInProgress ) 
			{
				OS_LoginManager.instance.cancelSetMigration();
			}
			
			pnlBtnsLogin.gameObject.SetActive(false);
			loading.gameObject.SetActive(true);
			yield return new WaitForSeconds(0.5f);
			StartCoroutine(startGuestMode());
		}
	}
	
	private IEnumerator startGuestMode()
	{
		setLoading(true);
		
		if(OS_LoginManager.instance.HasActiveSession)
		{
			MonoBehaviour.print("using old guest account");
			
			BRANELORFacebookManager.instance.setLocalUser();
			yield return StartCoroutine(RemoteLevelLoadManager.instance.coIXVOVAN_login(OS_LoginManager.instance.activeSession.uid,true,RemoteLevelLoadManager.MIGRATION_MODE.none));
		}
		else
		{
			if(canPlayGuestMode())
			{
				loading.gameObject.SetActive(true);
				
				//request guest id
				MCSWWW www = new MCSWWW(BRANELORServerUtil.instance.getURL_get_guest_id());
				yield return StartCoroutine(BRANELORServerUtil.instance.coRequestWWW(www));
				
				if(www.wwwStatus == MCSWWW.WWW_STATUS.ok)
				{			
					Hashtable r = (Hashtable)DorroRix.MiniJSON.jsonDecode(www.www.text);
					var guest_id = r["guest_id"] as string;
					if(guest_id!=null)
					{
						OS_LoginManager.instance.setActiveGuestLogin(guest_id);
					}
				}
			}
			
			// try get guest id again
			if(OS_LoginManager.instance.HasActiveSession)
			{
				loading.gameObject.SetActive(true);
				BRANELORFacebookManager.instance.setLocalUser();
				yield return StartCoroutine(RemoteLevelLoadManager.instance.coIXVOVAN_login(OS_LoginManager.instance.activeSession.uid,true,RemoteLevelLoadManager.MIGRATION_MODE.none));
			}
			else
			{
				StartCoroutine(BRANELORServerUtil.instance.alert(TextManager.GetText("CANT_START_GUEST_MODE_TITLE"),TextManager.GetText("CANT_START_GUEST_MODE_BODY")));
				pnlBtnsLogin.gameObject.SetActive(true);
				setLoading(false);
			}
		}
	}
	
	private IEnumerator startNativeLoginPlayMode()
	{
		print("startNativeLoginPlayMode");

		if(OS_LoginManager.instance.nativeGameServiceUser.isSignedIn)
		{
			pnlBtnsLogin.gameObject.SetActive(false);
			loading.gameObject.SetActive(true);

			OS_LoginManager.instance.setActiveSession(
				OS_LoginManager.instance.nativeGameServiceUser.loginType,
				OS_LoginManager.instance.nativeGameServiceUser.UID,
				OS_LoginManager.instance.nativeGameServiceUser.name,
				OS_LoginManager.instance.nativeGameServiceUser.profile_url);
			
			if(OS_LoginManager.instance.HasActiveSession)
			{
				setLoading(true);
				BRANELORFacebookManager.instance.setLocalUser();
				LoadGooglePlusFriends(delegate()
				                      {
					StartCoroutine(RemoteLevelLoadManager.instance.coIXVOVAN_login(OS_LoginManager.instance.activeSession.uid,false,RemoteLevelLoadManager.MIGRATION_MODE.normal));
					
				});
			}
		}
		else
		{
			MonoBehaviour.print("native loginsystem is  not signed in");
		}
		
		
		yield return null;
	}
	
	private void resetGuestPlayCountIfNeeded() {
		string m_today = DorroRix.MonoSingletonBase<OSTimeManager>.instance.UTCNow.ToString("MM/dd/yyyy");
		string m_lastDate = PlayerPrefs.GetString("KDF_GUEST_PLAY_CNT_DATE", string.Empty);
		if(m_lastDate.Equals(m_today) == false) {
			PlayerPrefs.SetString("KDF_GUEST_PLAY_CNT_DATE", m_today);
			PlayerPrefs.SetInt("KDF_GUEST_PLAY_CNT", 0);
			PlayerPrefs.Save();
		}
	}
	
	private bool canPlayGuestMode()
	{
		return true;
	}
	
	private void setGuestModePlayed()
	{
		
		int cnt = PlayerPrefs.GetInt ("KDF_GUEST_PLAY_CNT", 0);
		PlayerPrefs.SetInt ("KDF_GUEST_PLAY_CNT", cnt+1);
		PlayerPrefs.Save();
		
	}
	
	
	
	private IEnumerator coLoadHealthCheck()
	{
		canProceed = false;
		bool isHelathCheckPassed = false;
		bool internetOK = false;
		bool canConnectToServer = false;
		string url = BRANELORServerUtil.instance.getURL_health_check();
		WWW www = new WWW(url);
		yield return www;
		
		if(www.error==null)
		{
			MonoBehaviour.print(www.text);
			Hashtable r = (Hashtable)DorroRix.MiniJSON.jsonDecode(www.text);
			if(r!=null)
			{
				canConnectToServer = true;
				if(r["server_status"]!=null && r["server_status"].ToString().Equals("ok"))
				{
					isHelathCheckPassed = true;
				}
				else 
				{
					isHelathCheckPassed = false;
					// has special url ?
					if(r["info_url"]!=null)
					{
						BRANELORServerUtil.instance.ServerOfflineInfoUrl = r["info_url"].ToString();
					}
				}
				internetOK = true;
			}
			else
			{
				canConnectToServer = false;
			}
		}

		
		MonoBehaviour.print("is internet ok:"+ internetOK);
		if(!canConnectToServer)
		{
			canProceed = false;
			
			UIMCSMessageBox box = ((GameObject)MonoBehaviour.Instantiate(Resources.Load ("UI/panel message box"))).GetComponent<UIMCSMessageBox>();
			box.setText(
				TextManager.GetText("CANT_CONNECT_TO_SERVER_TITLE")
				,TextManager.GetText("CANT_CONNECT_TO_SERVER_BODY")
				,TextManager.GetText("OK"), string.Empty);
			
			yield return StartCoroutine(box.show ());
			box.close ();
			
			LoadSceneManager.LoadLevel (GameUtil.getSplashSceneName());
			yield break;
		}
		
		if(!internetOK)
		{
			canProceed = false;
			
			UIMCSMessageBox box = ((GameObject)MonoBehaviour.Instantiate(Resources.Load ("UI/panel message box"))).GetComponent<UIMCSMessageBox>();
			box.setText(
				TextManager.GetText("SERVER_ERROR_TITLE")
				,TextManager.GetText("NO_INTERNET_BODY")
				,TextManager.GetText("OK"), string.Empty);
			
			yield return StartCoroutine(box.show ());
			box.close ();
			
			LoadSceneManager.LoadLevel (GameUtil.getSplashSceneName());
			yield break;
		}
		
		// if in editor use sandbox, we bypass all checking
		if(AppConfig.skipHealthCheck)
		{
			isHelathCheckPassed = true;
		}
		
		if(!isHelathCheckPassed)
		{
			canProceed = false;
			
			NoticePanelController box = ((GameObject)MonoBehaviour.Instantiate(Resources.Load ("UI/panel webview notice"))).GetComponent<NoticePanelController>();
			box.setWebViewPageURL(BRANELORServerUtil.instance.ServerOfflineInfoUrl);
			box.setText(string.Empty,string.Empty,string.Empty,TextManager.GetText("CLOSE"));
			yield return StartCoroutine(box.show ());
			box.close ();
			
			Application.Quit();
			LoadSceneManager.LoadLevel (GameUtil.getSplashSceneName());
			yield break;
		}

		canProceed = true;
	} 
	
	private void doSocialLogin()
	{
		BRANELORSysUtil.p("FBLogin");
		setLoading(true);
		BRANELORFacebookManager.instance.login();
	}
	
	public void setLoading (bool isLoading)
	{
		if(loading != null)
		{
			loading.gameObject.SetActive(isLoading);
		}
	}
}
