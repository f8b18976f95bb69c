/*
 *  This script lets the game log in to Google Play or Game Center.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DorroRix;

public class OS_LoginManager : MonoSingletonBase<OS_LoginManager> {
	public enum LOGIN_TYPE{
		undefined,
		guest,
		gamecenter,
		googleplus,
		facebook,
	};
	
	public OSLoginSession activeSession;
	public OSLoginSession savedLoginSession;
	public OSMigrationInfo migrationInfo;
	public OSLoginSession testFacebookUser;
	public OSNativeGameServiceUser nativeGameServiceUser;
	
	public bool isReady;   
	
	public bool IsMigrationInProgress{
		get{
			return !migrationInfo.guest_id.Equals(string.Empty);
		}
	}
	
	public static event Action<bool> OnNativeGameSerivceUserStateChanged = null;

#if UNITY_ANDROID
	void OnEnable(){
		GooglePlayConnection.ActionPlayerConnected += OnPlayerConnected;
		GooglePlayConnection.ActionPlayerDisconnected += OnPlayerDisconnected;
		
		GooglePlayConnection.ActionConnectionResultReceived += ActionConnectionResultReceived;
		
		// Subscribing for all the available Events
		GooglePlayManager.ActionAchievementUpdated += OnAchievementUpdated;
		GooglePlayManager.ActionScoreSubmited += OnScoreSubmited;
		
		GooglePlayManager.ActionScoresListLoaded += OnScoreUpdated;
		GooglePlayManager.ActionSendGiftResultReceived += OnGiftResult;
		GooglePlayManager.ActionPendingGameRequestsDetected += OnPendingGiftsDetected;
		GooglePlayManager.ActionGameRequestsAccepted += OnGameRequestAccepted;
		
		
		
		//OAuth
		GooglePlayManager.ActionOAuthTokenLoaded += ActionOAuthTokenLoaded;
		GooglePlayManager.ActionAvailableDeviceAccountsLoaded += ActionAvailableDeviceAccountsLoaded;
		
		
		
		
		GooglePlayManager.ActionAchievementsLoaded += OnAchievmnetsLoadedInfoListner;		
	}


	void OnDisable(){
		//google connection instance
		if(!GooglePlayConnection.IsDestroyed) {
			GooglePlayConnection.ActionPlayerConnected -= OnPlayerConnected;
			GooglePlayConnection.ActionPlayerDisconnected -= OnPlayerDisconnected;
			GooglePlayConnection.ActionConnectionResultReceived -= ActionConnectionResultReceived;
		}
		
		
		
		
		
		//google manager instance
		
		
		if(!GooglePlayManager.IsDestroyed){
			// Un-Subscribing for all the available Events
			GooglePlayManager.ActionAchievementUpdated -= OnAchievementUpdated;
			GooglePlayManager.ActionScoreSubmited -= OnScoreSubmited;
			
			GooglePlayManager.ActionScoresListLoaded -= OnScoreUpdated;
			GooglePlayManager.ActionSendGiftResultReceived -= OnGiftResult;
			GooglePlayManager.ActionPendingGameRequestsDetected -= OnPendingGiftsDetected;
			GooglePlayManager.ActionGameRequestsAccepted -= OnGameRequestAccepted;
			
			GooglePlayManager.ActionAvailableDeviceAccountsLoaded -= ActionAvailableDeviceAccountsLoaded;
			GooglePlayManager.ActionOAuthTokenLoaded -= ActionOAuthTokenLoaded;
			
			GooglePlayManager.ActionAchievementsLoaded -= OnAchievmnetsLoadedInfoListner;
		}
	}
	
	void OnPlayerDisconnected(){
		nativeGameServiceUser.clear();
	}
	
	//==============
	void OnAchievementUpdated(GP_AchievementResult result)  {
	}
	
	void OnScoreSubmited(GP_LeaderboardResult result) {
	}
	
	void OnScoreUpdated(GooglePlayResult res) {
	}
	
	void OnGiftResult(GooglePlayGiftRequestResult result) {
	}
	
	void OnPendingGiftsDetected(List<GPGameRequest> gifts) {
	}
	
	void OnGameRequestAccepted(List<GPGameRequest> gifts) {
	}
	
	void ActionOAuthTokenLoaded(string token)  {
	}
	
	void ActionAvailableDeviceAccountsLoaded(List<string> accounts) {
	}
	
	void OnAchievmnetsLoadedInfoListner(GooglePlayResult res){
	}
	void OnPlayerConnected() {
		print (" ** google OnPlayerConnected");
		print("OnPlayerConnected: Player Connected");		

		print(GooglePlayManager.Instance.player.name + "(" + GooglePlayManager.Instance.currentAccount + ")");

	}

	void ActionConnectionResultReceived(GooglePlayConnectionResult result) {
		print (" ** google ActionConnectionResultReceived");
		print("ActionConnectionResultReceived: ");

		if(result.IsSuccess) {
			print("Connected!");			
			
			print( "GooglePlayManager.Instance.player.playerId:" + GooglePlayManager.Instance.player.playerId);
			print( "GooglePlayManager.Instance.currentAccount:"  + GooglePlayManager.Instance.currentAccount);   
			
			nativeGameServiceUser.uid = GooglePlayManager.Instance.player.playerId;
			nativeGameServiceUser.name = GooglePlayManager.Instance.player.name;
			nativeGameServiceUser.profile_url = GooglePlayManager.Instance.player.iconImageUrl;
			nativeGameServiceUser.loginType = LOGIN_TYPE.googleplus;
			if(OnNativeGameSerivceUserStateChanged != null){
				OnNativeGameSerivceUserStateChanged(isReady);	
			}
			
			
		} else {
			print("Cnnection failed with code: " + result.code.ToString());			
			nativeGameServiceUser.clear();
		}

		
		isReady = true;

		if(googleLoginCallBack != null){
			googleLoginCallBack(result.IsSuccess);
		}
	}
#endif
	
	
	private Action<bool> googleLoginCallBack;
	
	public void loginGoogle(System.Action<bool> callback){
		
		print (" ** login google");
		googleLoginCallBack = callback;
		GooglePlayConnection.Instance.Connect();
	}
	
	public void logoutGoogle(){
		print (" ** logout google");
		GooglePlayConnection.Instance.Disconnect();
		nativeGameServiceUser.clear();
	}
	
	public bool HasLastLoginSession{
		get{
			return !savedLoginSession.uid.Equals(string.Empty);
		}
	}
	
	public bool IsGuestLogin{
		get{
			return HasActiveSession && activeSession.loginType == LOGIN_TYPE.guest;
		}
	}
	
	public bool HasActiveSession{
		get{
			return !activeSession.uid.Equals(string.Empty) &&
				!(activeSession.loginType == LOGIN_TYPE.undefined);
		}
	}
	
	public bool isMe(string uid){
		return HasActiveSession && activeSession.uid.Equals(uid);
	}
	
	public bool canMigrateToGameCenter(){
		return IsGuestLogin && 
			nativeGameServiceUser.isSignedIn &&
				nativeGameServiceUser.loginType == LOGIN_TYPE.gamecenter;
	}
	
	public bool ShouldAutoLogin(LOGIN_TYPE loginType){
		return HasLastLoginSession &&
			savedLoginSession.loginType == loginType;
	}
	
	
	
	public void setActiveGuestLogin(string uid){
		setActiveSession(LOGIN_TYPE.guest, uid, "Guest" + UnityEngine.Random.Range(0, 900000).ToString("000000"), string.Empty);
	}
	
	public void setActiveSession(LOGIN_TYPE loginType, string uid, string name, string profileUrl) {
		activeSession.setSession(uid,name,profileUrl,loginType);
		savedLoginSession.setSession(uid,name,profileUrl,loginType, true);
	}
	
	public void setMigrationBegin(LOGIN_TYPE migrationTo){
		migrationInfo.setMigrationTo(migrationTo, activeSession.uid);
	}
	
	public void setMigrationEnd(){
		migrationInfo.clearMigration();
	}
	
	public void cancelSetMigration(){
		setMigrationEnd();
	}
	
	public void restoreActiveSessionFromLastSavedSession(){
		setActiveSession(savedLoginSession.loginType, savedLoginSession.uid, savedLoginSession.name, savedLoginSession.profileUrl);
		
	}
	
	
	
	//=====================
	
	IEnumerator Start() {
		yield return new WaitForSeconds(0.1f);
		if(HasLastLoginSession && savedLoginSession.loginType == LOGIN_TYPE.googleplus){
			loginGoogle(null);	//auto login
		}else{
			isReady = true;	
		}
	}
	
	new void Awake() {
		base.Awake();
		
		isReady = false;
		savedLoginSession.restoreSession();	
		migrationInfo.restore();
		
	}
	
}
