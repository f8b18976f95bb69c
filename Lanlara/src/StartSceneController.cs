/*
 * Runs the startup splash and hands off to the first game scene. Awake tears down the persistent
 * managers when a reset was requested, then instantiates any firstLoadPrefabs not already present.
 * StartSplash fades the splash panels through iTween value callbacks and shows the loading panel.
 * On Android with expansion files enabled, it waits for the main OBB, using an alert whose button
 * event calls back into this class. Otherwise, or once the OBB loads, it may ask for a language
 * and then loads the tutorial or title scene.
 */
using UnityEngine;
using System.Collections;

public class StartSceneController : MonoBehaviour {
	
	public UIPanel panelKakao;
	public UIPanel panelPublisher_1;
	public UIPanel panelPublisher_2;
	public UIPanel panelLoading;
	public AudioSource splash_audio;

	public string tutorialScene;
	public string titleScene;

	public GameObject[] firstLoadPrefabs;

	void Awake () {
		ImmersiveMode.AddCurrentActivity();
		BRANELORSysUtil.getCurrentResultion();

		// The managers are deactivated before destruction, so doFirstLoadPrefabs below no longer
		// finds them by name and creates fresh instances.
		if(GameProgressManager.GetInstance() != null && GameProgressManager.GetInstance().NeedResetGame) {
			destroyManager(GameProgressManager.GetInstance().gameObject);
			destroyManager(RemoteLevelLoadManager.instance.gameObject);
			destroyManager(FindObjectOfType<OS_GameData>().gameObject);
			BRANELORServerUtil.instance.clear();
			
			GameUtil.onNeedResetLevel();
			
			GameObject resultGO = GameObject.Find(AppConfig.kGameResultGOName);
			if(resultGO != null)
				Destroy(resultGO);

			Resources.UnloadUnusedAssets();
		}	

		doFirstLoadPrefabs();
	}

	// Deactivated first so GameObject.Find no longer sees it before the deferred Destroy completes.
	private void destroyManager(GameObject go) {
		go.SetActive(false);
		Destroy(go);
	}

	void doFirstLoadPrefabs() {
		foreach(GameObject go in firstLoadPrefabs) {
			// Matching is by name, so an instance that survived an earlier scene is not
			// duplicated. The copy is renamed so later lookups still match.
			GameObject e_go = GameObject.Find(go.name);
			if(!e_go) {
				GameObject prefab = Instantiate(go) as GameObject;
				prefab.name = go.name;
			}
		}
	}

	void Start () {
		
		panelKakao.alpha = 1f;
		if(panelPublisher_1!=null)
			panelPublisher_1.alpha = 0f;
		if(panelPublisher_2!=null)
			panelPublisher_2.alpha = 0f;

		StartCoroutine("StartSplash");

	}
	
	IEnumerator StartSplash () {		

		panelLoading.gameObject.SetActive(false);

		splash_audio.Play();
		
		panelKakao.gameObject.SetActive(true);
		OnFadeOutUpdate1 (1f);
		
		// The logo stays 2 s, fades over 0.25 s, and then 0.5 s more passes before the first
		// publisher panel.
		yield return new WaitForSeconds(2f);
		iTween.ValueTo(this.gameObject, iTween.Hash("from", 1, "to", 0, "time", 0.25f, "onupdate", "OnFadeOutUpdate1"));

		yield return new WaitForSeconds(0.75f);
		if(panelPublisher_1!=null) {
			OnFadeOutUpdate2 (1f);
			yield return new WaitForSeconds(1f);
			iTween.ValueTo(this.gameObject, iTween.Hash("from", 1, "to", 0, "time", 0.25f, "onupdate", "OnFadeOutUpdate2"));
		}

		if(panelPublisher_2!=null) {
			// panelPublisher_2 is only faded in, so it stays visible while the loading panel
			// appears.
			iTween.ValueTo(this.gameObject, iTween.Hash("from", 0, "to", 1, "time", 0.1f, "onupdate", "OnFadeInUpdate2"));
		}

		yield return new WaitForSeconds(0.5f);

		panelLoading.gameObject.SetActive(true);

		yield return new WaitForSeconds(0.25f);
		
		if(Application.platform == RuntimePlatform.Android && AppConfig.useExpansion) {
			print("k2");
			yield return StartCoroutine(coHandleExpansionFile());
		} else {
			print("k3");
			doNextScene();
		}
	}

	void doNextScene() {
		StartCoroutine(coDoNextScene());
	}

	IEnumerator coDoNextScene() {
		if(GameUtil.shouldSetLangCode()) {
			UIMCSMessageBox win =  BRANELORSysUtil.createUI<UIMCSMessageBox>("panel language");
			yield return StartCoroutine(win.show());
			win.close();
		}

		Application.LoadLevelAsync(OS_GameUtil.shouldStartTutorial() ? tutorialScene : titleScene);
		yield return null;
	}
	
	void OnFadeOutUpdate1(float amount)
	{
		panelKakao.alpha = amount;
	}
	void OnFadeOutUpdate2(float amount)
	{
		panelPublisher_1.alpha = amount;
	}
	
	void OnFadeInUpdate1(float amount)
	{
		panelPublisher_1.alpha = amount;
	}
	void OnFadeInUpdate2(float amount)
	{
		panelPublisher_2.alpha = amount;
	}
	
	string expPath;
	
	bool alreadyLogged = false;
	bool downloadStarted = false;
	
	IEnumerator coHandleExpansionFile() {
		
		expPath = GooglePlayDownloader.GetExpansionFilePath();
		
		if(expPath==null) {
			EtceteraAndroid.showAlert("알림", "추가컨텐츠를 저장할 스토리지를 사용할 수 없습니다.", "OK");
		} else {
			// check for file
			string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
			string patchPath = GooglePlayDownloader.GetPatchOBBPath(expPath);
			if (!alreadyLogged) {
				alreadyLogged = true;
				print("expPath = "+expPath);
				print("Main = "+mainPath);
				if (mainPath != null) {
					StartCoroutine(loadLevel());
				}
			}

			if (mainPath == null) {
				// The button label must equal the string compared in alertButtonClickedEvent, or
				// the download never starts.
				EtceteraAndroid.showAlert("알림", "게임을 플레이하기 위해선 추가리소스파일을 다운로드해야합니다.최초로 1회만 다운로드 받습니다.","확인");
			}
		}
		
		yield return null;
	}
	
	
	private void alertButtonClickedEvent(string positiveButton) {
		Debug.Log("alertButtonClickedEvent: " + positiveButton );
		if (positiveButton.Equals("확인")) {
			print("FetchOBB");
			GooglePlayDownloader.FetchOBB();
			print("loadLevel");
			StartCoroutine(loadLevel());
			
		}
	}
	
	protected IEnumerator loadLevel() {
		print("loadLevel2");
		string mainPath;

		// Polls every 0.5 s, with no timeout, until the main OBB path exists.
		do{
			yield return new WaitForSeconds(0.5f);

			mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
			print("waiting mainPath " + mainPath);

		} while(mainPath == null);

		// This flag lets only the first completed wait load the file and call doNextScene, even if
		// loadLevel was started more than once.
		if(!downloadStarted) {
			downloadStarted = true;
			string uri = "file://" + mainPath;
			print("downloading " + uri);
			// The OBB is opened from local storage with cache version 0, and the next scene loads
			// only if no error is reported.
			WWW www = WWW.LoadFromCacheOrDownload(uri, 0);
			yield return www;

			if( www.error != null ) {
				print("wwww error " + www.error);
			} else {
				doNextScene();
			}
		}
	}


	void OnEnable()
	{
		// Handlers are removed in OnDisable, so a disabled splash object receives no alert or
		// cancel events.
		EtceteraAndroidManager.alertButtonClickedEvent += alertButtonClickedEvent;
		MCSGCMManager.OnExpensionDownloadCancelClose += HandleOnExpensionDownloadCancelClose;
	}
	void OnDisable()
	{
		EtceteraAndroidManager.alertButtonClickedEvent -= alertButtonClickedEvent;
		MCSGCMManager.OnExpensionDownloadCancelClose -= HandleOnExpensionDownloadCancelClose;

	}

	void HandleOnExpensionDownloadCancelClose ()
	{
		print(" HandleOnExpensionDownloadCancelClose : restart splash");
		Application.LoadLevel("splash");
	}

}
