/*
 * Connects the game to a native Android login and social plugin and caches the user and friend
 * data it reports. Request methods call the static Kakao_Android wrapper, which does nothing off
 * Android. Results come back through the public on-prefixed methods, which each take one string.
 * Those methods decode JSON or ignore the string, update the shared caches or saved tokens, and
 * raise the matching static event. Friend lookups read the plugin caches, while retrieveAppFriends
 * fills a separate list from the game server. Awake has to run first, because it creates the
 * collections and hands the stored tokens to the plugin.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DorroRix;

/// <summary>
/// A single MonoBehaviour that every caller reaches through the static instance field.
/// DontDestroyOnLoad keeps it, and its caches, alive across scene loads.
/// </summary>
public class KakaoManager : MonoBehaviour
{
	/// <summary>
	/// Set in every Awake, so if more than one of these components exists, the one that woke last
	/// is the one used.
	/// </summary>
	public static KakaoManager instance;
	
	/// <summary>
	/// The three client fields are read once, in Awake through initKakao, so changing them
	/// afterwards never reaches the plugin.
	/// </summary>
	public string client_id;
	public string client_secret;
	public string client_redirect_uri;
	
	/// <summary>
	/// Decoded JSON for the logged-in user. It is null until onLoadLocalUser runs and again after
	/// logout or unregister; uid, isLocalUser and the lookups below index into it directly.
	/// </summary>
	public Hashtable localuser;
	/// <summary>
	/// Maps a user_id string to that friend's decoded JSON, one entry for each onReceiveFriend
	/// call.
	/// </summary>
	public Dictionary<string,Hashtable> all_friends;
	/// <summary>
	/// Holds the same uids as all_friends, in the order they arrived, so getAllFirendsUidByIndex
	/// can look them up by position.
	/// </summary>
	public List<string> all_firends_uids;
	
	/// <summary>
	/// Filled by onReceiveAppFriend. A repeated user_id keeps the first entry.
	/// </summary>
	public Dictionary<string,Hashtable> app_friends;
	/// <summary>
	/// Uids of friends whose supported_device is true. Entries are removed as invitations go out.
	/// </summary>
	public List<string> random_invitation_candidates;

	/// <summary>
	/// Keys under which the tokens are saved in SecuredPlayerPrefs. The onReceive token callbacks
	/// write them and initKakao reads them.
	/// </summary>
	private static string kRefTokenKey = "DEF_KAKAO_REFRESH_TOKEN";
	private static string kAccTokenKey = "DEF_KAKAO_ACCESS_TOKEN";

	/// <summary>
	/// Returns an empty string when nothing is saved yet, so on a first launch the plugin receives
	/// empty tokens.
	/// </summary>
	private string getAccessToken()
	{
		return SecuredPlayerPrefs.GetString(kAccTokenKey, string.Empty);
	}
	private string getRefreshToken()
	{
		return SecuredPlayerPrefs.GetString(kRefTokenKey, string.Empty);
	}
	
	/// <summary>
	/// Static events, raised only from the callback methods below and only after a null check, so
	/// raising one with no subscribers is harmless.
	/// </summary>
	public static event Action OnLogin;
	public static event Action OnLoginFailed;
	
	public static event Action OnLoadLocalUser;
	public static event Action OnLoadLocalUserFailed;
	
	public static event Action OnRefreshLocalUser;
	public static event Action OnRefreshLocalUserFailed;
	
	public static event Action OnLoadAppFrends;
	public static event Action OnLoadFriends;
	public static event Action OnLoadFriendsFailed;

	public static event Action OnLogout;
	public static event Action OnLogoutFailed;
	
	public static event Action OnUnregister;
	public static event Action OnUnregisterFailed; 
	
	public static event Action OnSentTicket;
	public static event Action<string,string> OnSentTicketFailed;
	
	public static event Action<string> OnSentInvitation;
	public static event Action<string,string> OnSentInvitationFailed;
	
	public static event Action OnSentMessage;
	public static event Action<string,string> OnSentMessageFailed;
	
	public static event Action OnPostStoryComplete;
	public static event Action<string> OnPostStoryFailed; 
	
	
	public static event Action OnCaulySquareClosed;
	
	
	public static event Action OnRetrieveAppFriendsInfo;
	
	void Awake(){
		instance = this;
		// The collections must exist before any plugin callback arrives, because the callbacks add
		// to them without checking for null.
		app_friends = new Dictionary<string,Hashtable>();
		all_friends = new Dictionary<string, Hashtable>();
		all_firends_uids = new List<string>();
		random_invitation_candidates = new List<string>();
		initKakao();
		DontDestroyOnLoad(this);
	}
	
	private void initKakao(){
		BRANELORSysUtil.p("initKakao");
		// Passes the saved access and refresh tokens, or empty strings, along with the sandbox
		// flag from AppConfig.
		Kakao_Android.init(client_id,client_secret,client_redirect_uri,getAccessToken(),getRefreshToken(),AppConfig.isSandBox);
	}
	
	public bool isAuthenticated(){
		BRANELORSysUtil.p("isAuthenticated");
		// Always false off Android, because the wrapper returns early there.
		return Kakao_Android.isAuthenticated();
	}
	
	public void login(){
		BRANELORSysUtil.p("login");
		Kakao_Android.login();
		
	}
	
	/// <summary>
	/// Only logs; no login request is made.
	/// </summary>
	public void loginGuest(){
		BRANELORSysUtil.p("Guest login");
		
	}
	
	public void localUser(){
		BRANELORSysUtil.p("localUser");
		Kakao_Android.localUser();
	}
	
	public void refreshLocalUser(){
		BRANELORSysUtil.p("refreshLocalUser");
		Kakao_Android.refreshLocalUser();
	}
	
	public void getFriends(){
		// Only the full friend list is cleared here; app_friends and random_invitation_candidates
		// keep their entries.
		all_friends.Clear();
		all_firends_uids.Clear();
		BRANELORSysUtil.p("getFriends");
		Kakao_Android.getFriends();
	}
	
	/// <summary>
	/// Picks the delivery path. If the recipient is in either friend cache, the message goes
	/// through the plugin. Otherwise it goes as a server push, and only when both the title and the
	/// message are non-empty. For example, an id in neither cache with an empty title sends nothing
	/// at all. The push path passes show_feedback as false, so it raises no sent or failed events.
	/// </summary>
	public void sendMsg(string id,string titleForPush,string msg,LanteZoManager.KK_MESSAGE_TYPE type,string templateId,string excuteURL,string image, string senderNick, string score){
		BRANELORSysUtil.p("sendMsg");
		
		if(instance.canSendKakaoMessage(id)){
			print("send using kk: template:" + templateId);
			// The message type enum is cast to int for the Java call.
			Kakao_Android.sendMsg(id,msg,(int)type,templateId,excuteURL,image, senderNick, score);
		}else{
			print("send push:" + id);
			if(!titleForPush.Equals(string.Empty) && !msg.Equals(string.Empty))
				StartCoroutine(sendPush(type, id, titleForPush, msg, false, false));
		}
	}
	
	/// <summary>
	/// Sends a push and forgets it; the request status is never acted on.
	/// </summary>
	public void sendPushMsg(string to, string title, string msg, bool show_only_offline){
		StartCoroutine(coSendPush(to, title, msg, show_only_offline));
	}
	
	IEnumerator coSendPush(string to, string title, string msg, bool show_only_offline){
		MCSWWW www = new MCSWWW (BRANELORServerUtil.instance.getURL_send_push(to, title, msg, show_only_offline));
		yield return StartCoroutine(BRANELORServerUtil.instance.coRequestWWW(www));
		
		if(www.wwwStatus == MCSWWW.WWW_STATUS.ok){
		}
	}
	
	/// <summary>
	/// On success with feedback on, an invitation raises onSentTicket and a message raises
	/// onSentMessage. On failure the matching failed callback runs with an empty string. Any other
	/// type raises nothing.
	/// </summary>
	IEnumerator sendPush(LanteZoManager.KK_MESSAGE_TYPE mType, string to, string title, string msg, bool show_only_offline, bool show_feedback){
		MCSWWW www = new MCSWWW (BRANELORServerUtil.instance.getURL_send_push(to, title, msg, show_only_offline));
		yield return StartCoroutine(BRANELORServerUtil.instance.coRequestWWW(www));
		
		if(www.wwwStatus == MCSWWW.WWW_STATUS.ok){
			if(show_feedback){
				if(mType == LanteZoManager.KK_MESSAGE_TYPE.invitation){
					onSentTicket(string.Empty);
				}else if(mType == LanteZoManager.KK_MESSAGE_TYPE.message){
					onSentMessage(string.Empty);
				}
			}
		}else if(show_feedback){
			if(mType == LanteZoManager.KK_MESSAGE_TYPE.invitation){
				onSentTicketFailed(string.Empty);
			}else if(mType == LanteZoManager.KK_MESSAGE_TYPE.message){
				onSentMessageFailed(string.Empty);
			}
		}
	}
	
	/// <summary>
	/// The result comes back through onLogout or onLogoutFailed, which clear the caches or report
	/// failure.
	/// </summary>
	public void logout(){
		BRANELORSysUtil.p("logout");
		Kakao_Android.logout();
	}
	
	public void unregister(){
		print("unregister");
		Kakao_Android.unregister();
	}
	
	public void clearRegistration(){
		BRANELORSysUtil.p("clearRegistration");
		Kakao_Android.clearRegistration();
	}
	
	public void sendPaymentInfo(string price){
		BRANELORSysUtil.p(" ********      sendPaymentInfo" + price);	
		// The price string goes out with a fixed store name and the currency KRW.
		Kakao_Android.sendPaymentInfo("google",price,"KRW");
	}
	
	public void postStory(){
		BRANELORSysUtil.p(" ********      postStory");	
		StartCoroutine(coPostStory());
	}
	
	/// <summary>
	/// Guards postStory against overlap: a call made while a capture is running ends at once.
	/// </summary>
	bool capturing = false;
	IEnumerator coPostStory(){
		if(capturing){
			yield break;
		}
		capturing = true;
		// The screenshot coroutine must finish before the file is read, and the file name below
		// has to match the one it writes.
		yield return StartCoroutine(BRANELORSysUtil.saveScreenshotToDoccuments());
		yield return null;
		
		string path = System.IO.Path.Combine (Application.persistentDataPath, "app_screenshot.png");
		string imagePath = path;
		yield return null;
		Kakao_Android.postStory(imagePath, TextManager.GetText("POST_KAKAOSTORY_DEFAULT_BODY"));
		// The flag is cleared only after the plugin call has been made.
		capturing = false;
	}
	
	
	public void onPostStoryComplete(string dummy){
		if (OnPostStoryComplete != null) {
			OnPostStoryComplete ();
		}
	}
	
	public void onPostStoryFailed(string err){
		if (OnPostStoryFailed != null) {
			OnPostStoryFailed (err);
		}
	}
	
	public void onSendPaymentInfoComplete(string dummy){
		BRANELORSysUtil.p("onSendPaymentInfoComplete:" + dummy);	
	}
	
	public void onSendPaymentInfoFailed(string err){
		BRANELORSysUtil.p("onSendPaymentInfoFailed:" + err);	
	}
	
	/// <summary>
	/// Expects the error as two fields joined by a pipe, and passes the first and second fields to
	/// subscribers as separate strings.
	/// </summary>
	public void onSentMessageFailed(string error){
		string[] info = error.Split ('|');
		BRANELORSysUtil.p("onSentMessageFailed:" + error);	
		if(OnSentMessageFailed != null){
			OnSentMessageFailed(info[0],info[1]);
		}
	}
	
	public void onSentMessage(string dummy){
		BRANELORSysUtil.p("onSentMessage");	
		
		if(OnSentMessage != null){
			OnSentMessage();
		}
		
	}
	
	public void onSentTicketFailed(string error){
		string[] info = error.Split ('|');
		BRANELORSysUtil.p("onSentMessageFailed:" + error);	
		if(OnSentTicketFailed != null){
			OnSentTicketFailed(info[0],info[1]);
		}
	}
	
	public void onSentTicket(string dummy){
		BRANELORSysUtil.p("onSentMessage");	
		if(OnSentTicket != null){
			OnSentTicket();
		}
		
	}
	
	/// <summary>
	/// Besides raising the event, this shows an alert. For example, an error "x|E1" gives the
	/// localized failure title followed by "(E1)". The localized failure body follows on a new line
	/// by the text getKakaoErrorMessage returns for E1, or is shown alone if that text is empty.
	/// </summary>
	public void onSentInvitationFailed(string error){
		string[] info = error.Split ('|');
		BRANELORSysUtil.p("onSentMessageFailed:" + error);	
		if(OnSentInvitationFailed != null){
			OnSentInvitationFailed(info[0],info[1]);
		}
		
		string kkErrorMsg = LanteZoManager.instance.getKakaoErrorMessage(info[1]);
		string kkMsg = kkErrorMsg.Equals(string.Empty)? string.Empty: "\n" + kkErrorMsg;

		LanteZoManager.instance.alert(
			TextManager.GetText("INVITATION_SENT_FAIL_TITLE") + "(" + info[1] + ")",
			TextManager.GetText("INVITATION_SENT_FAIL_BODY") + kkMsg
		);
	}
	
	public void onSentInvitation(string id){
		BRANELORSysUtil.p("onSentInvitation:" + id);	
		if(OnSentInvitation != null){
			OnSentInvitation(id);
		}
	}
	
	
	
	/// <summary>
	/// Save runs right after each set, so the next launch's initKakao finds the new token even if
	/// the app is closed.
	/// </summary>
	public void onReceiveRefreshToken(string token){
		BRANELORSysUtil.p("onReceiveRefreshToken");	
		SecuredPlayerPrefs.SetString(kRefTokenKey, token);
		SecuredPlayerPrefs.Save();
	}
	public void onReceiveAccessToken(string token){
		BRANELORSysUtil.p("onReceiveAccessToken");	
		SecuredPlayerPrefs.SetString(kAccTokenKey, token);
		SecuredPlayerPrefs.Save();
	}
	
	/// <summary>
	/// Decodes the user and copies user_id, nickname and profile_image_url into OS_Player, so all
	/// three keys must be present or ToString throws. Subscribers are notified after the copy, so
	/// they see the updated player.
	/// </summary>
	public void onLoadLocalUser(string data){
		
		BRANELORSysUtil.p(" **** onLoadLocalUser:" + data);
		
		localuser = DorroRix.MiniJSON.jsonDecode(data) as Hashtable;
		
		OS_Player.instance.uid = localuser["user_id"].ToString();
		OS_Player.instance.name = localuser["nickname"].ToString();
		OS_Player.instance.profile_url = localuser["profile_image_url"].ToString();
		
		ResultLogger.logObject(localuser);
		
		if(OnLoadLocalUser != null){
			OnLoadLocalUser();
		}
	}
	
	public void onLocalUserFailed(string dummy){
		BRANELORSysUtil.p("onLocalUserFailed");	
		if(OnLoadLocalUserFailed != null){
			OnLoadLocalUserFailed();
		}
	}
	
	/// <summary>
	/// Only replaces localuser. Unlike onLoadLocalUser, it does not update OS_Player.
	/// </summary>
	public void onRefreshLocalUser(string data){
		BRANELORSysUtil.p(" **** onLoadLocalUser:" + data);
		localuser = DorroRix.MiniJSON.jsonDecode(data) as Hashtable;
		if(OnRefreshLocalUser != null){
			OnRefreshLocalUser();
		}
	}
	
	public void onRefreshLocalUserFailed(string dummy){
		if(OnRefreshLocalUserFailed != null){
			OnRefreshLocalUserFailed();
		}
		
	}
	
	/// <summary>
	/// Raises OnLoadFriends, the same event as a successful load; OnLoadFriendsFailed is not raised
	/// here.
	/// </summary>
	public void onGetFriendsFailed(string dummy){
		BRANELORSysUtil.p("onGetFriendsFailed");	
		if(OnLoadFriends != null){
			OnLoadFriends();
		}
	}
	
	/// <summary>
	/// The friend data itself arrives through separate onReceiveFriend calls; this only raises the
	/// event.
	/// </summary>
	public void onLoadFriends(string dummy){
		BRANELORSysUtil.p("onLoadFriends:");	
		
		if(OnLoadFriends != null){
			OnLoadFriends();
		}
	}
	
	public void onLoadAppFriends(string dummy){
		BRANELORSysUtil.p("onLoadAppFriends:");	
		
		if(OnLoadAppFrends != null){
			OnLoadAppFrends();
		}
		
	}

	/// <summary>
	/// Clears the four plugin caches. app_friends_users, which the server fills, is left as it is.
	/// </summary>
	void clearFriendsCache(){
		all_friends.Clear();
		all_firends_uids.Clear();
		app_friends.Clear();
		random_invitation_candidates.Clear();
	}

	/// <summary>
	/// The path is the cache directory joined with the file name for this uid. Delete errors are
	/// swallowed, so a locked or missing file never interrupts the caller.
	/// </summary>
	public void deleteProfileImag(string uid){
		string path = KakaoLBManager.getFBCacheDir () + KakaoLBManager.fbImgFileNm (uid);
		BRANELORSysUtil.p(" ****  deleteProfileImag:" + uid + " ;" + path );
		if(System.IO.File.Exists(path)) {
			try{
				BRANELORSysUtil.p(" Delete;" + path);
				System.IO.File.Delete(path);
			}catch(Exception){}
		}
	}

	public void onUnregister(string dummy){
		BRANELORSysUtil.p("onUnregister");	
		
		// The image is deleted before localuser is set to null, because its uid comes from
		// localuser.
		if(instance.localuser != null)
			deleteProfileImag(instance.localuser["user_id"].ToString());

		clearFriendsCache();
		localuser = null;
		BRANELORLeaderboard.instance.clear ();

		if(OnUnregister != null){
			OnUnregister();
		}
	}
	
	public void onUnregisterFailed(string dummy){
		BRANELORSysUtil.p("onUnregisterFailed");	
		if(OnUnregisterFailed != null){
			OnUnregisterFailed();
		}
	}

	/// <summary>
	/// Does the same reset as onUnregister, except that the cached profile image stays on disk.
	/// </summary>
	public void onLogout(string dummy){
		BRANELORSysUtil.p("onLogout");	

		clearFriendsCache();
		localuser = null;
		BRANELORLeaderboard.instance.clear ();
		
		if(OnLogout != null){
			OnLogout();
		}
	}
	
	public void onLogoutFailed(string dummy){
		BRANELORSysUtil.p("onLogoutFailed");	
		if(OnLogoutFailed != null){
			OnLogoutFailed();
		}
	}
	
	public void onLogin(string dummy){
		BRANELORSysUtil.p("onLogin");	
		
		if(OnLogin != null){
			OnLogin();
		}
	}
	
	public void onLoginFailed(string dummy){
		BRANELORSysUtil.p("onLoginFailed");	
		if(OnLoginFailed != null){
			OnLoginFailed();
		}
	}
	
	public void onReceiveAppFriend(string friend){
		BRANELORSysUtil.p(" **** onReceiveAppFriend:" + friend);
		
		
		Hashtable u = DorroRix.MiniJSON.jsonDecode(friend) as Hashtable;
		// With the ContainsKey check, a repeated user_id is skipped rather than throwing.
		if(!app_friends.ContainsKey(u["user_id"].ToString())){
			app_friends.Add(u["user_id"].ToString(),u);
		}
	}
	
	public void onReceiveFriend(string friend){
		BRANELORSysUtil.p("***onReceiveFriend: " + friend);	
		
		Hashtable u = DorroRix.MiniJSON.jsonDecode(friend) as Hashtable;
		
		// Dictionary.Add throws on a repeated user_id. getFriends clears both all_friends and the
		// uid list before asking the plugin, which keeps one load from colliding with the last.
		// random_invitation_candidates is cleared by clearFriendsCache but not by getFriends.
		all_friends.Add(u["user_id"].ToString(),u);
		all_firends_uids.Add(u["user_id"].ToString());
		// bool.Parse needs "True" or "False" in any case, so a missing or non-boolean
		// supported_device value throws and the friend is not added as a candidate.
		if(bool.Parse(u["supported_device"].ToString())){
			random_invitation_candidates.Add(u["user_id"].ToString());
		}
	}	

	/// <summary>
	/// Takes a zero-based index. An index at or past Count returns null; for example, with two
	/// uids, n = 2 gives null.
	/// </summary>
	public string getAllFirendsUidByIndex(int n){
		
		if(all_firends_uids.Count > n ){
			return all_firends_uids[n];
		}
		return null;
	}
	
	public void onClearRegistration(string dummy){
		BRANELORSysUtil.p("onClearRegistration");	
		
	}
	
	public void onClearRegistrationFailed(string dummy){
		BRANELORSysUtil.p("onClearRegistrationFailed");	
		
	}
	
	public void onCloseCaulySquareOfferwall(string dummy){
		
		if(OnCaulySquareClosed != null){
			OnCaulySquareClosed();
		}
	}
	
	/// <summary>
	/// Removing the id stops KKUserInvitationCanditate from picking the same friend again. Removing
	/// an id that is not in the list does nothing.
	/// </summary>
	public void onWillSendInvitation(string id){
		random_invitation_candidates.Remove(id);
	}
	
	public Hashtable KKUserInvitationCanditate(){
		if(random_invitation_candidates.Count > 0){
			// Random.Range with int bounds excludes the upper bound, so with three candidates n is
			// 0, 1 or 2.
			int n = UnityEngine.Random.Range(0, random_invitation_candidates.Count);
			string uid = random_invitation_candidates[n];
			return all_friends[uid];
		}
		return null;
	}
	
	/// <summary>
	/// Needs localuser to be loaded, because uid() reads it directly.
	/// </summary>
	public bool isLocalUser(string id){
		return uid().Equals(id);
	}
	public string uid(){
		return localuser["user_id"].ToString();	
	}
	
	/// <summary>
	/// Checks the local user first, then all_friends, then app_friends, and returns null when the
	/// id is in none of them.
	/// </summary>
	public string getProfileThumbUrl(string id){
		if(isLocalUser(id)){
			return localuser["profile_image_url"].ToString();
		}else if(all_friends.ContainsKey(id)){
			return all_friends[id]["profile_image_url"].ToString();	
		}else if(app_friends.ContainsKey(id)){
			return app_friends[id]["profile_image_url"].ToString();	
		}else {
			return null;
		}
	}
	
	/// <summary>
	/// Uses the same lookup order as getProfileThumbUrl, but falls back to the localized NO_NAME
	/// text.
	/// </summary>
	public string getKKNameById(string id){
		if(isLocalUser(id)){
			return localuser["nickname"].ToString();
		}else if(all_friends.ContainsKey(id)){
			return all_friends[id]["nickname"].ToString();	
		}else if(app_friends.ContainsKey(id)){
			return app_friends[id]["nickname"].ToString();	
		}else {
			return TextManager.GetText("NO_NAME");
		}
	}
	
	/// <summary>
	/// Uses the same lookup order, and returns false for an unknown id. The stored value must parse
	/// as a bool.
	/// </summary>
	public bool getMessageBlocked(string id){
		if(isLocalUser(id)){
			return bool.Parse(localuser["message_blocked"].ToString());
		}else if(all_friends.ContainsKey(id)){
			return bool.Parse(all_friends[id]["message_blocked"].ToString());	
		}else if(app_friends.ContainsKey(id)){
			return bool.Parse(app_friends[id]["message_blocked"].ToString());	
		}else {
			return false;
		}
	}
	
	public bool getSupportedDevice(string id){
		
		// Only all_friends is consulted; app_friends entries carry no supported_device key.
		if(all_friends.ContainsKey(id) && all_friends[id].ContainsKey("supported_device")){
			return bool.Parse(all_friends[id]["supported_device"].ToString());	
		}else{
			//전체친구 목록이 로딩전 혹은 만기했거나 많아서 1000명 제한이 있을 수 있으므로 비행기 기능이 있어야 됨..친구 1000명이 넘어가는 경우 이런 문제가 생길 수 있음.
			return true;
		}
	}
	
	/// <summary>
	/// Picks a random index and walks the keys until it reaches it. For example, with four users, n
	/// = 2 returns the third key in enumeration order. With no users the loop visits nothing and
	/// null is returned.
	/// </summary>
	public string pickRandomAppFriends(){
		int n = UnityEngine.Random.Range(0, app_friends_users.Count);
		int count = 0;
		foreach(String uid in app_friends_users.Keys){
			
			if(count == n){
				return uid;
			}
			count ++;
		}
		return null;
	}
	
	public bool canSendKakaoMessage(string to){
		
		// Being in either plugin cache counts, which is the test sendMsg uses to choose the plugin
		// over a push.
		return app_friends.ContainsKey(to) || all_friends.ContainsKey(to);
		
	}

	public void retrieveAppFriends(){
		StartCoroutine(coRetrieveAppFriends());
	}
	
	/// <summary>
	/// Filled from the game server by coRetrieveAppFriends, separately from the plugin's
	/// app_friends. It stays null until the first retrieve.
	/// </summary>
	public Dictionary<string,BRANELORSocialUser> app_friends_users;
	public List<string> app_friends_uids;
	
	/// <summary>
	/// Empties or creates the lists, then fetches the server list. On success it rebuilds the
	/// leaderboard entries and raises OnRetrieveAppFriendsInfo. On failure the lists stay empty and
	/// no event is raised.
	/// </summary>
	IEnumerator coRetrieveAppFriends(){
		
		if(app_friends_users != null){
			app_friends_users.Clear();
			app_friends_uids.Clear();
		}else{
			app_friends_users = new Dictionary<string, BRANELORSocialUser>();
			app_friends_uids = new List<string>();
		}

		MCSWWW www = new MCSWWW (BRANELORServerUtil.instance.getURL_app_friends());
		yield return StartCoroutine(BRANELORServerUtil.instance.coRequestWWW(www));
		
		if(www.wwwStatus == MCSWWW.WWW_STATUS.ok){
			Hashtable r = DorroRix.MiniJSON.jsonDecode(www.www.text) as Hashtable;

			BRANELORLeaderboard.instance.clear ();
			ArrayList users = r["app_friends"] as ArrayList;
			for(var i = 0; i < users.Count; i++){
				// Ranks start at 1, so the first server entry gets rank 1. A repeated uid makes
				// the Add below throw.
				BRANELORSocialUser ku = BRANELORLeaderboard.instance.getSocialUser(users[i] as Hashtable, i + 1);
				app_friends_users.Add(((users[i] as Hashtable)["uid"] as string),ku );
				app_friends_uids.Add(((users[i] as Hashtable)["uid"] as string));
			}

			print ("got friends:" + app_friends_users.Count);
			if(OnRetrieveAppFriendsInfo != null){
				OnRetrieveAppFriendsInfo();
			}
		}
	}

	public void sendInviteMsg(string to){
			
		// The default body is one of three localized keys. ToString("00") pads the index, so 1
		// becomes "__SEND_INVITE_01".
		string body = TextManager.GetText ("__SEND_INVITE_" + UnityEngine.Random.Range (0, 3).ToString ("00"));
		Hashtable messages = GameProgressManager.GetInstance ().Messages ["invite"] as Hashtable;

		// A server-configured invite message for the current OS replaces the default when one
		// exists.
		if(messages != null)
			body = messages[BRANELORSysUtil.getOS()].ToString();

		// The title is empty, so if the recipient is in neither cache the push fallback in sendMsg
		// sends nothing.
		sendMsg (to,
		                               string.Empty,
		                               body.Replace ("##SENDER##", instance.localuser ["nickname"].ToString ()).Replace ("##RECEIVER##", instance.getKKNameById (to)),
		                               LanteZoManager.KK_MESSAGE_TYPE.invitation,
		                               GameProgressManager.GetInstance ().KakaoMsgTemplates ["invite"].ToString (),
		                               string.Empty,
		                               GameProgressManager.GetInstance ().KakaoMsgTemplates ["kInviteMsgImgUrl"].ToString (),
		                               instance.localuser ["nickname"].ToString (),
		                               string.Empty);



		// The candidate is removed as soon as the send is requested, whatever the result.
		onWillSendInvitation (to);
	}

	/// <summary>
	/// Feeds fixed JSON through the normal callbacks to fill the caches without the plugin.
	/// OS_Player's uid is put into user_id without quotes, so it has to be numeric text.
	/// </summary>
	public void editorTestData(){
		print("editorTestData");
		onLoadLocalUser("{\"status\":0,\"nickname\":\"TestPlayer\",\"profile_image_url\":\"https://images.example/profiles/player.png\",\"user_id\":" + OS_Player.instance.uid + ",\"hashed_talk_user_id\":\"AAAAAAAAAA1\",\"message_blocked\":true}");
		
		int count = 0;
		for(int i = 0; i < 1; i++){
			// This friend has supported_device false, so only the next friend becomes an
			// invitation candidate.
			onReceiveFriend("{\"user_id\":-10000000000000001,\"message_blocked\":false,\"profile_image_url\":\"https://images.example/profiles/friend1.jpg\",\"friend_nickname\":\"\",\"hashed_talk_user_id\":\"AAAAAAAAAA2\",\"supported_device\":false,\"nickname\":\"FRIEND1\"}");
			onReceiveFriend("{\"user_id\":10000000000000002,\"message_blocked\":false,\"profile_image_url\":\"https://images.example/profiles/friend2.jpg\",\"friend_nickname\":\"\",\"hashed_talk_user_id\":\"AAAAAAAAAA3\",\"supported_device\":true,\"nickname\":\"" + count.ToString() + "_name_" + i.ToString() + "\"}");
			count++;
		}
		
		onReceiveAppFriend(" {\"nickname\":\"KK123\",\"profile_image_url\":\"https://images.example/profiles/friend2.jpg\",\"user_id\":10000000000000003,\"message_blocked\":true,\"friend_nickname\":\"\",\"hashed_talk_user_id\":\"AAAAAAAAAA4\"}");
	}
}


/// <summary>
/// A static bridge to the Java plugin object. Each method returns at once off Android, and
/// isAuthenticated returns false there.
/// </summary>
public class Kakao_Android{
	
	private static AndroidJavaObject _kakaoPlugin;
	
	static Kakao_Android()
	{
		if (Application.platform != RuntimePlatform.Android){
			return;
		}
		
		// The using block releases the class reference; only the instance returned by getInstance
		// is kept.
		using (AndroidJavaClass pluginClass = new AndroidJavaClass("com.dorrorix.KakaoManager"))
		{
			Debug.Log("pluginClass:" + pluginClass);
			_kakaoPlugin = pluginClass.CallStatic<AndroidJavaObject>("getInstance");
		}
	}
	
	
	public static void init(string client_id, string client_secret, string client_redirect_uri, string access_token, string refresh_token, bool is_sandbox){
		if (Application.platform != RuntimePlatform.Android){
			return;
		}
		_kakaoPlugin.Call("init", client_id,  client_secret,  client_redirect_uri,  access_token,  refresh_token, is_sandbox);
	}
	
	public static bool isAuthenticated(){
		if (Application.platform != RuntimePlatform.Android){
			return false;
		}
		
		return _kakaoPlugin.Call<bool>("isAuthenticated");
		
	}
	
	public static void login(){
		if (Application.platform != RuntimePlatform.Android){
			return;
		}
		
		_kakaoPlugin.Call("login");
		
	}
	
	public static void localUser(){
		if (Application.platform != RuntimePlatform.Android){
			return;
		}
		_kakaoPlugin.Call("localUser");
	}
	
	public static void refreshLocalUser(){
		if (Application.platform != RuntimePlatform.Android){
			return;
		}
		_kakaoPlugin.Call("refreshLocalUser");
	}
	
	public static void getFriends(){
		
		if (Application.platform != RuntimePlatform.Android){
			return;
		}
		
		_kakaoPlugin.Call("getFriends");
		
	}
	
	public static void sendMsg(string id, string msg,int type,string templateId,string excuteURL,string image, string senderNick, string score){
		
		if (Application.platform != RuntimePlatform.Android){
			return;
		}
		// The Java method is called sendMessage, and the arguments must stay in the order of its
		// parameters.
		_kakaoPlugin.Call("sendMessage", id, msg, type,templateId,excuteURL,image,senderNick,score);
	}
	
	public static void logout(){
		if (Application.platform != RuntimePlatform.Android){
			return;
		}
		_kakaoPlugin.Call("logout");
	}
	
	public static void unregister(){
		if (Application.platform != RuntimePlatform.Android){
			return;
		}
		_kakaoPlugin.Call("unregister");
	}
	
	public static void clearRegistration(){
		if (Application.platform != RuntimePlatform.Android){
			return;
		}
		_kakaoPlugin.Call("clearRegistration");
	}
	
	public static void sendPaymentInfo(string platform, string price, string currency){
		if (Application.platform != RuntimePlatform.Android){
			return;
		}
		_kakaoPlugin.Call("sendPaymentInfo", platform, price, currency);
	}
	
	
	public static void postStory(string imagePath,string defaultBody){
		if (Application.platform != RuntimePlatform.Android){
			return;
		}
		
		_kakaoPlugin.Call("postStory",imagePath,defaultBody);
	}
	
	
	public static void openCaulySquareOfferwall(){
		if (Application.platform != RuntimePlatform.Android){
			return;
		}
		// CallStatic on the instance calls a static Java method of the object's class.
		_kakaoPlugin.CallStatic("showCaulySquareOfferwall");
		
	}
	
	public static void openCaulySquareDisplayAd(){
		if (Application.platform != RuntimePlatform.Android){
			return;
		}
		_kakaoPlugin.CallStatic("showCaulySquareDisplayAd");
	}
	
	public static void openCaulySquareCloseAd(){
		if (Application.platform != RuntimePlatform.Android){
			return;
		}
		_kakaoPlugin.CallStatic("showCaulySquareCloseAd");
	}
	
}
