/*
 * Logs in to the game server, copies the returned session data into the game's managers, then
 * loads the level configuration and spreads it over many singletons. A non-null stored login
 * result makes later login calls return at once until clearLogin is called. Login also handles
 * guest-to-account migration outcomes, then starts coIXVOVAN_getRemoteLevel with the world's data
 * version. The level loader tries the cache for that version, then the server, then the last known
 * good cached version, then a built-in resource, checking each one. It fires OnLoadRemoteLevel or
 * OnLoadRemoteLevelFailed. An accepted level goes through processLevel, which stores it in _level,
 * runs setupLevel and caches the raw text.
 */
using UnityEngine;
using System.Collections;
using Prime31;
using System.IO;
using DorroRix;
using GameAnalyticsSDK;

using Lanlara.Util;

public class RemoteLevelLoadManager : MonoBehaviour {
	/// <summary>
	/// Each member's name is sent as text in the login URL through ToString, so renaming a member
	/// changes what the server receives.
	/// </summary>
	public enum MIGRATION_MODE {none, normal, discard_guest, preserve_guest}; 

	/// <summary>
	/// Raised after a level from any source has been accepted and set up.
	/// </summary>
	public static event System.Action OnLoadRemoteLevel;
	/// <summary>
	/// Raised when there is no local user, when the login request fails, or when no level source
	/// passes validation.
	/// </summary>
	public static event System.Action OnLoadRemoteLevelFailed;
	/// <summary>
	/// Carries the server's migration_info table when a migration login reports migrated as
	/// anything other than "1"; the login coroutine stops there without syncing data or loading a
	/// level.
	/// </summary>
	public static event System.Action<Hashtable> OnMigrationFailed;
	
	public bool levelLoaded;
	
	public static RemoteLevelLoadManager instance;

	/// <summary>
	/// Copied from AppConfig in Awake. When true, isValidLevel accepts any parseable level that has
	/// a level table, whatever its key.
	/// </summary>
	bool skipRemoteLevelValidation;
	/// <summary>
	/// Decoded login response. While it is non-null, coIXVOVAN_login returns immediately, and only
	/// clearLogin sets it back to null.
	/// </summary>
	Hashtable ixvovanLoginResult;
	string ixvovan_api_server;

	Hashtable money;
	Hashtable tickets;
	Hashtable items;
	ArrayList mailbox;

	string review_version;
	public string dataVer;
	public bool isLevelVerified;
    public Hashtable WebURL { get; private set; }

	public string InvitationRewardCategory { get; private set; }
	public bool Invitation_reward_enabled { get; private set; }
	public int Invitation_reward_cnt { get; private set; }
	
	/// <summary>
	/// Prefix of the per-version cache key, with the data version appended; for example, data_ver
	/// "12" is stored under the prefix followed by 12.
	/// </summary>
	static string kRemoteLevelCache = "K_DF_REMOTE_LEVEL_CACHE_";
	/// <summary>
	/// A single key holding the data version of the last level that processLevel accepted with a
	/// non-null version.
	/// </summary>
	static string kRemoteLevelCacheVer = "DF_REMOTE_LEVEL_CACHE_VER";
	
	/// <summary>
	/// Decoded level table from the most recent processLevel. It is cleared at the start of each
	/// level load, and setupLevel reads from it.
	/// </summary>
	Hashtable _level;
	public bool isRemoteLevelLoaded;
	public bool isLevelSetup;

	/// <summary>
	/// Stores the static instance, so the last Awake wins if several exist, and marks the object to
	/// survive scene loads so that login and level state persist. The validation skip flag is read
	/// once here.
	/// </summary>
	void Awake(){
		instance = this;
		levelLoaded = false;
		mailbox = new ArrayList ();
		skipRemoteLevelValidation = AppConfig.skipRemoteValidation;
		DontDestroyOnLoad (this);
	}

	/// <summary>
	/// Starts a normal-mode, non-guest login for the current social user. Without a local user it
	/// fires the failure event instead.
	/// </summary>
	public void loadLevel(){
		print ("RemoteLevel Load");

		if(BRANELORFacebookManager.instance.localuser==null) {
			if(RemoteLevelLoadManager.OnLoadRemoteLevelFailed!=null)
				RemoteLevelLoadManager.OnLoadRemoteLevelFailed();
			return;
		}
		string uid = BRANELORFacebookManager.instance.localuser ["user_id"].ToString ();

		StartCoroutine ( coIXVOVAN_login (uid, false, MIGRATION_MODE.normal) );
	}

	/// <summary>
	/// Lets the next coIXVOVAN_login run again; the API server, mailbox and level state are kept.
	/// </summary>
	public void clearLogin() {
		ixvovanLoginResult = null;
	}

	public string IxvovanApiServer {
		get {
			return ixvovan_api_server;
		}
	}

	public Hashtable Tickets {
		get {
			return tickets;
		}
	}
	public Hashtable Items {
		get {
			return items;
		}
	}

	public ArrayList Mailbox {
		get {
			return mailbox;
		}
		set {
			mailbox = value;
		}
	}

	public string ReviewVersion {
		get {
			return review_version;
		}
		set {
			review_version = value;
		}
	}
	/// <summary>
	/// Coroutine that builds a login URL, waits for the request, then copies the response into the
	/// server util, the progress manager and this object. It then starts the level load without
	/// waiting for it to finish.
	/// </summary>
	public IEnumerator coIXVOVAN_login(string uid, bool isGuestLogin, MIGRATION_MODE migration_mode) {
		if (ixvovanLoginResult != null) {
			yield break;
		}

		print ("coIXVOVAN_login");
		BRANELORServerUtil.instance.uid = uid;
		MCSWWW www = null;
		
		// Guest logins take the nickname and image URL from the active OS session. Social logins
		// take them from the local user, and fall back to empty strings when that user is null.
		if (isGuestLogin) {
			print ("try Guest login/"+uid+"/"+OS_LoginManager.instance.activeSession.name+"/"+OS_LoginManager.instance.activeSession.profileUrl);
			BRANELORServerUtil.instance.nickname = OS_LoginManager.instance.activeSession.name;

			BRANELORServerUtil.instance.profile_img_url = OS_LoginManager.instance.activeSession.profileUrl; 

			www = new MCSWWW ( BRANELORServerUtil.instance.getURL_login(isGuestLogin, null,  migration_mode.ToString() ) );
		} else {
			//clear profile img
			BRANELORFacebookManager.instance.deleteProfileImag(uid);

			BRANELORServerUtil.instance.nickname = BRANELORFacebookManager.instance.localuser!=null? BRANELORFacebookManager.instance.localuser["nickname"].ToString() : string.Empty; 
			BRANELORServerUtil.instance.profile_img_url = BRANELORFacebookManager.instance.localuser!=null? BRANELORFacebookManager.instance.localuser["profile_image_url"].ToString() : string.Empty;

			// While a migration is pending, the guest id from migrationInfo goes into the login
			// URL; otherwise null is passed.
			if(OS_LoginManager.instance.IsMigrationInProgress) {
				www = new MCSWWW ( BRANELORServerUtil.instance.getURL_login(isGuestLogin, OS_LoginManager.instance.migrationInfo.guest_id,  migration_mode.ToString() ) );
			} else {
				www = new MCSWWW ( BRANELORServerUtil.instance.getURL_login(isGuestLogin, null,  migration_mode.ToString() ) );
			}
		}

		// Waits for the request coroutine to finish before the status is checked.
		yield return StartCoroutine ( BRANELORServerUtil.instance.coRequestWWW(www) );

		if (www.wwwStatus == MCSWWW.WWW_STATUS.ok) {
			ixvovanLoginResult = (Hashtable)MiniJSON.jsonDecode(www.www.text);

			// Later callers read this server address through IxvovanApiServer.
			ixvovan_api_server = ixvovanLoginResult["server"].ToString();

			// The normal, discard_guest and preserve_guest modes treat the result the same way. A
			// migrated value of "1" ends the migration and continues; anything else raises
			// OnMigrationFailed and ends the coroutine. Mode none, or no pending migration, skips
			// this check.
			if( OS_LoginManager.instance.IsMigrationInProgress && migration_mode == MIGRATION_MODE.normal ) {
				Hashtable migration_info = ixvovanLoginResult["migration_info"] as Hashtable;
				if(migration_info["migrated"].Equals("1")) {
					print("clear guest info setMigrationEnd");
					OS_LoginManager.instance.setMigrationEnd();
				} else {
					if(OnMigrationFailed!=null)
						OnMigrationFailed(migration_info);
					yield break;
				}
			} else if( OS_LoginManager.instance.IsMigrationInProgress && migration_mode == MIGRATION_MODE.discard_guest) {
				Hashtable migration_info = ixvovanLoginResult["migration_info"] as Hashtable;
				if(migration_info["migrated"].Equals("1")) {
					print("clear guest info setMigrationEnd");
					OS_LoginManager.instance.setMigrationEnd();
				} else {
					if(OnMigrationFailed!=null)
						OnMigrationFailed(migration_info);
					yield break;
				}				
			} else if( OS_LoginManager.instance.IsMigrationInProgress && migration_mode == MIGRATION_MODE.preserve_guest) {
				Hashtable migration_info = ixvovanLoginResult["migration_info"] as Hashtable;
				if(migration_info["migrated"].Equals("1")) {
					print("clear guest info setMigrationEnd");
					OS_LoginManager.instance.setMigrationEnd();
				} else {
					if(OnMigrationFailed!=null)
						OnMigrationFailed(migration_info);
					yield break;
				}				
			}

			// From here the response must contain money, alarms, mailbox, reviewed_version,
			// world.data_ver, and new_vs_battle_log_cnt as a numeric string; int.Parse and the
			// indexing throw otherwise.
			GameProgressManager.GetInstance().syncResult(ixvovanLoginResult);

			GameStatManager.syncSpinChargeNextTime(ixvovanLoginResult["money"] as Hashtable);
	        
            GameProgressManager.GetInstance().newVsBattleLogCnt = int.Parse(ixvovanLoginResult["new_vs_battle_log_cnt"] as string);

            GameProgressManager.GetInstance().Alarm = ixvovanLoginResult["alarms"] as ArrayList;
			
			mailbox = ixvovanLoginResult["mailbox"] as ArrayList;

			review_version = ixvovanLoginResult["reviewed_version"] as string;

			// The world's data_ver selects the wanted level; for example, "7" first looks up the
			// cache entry for version 7.
			string load_data_ver = ((ixvovanLoginResult["world"] as Hashtable)["data_ver"]).ToString();
			
			// This call is not awaited, so the analytics event and the ads user id below are set
			// without waiting for the level load.
			StartCoroutine( coIXVOVAN_getRemoteLevel( load_data_ver ) );

			// The login_continued value from the synced user table is parsed as a float and sent
			// as the event value.
			GameAnalytics.NewDesignEvent("LOGIN_CONTINUED", float.Parse(GameProgressManager.GetInstance().User["login_continued"].ToString()));

			BRANELORAdsPlacementManager.instance.setUserId(uid);

		}else{
			// A failed login request reports through the same event as a failed level load.
			if(RemoteLevelLoadManager.OnLoadRemoteLevelFailed!=null)
				RemoteLevelLoadManager.OnLoadRemoteLevelFailed();
		}
		
	}

	public bool shouldShowIXVOVAN2CyronexEula(){
		return false;
	}

	/// <summary>
	/// A null table leaves the current items unchanged; otherwise the table replaces
	/// GameProgressManager's items.
	/// </summary>
	public void syncItems(Hashtable gitems) {
		if (gitems == null)
			return;

		GameProgressManager.GetInstance().Items = gitems;
	}



	

	/// <summary>
	/// A version counts as cached when its stored string is non-empty, because getRemoteLevelCache
	/// returns empty for missing keys.
	/// </summary>
	bool hasRemoteLevelCache(string data_ver){
		return !getRemoteLevelCache (data_ver).Equals (string.Empty);
	}

	/// <summary>
	/// A level is valid when its JSON decodes to a table holding a level table, and the key that
	/// genValidationKey computes over that table equals validation_key, or
	/// skipRemoteLevelValidation is set. Every source is checked here before processLevel, except
	/// in loadGuestLevel.
	/// </summary>
	bool isValidLevel(string rawLevel) {
		Hashtable ret = ( Hashtable )MiniJSON.jsonDecode(rawLevel);
		if (ret == null || !(ret is Hashtable))
			return false;

		Hashtable level = ret["level"] as Hashtable;
		
		if (level == null || !(level is Hashtable))
			return false;
		
		string client_validation_key = HashtableToHashString.genValidationKey(level);
		
		string server_validation_key = ret["validation_key"] as string;

		// A missing validation_key reads as null, which never equals the client key, so such a
		// level fails unless validation is skipped.
		if (skipRemoteLevelValidation || client_validation_key.Equals(server_validation_key))
			return true;
		else
			return false;

	}


	/// <summary>
	/// Parses the raw text twice: MiniJSON fills _level, which setupLevel reads, and Json produces
	/// the object passed to setupLevel, which only the ads config uses.
	/// </summary>
	void processLevel(string rawLevel, string data_ver){

		_level = (((Hashtable)MiniJSON.jsonDecode(rawLevel))["level"]) as Hashtable;
		
		object level = objectExtension.getObject(Json.jsonDecode(rawLevel), "level");
		
		isLevelVerified = true;
		
		setupLevel( level );
		
		
		isRemoteLevelLoaded = true;

		// A null version (the built-in level) skips caching, so it never becomes last known good
		// and dataVer keeps its old value. Otherwise the raw text is stored under its version, and
		// that version is recorded as last known good.
		if(data_ver!=null) {
			dataVer = data_ver;
			
			saveRemoteLevelCache(data_ver, rawLevel);
			
			saveLastKnownGoodLevelVer (data_ver);
		}
		
	}
	
	
	/// <summary>
	/// Coroutine that fills _level from the first source that passes isValidLevel. Each success
	/// fires OnLoadRemoteLevel and ends the coroutine; only when every source fails does
	/// OnLoadRemoteLevelFailed fire.
	/// </summary>
	public IEnumerator coIXVOVAN_getRemoteLevel( string data_ver ) {
		print("coIXVOVAN_getRemoteLevel requesting:" + data_ver);
		
		// Cleared first, so _level reads as null while a load is in progress.
		_level = null;
		
		/*
		 * load level plan
		 * 1 load from cache ( is req data_ver )
		 * 2 load from server ( fresh )
		 * 3 load from cache ( last known good )
		 * 4 load default built-in level
		 * 
		 * */
		
		bool needNextAction = true;
		
		// When forceUseBuiltinLevel is set, the cache, server and last known good steps are all
		// skipped.
		if( !AppConfig.forceUseBuiltinLevel ){

			//load from cache
			if ( !AppConfig.ignoreLevelCache && hasRemoteLevelCache(data_ver) && isValidLevel( getRemoteLevelCache(data_ver)) ) {

				// ignoreLevelCache only skips this first lookup; the last known good step below
				// still reads the cache.
				print("LEVEL taken from cache");
				
				processLevel( getRemoteLevelCache(data_ver), data_ver );
				
				if(RemoteLevelLoadManager.OnLoadRemoteLevel!=null)
					RemoteLevelLoadManager.OnLoadRemoteLevel();
				
				needNextAction = false;
			}
			
			if (needNextAction == false) {
				yield break;
			}
			
			//load from server with req_data_ver
			MCSWWW www = new MCSWWW ( BRANELORServerUtil.instance.getURL_remote_level(data_ver) );
			
			// A level is accepted only if the request succeeds and its body also validates; a
			// failed status or a bad key falls through to the last known good level.
			yield return StartCoroutine ( BRANELORServerUtil.instance.coRequestWWW(www) );
			
			if (www.wwwStatus == MCSWWW.WWW_STATUS.ok && isValidLevel(www.www.text) ) {

				print("LEVEL taken from server");
				processLevel( www.www.text, data_ver );
				
				if(RemoteLevelLoadManager.OnLoadRemoteLevel!=null)
					RemoteLevelLoadManager.OnLoadRemoteLevel();
				
				needNextAction = false;
			}
			
			if (needNextAction == false) {
				yield break;
			}
			
			//load from cache w/ last known good version
			string lastKnownGoodLevelVer = getLastKnownGoodLevelVer();
			string lastKnownGoodLevel = getRemoteLevelCache( lastKnownGoodLevelVer );
			if ( isValidLevel(lastKnownGoodLevel) ) {

				Debug.LogError("Server level is ignored: " + data_ver);
				print("LEVEL taken from LKG level:" + lastKnownGoodLevelVer );

				// Passing the requested data_ver here makes processLevel store this older level
				// under the requested version and set dataVer to it. The next load for that
				// version is then served from the cache step.
				processLevel( lastKnownGoodLevel, data_ver );
				
				if(RemoteLevelLoadManager.OnLoadRemoteLevel!=null)
					RemoteLevelLoadManager.OnLoadRemoteLevel();
				
				needNextAction = false;
			}
			
			if (needNextAction == false) {
				yield break;
			}
			
		}//end of cache
		
		//load default level from built-in
		//cache and server fail case or AppConfig.forceUseBuiltinLevel is set
		string defaultBuiltInLevel = getDefaultBuiltInLevel();
		if ( isValidLevel( defaultBuiltInLevel ) ) {

			print("LEVEL taken from Built-In level");
			processLevel( defaultBuiltInLevel, null );
			
			if(RemoteLevelLoadManager.OnLoadRemoteLevel!=null)
				RemoteLevelLoadManager.OnLoadRemoteLevel();
			
			needNextAction = false;
			
		}
		
		if (needNextAction == false) {
			yield break;
		}
		
		//complete failure
		
		if(RemoteLevelLoadManager.OnLoadRemoteLevelFailed!=null)
			RemoteLevelLoadManager.OnLoadRemoteLevelFailed();
		
	}
	
	
	/// <summary>
	/// Handles each of the two template image URLs that is non-empty. It downloads the image into
	/// persistentDataPath under the URL's file name, for example promo.png, and adds the local path
	/// under the same key with _cache appended. Hashtable.Add throws if that key already exists, so
	/// running this twice on one table throws.
	/// </summary>
	IEnumerator coHandleKakaoMessageTemplateImages() {
		if (!GameProgressManager.GetInstance().KakaoMsgTemplates ["kTicketSendMsgImgUrl"].ToString ().Equals (string.Empty)) {
			print ("coHandleKakaoMessageTemplateImages");
			string url = GameProgressManager.GetInstance().KakaoMsgTemplates ["kTicketSendMsgImgUrl"].ToString ();
			
			string fileNm = Path.GetFileName (url);
			string path = Path.Combine (Application.persistentDataPath, fileNm);
			
			yield return StartCoroutine (BRANELORSysUtil.coLoadImgFromWWWAndSaveToCache (url, path, true));
			GameProgressManager.GetInstance().KakaoMsgTemplates.Add ("kTicketSendMsgImgUrl_cache", path);
		}

		if (!GameProgressManager.GetInstance().KakaoMsgTemplates ["kAnounceScoreMsgImgUrl"].ToString ().Equals (string.Empty)) {
			print ("coHandleKakaoMessageTemplateImages");
			string url = GameProgressManager.GetInstance().KakaoMsgTemplates ["kAnounceScoreMsgImgUrl"].ToString ();
			
			string fileNm = Path.GetFileName (url);
			string path = Path.Combine (Application.persistentDataPath, fileNm);
			
			yield return StartCoroutine (BRANELORSysUtil.coLoadImgFromWWWAndSaveToCache (url, path, true));
			GameProgressManager.GetInstance().KakaoMsgTemplates.Add ("kAnounceScoreMsgImgUrl_cache", path);
		}
	}
	
	
	/// <summary>
	/// Loads Resources/DefaultLevel/level as text and returns empty when the asset is absent; the
	/// StringReader returns the whole text unchanged.
	/// </summary>
	string getDefaultBuiltInLevel() {
		string path = "DefaultLevel/level";
		TextAsset textAsset = (TextAsset)Resources.Load (path, typeof(TextAsset));
		if (textAsset == null) {
			Debug.Log (path + "builin level file not found.");
			return string.Empty;
		}
		
		StringReader reader = new StringReader(textAsset.text);
		return reader.ReadToEnd();
		
	}

	/// <summary>
	/// Applies the built-in level directly, with no isValidLevel check, no caching and no events,
	/// and returns true whenever processLevel does not throw.
	/// </summary>
	public bool loadGuestLevel() {
		string rawLevel = getDefaultBuiltInLevel ();

		print("LEVEL taken from Built-In level");
		
		processLevel( rawLevel, null );
		
			
		return true;
	}
	

	/// <summary>
	/// Writes and saves at once, keeping one entry per data version; nothing here removes older
	/// versions.
	/// </summary>
	void saveRemoteLevelCache(string data_ver, string rawLevel) {
		SecuredPlayerPrefs.SetString(kRemoteLevelCache + data_ver, rawLevel);
		SecuredPlayerPrefs.Save ();
	}
	
	string getRemoteLevelCache(string data_ver) {
		return SecuredPlayerPrefs.GetString(kRemoteLevelCache + data_ver, string.Empty);
	}
	
	void saveLastKnownGoodLevelVer(string data_ver) {
		SecuredPlayerPrefs.SetString(kRemoteLevelCacheVer, data_ver);
		SecuredPlayerPrefs.Save ();
	}
	
	string getLastKnownGoodLevelVer() {
		return SecuredPlayerPrefs.GetString(kRemoteLevelCacheVer, string.Empty);
	}
	
	
	
	/// <summary>
	/// Copies the level table into the progress manager and the feature singletons. Most keys are
	/// required, because ToString, the casts, int.Parse and float.Parse throw on missing values;
	/// only kNotice, Survival_Coin_Div_Mod and shop_bill_extra are checked for absence.
	/// </summary>
	void setupLevel(object level){
		GameProgressManager.GetInstance().levelVer = _level["ver"].ToString();
		



		Hashtable notice = _level["kNotice"] as Hashtable;
		
		if(notice!=null) {
			GameProgressManager.GetInstance().noticeVer = notice["kVer"].ToString();
			GameProgressManager.GetInstance().noticeBtnLinkUrl = notice["kNoticeBtnLinkUrl"].ToString();
			GameProgressManager.GetInstance().noticeLinkBtnTitle = notice["kNoticeBtnLinkTitle"].ToString();
		} else {
			// Fallback notice values used when the level has no kNotice table.
			GameProgressManager.GetInstance().noticeVer = "20100320"; 
			GameProgressManager.GetInstance().noticeBtnLinkUrl = "notice.example/board";
			GameProgressManager.GetInstance().noticeLinkBtnTitle = "공지사항";
		}

        WebURL = _level["kWebUrl"] as Hashtable;

		// Per-platform entries are looked up by the string BRANELORSysUtil.getOS returns, while
		// cnt is shared across platforms.
		InvitationRewardCategory = (_level["invitation_reward_category"] as Hashtable) [ BRANELORSysUtil.getOS() ] as string;
		Invitation_reward_cnt = int.Parse((_level["invitation_reward_category"] as Hashtable) ["cnt"] as string);
		
		Invitation_reward_enabled = ( (_level["invitation_reward_enabled"] as Hashtable) [ BRANELORSysUtil.getOS()] as string ).Equals("1");

		// Versions that isLivedVersion rejects get spin turned off; a lived version leaves
		// spin_enabled as it was.
		if( !GameProgressManager.GetInstance().isLivedVersion() ) { //for old versions disable spin
			
			if(AppConfig.isSandBox) {
				print(">>>>>>>>>>>>>>>>>>>>>>>>>>>  not lived: spin false");
			}
			
			GameProgressManager.GetInstance().spin_enabled = false;
		}
			
		
		GameProgressManager.GetInstance().Messages = _level["kMessages"] as Hashtable;
		BRANELOR_ConfirmReviewManager.instance.setReviewInfo( (_level["kReviewInfo"] as Hashtable) [ BRANELORSysUtil.getOS()] as Hashtable);
		GameProgressManager.GetInstance().CaulySquareInfo = _level["kCaulySquareInfo"] as Hashtable;
		CrossShockManager.instance.syncData(_level["cross_shock"] as Hashtable);
		OS_SpotEventManager.instance.syncData(_level["kSpotEventBonus"] as ArrayList);
		BRANELOR_LoadingNotice.instance.syncData(_level["loading_notice"] as ArrayList);

		
		GameProgressManager.GetInstance().KakaoMsgTemplates = _level["kKakaoMsgTemplates"] as Hashtable;
		GameProgressManager.GetInstance().invitePopUpInfo_popup = _level["invitePopUpInfo_popup"] as ArrayList;
		GameProgressManager.GetInstance().dailyRewardsPopup = _level["daily_rewards_popup"] as ArrayList;
		GameProgressManager.GetInstance().enable_ticket_present = _level["enable_ticket_present"] as Hashtable;
		
		GameProgressManager.GetInstance().guestLoginMaxPlay = int.Parse(_level["kGuestLoginMaxPlay"].ToString());
		GameProgressManager.GetInstance().spinPrice = int.Parse( _level["spin_price"].ToString() );
		GameProgressManager.GetInstance().item_price = _level["item_price"] as ArrayList;
		GameProgressManager.GetInstance().skills_upgrade_price = _level["skills_upgrade_price"] as ArrayList;
		
		GameProgressManager.GetInstance().VSBattleResultCoinBase_Challenger = int.Parse ((_level ["VS_Battle_Result_Coin_Base"] as Hashtable) ["challenger"].ToString());
		GameProgressManager.GetInstance().VSBattleResultCoinBase_Challengee = int.Parse ((_level ["VS_Battle_Result_Coin_Base"] as Hashtable) ["challengee"].ToString());
		print ("---->>>>>>--------------  vs c base:" + GameProgressManager.GetInstance().VSBattleResultCoinBase_Challenger + " : " +  GameProgressManager.GetInstance().VSBattleResultCoinBase_Challengee);
		
		// Parsed with the invariant culture so that a decimal point reads the same on every device
		// locale; for example, "1.5" stays 1.5.
		if(_level["Survival_Coin_Div_Mod"]!=null)
			OS_GameAchievementManager.instance.survivalCoinDivMod = float.Parse (_level ["Survival_Coin_Div_Mod"] as string, System.Globalization.CultureInfo.InvariantCulture);
		
		OS_LevelConfigManager.instance.syncData(_level["level_config"] as Hashtable);
		
		OS_PickupDropChanceManager.instance.syncData(_level["pickup_drop"] as Hashtable);
		
		GameProgressManager.GetInstance().goldbar = _level ["shop_bill"] as Hashtable;

		GameProgressManager.GetInstance().fuel_shop = _level ["shop_ticket"] as Hashtable;

		GameProgressManager.GetInstance().coin_shop = _level ["shop_coin"] as Hashtable;

		if(_level ["shop_bill_extra"]!=null) {
			GameProgressManager.GetInstance().goldbar_extra = (_level ["shop_bill_extra"] as Hashtable) [BRANELORSysUtil.getOS()] as Hashtable;
		}

		GameProgressManager.GetInstance().Event_ribbon = _level ["event_ribbon"] as Hashtable;
		
		GameProgressManager.GetInstance().mailboxPollInterval = float.Parse ( _level["kMailboxPollInterval"].ToString() );
		
		// Rebuilds the experience table with one float per string entry. The reputation bar uses
		// exps[level-1] and exps[level] as the range of a level.
		ArrayList exps = _level["player_level_db"] as ArrayList;
		OS_PlayerLevelDB.instance.exps = new float[exps.Count];
		for (int i=0; i< exps.Count;i++) {
			OS_PlayerLevelDB.instance.exps[i] = float.Parse (exps[i] as string, System.Globalization.CultureInfo.InvariantCulture);
		}
		
		OS_DamageManager.instance.syncData(_level["damage_manager"] as ArrayList);
		
		OS_UnitAbilityManager.instance.syncData(_level["unit_ability_manager"] as ArrayList);
		
		OS_GameAchievementManager.instance.syncData(_level["game_achievement_manager"] as ArrayList);
		
		OS_CommanderDB.instance.syncData(_level["commander_db"] as ArrayList);
		OS_Products.instance.syncData(_level["products"] as Hashtable);
		// These managers receive the whole level table and read their own keys from it.
		OS_RewardsManager.instance.syncData(_level);
        
        OS_RecipeManager.instance.syncData(_level);

        OSSkillManager.instance.syncData (_level);

        BRANELORServerGameSettingConfigManager.instance.syncData (_level);

        // The ads config receives the Json-decoded object rather than _level.
        BRANELORAdsServerConfig.instance.syncData(level);
		
		// Set last, so it stays false if any step above throws.
		isLevelSetup = true;
	}
}
