/*
 * Loads the local social user and friends for a UI window. A Kakao or Facebook user request shows
 * loading first; a loaded Facebook session then fetches friends and loads the level. Handlers for
 * the Facebook manager's user events and the Google Play friends event are attached only while the
 * component is enabled. Google Plus friends are passed to the Facebook manager, then the stored
 * callback runs. A failed user load flags a server error and starts the server utility's error
 * coroutine.
 */
using UnityEngine;
using System;

public class IXVOVANLoggable : UIMCSBaseWin {
		public UIPanel pnlLoading;
		public GameObject singletonLoaderPerfab;

		private System.Action GameCenterLoadFriendsDoneCallBack = null;
		private System.Action GooglePlusLoadFriendsDoneCallBack = null;

		/** ------------------------------------------------------------------------------------------
		 * @brief 이벤트 리스너 등록
		 * ------------------------------------------------------------------------------------------ */
		public void OnEnable(){
				// These three subscriptions match the three removals in OnDisable, so a disabled
				// window gets no events.
				BRANELORFacebookManager.OnLoadLocalUser += onLoadLocalUser;
				BRANELORFacebookManager.OnLoadLocalUserFailed += onLoadLocalUserFailed;
				GooglePlayManager.ActionFriendsListLoaded += OnFriendListLoaded;
				base.OnEnable();
		}

		public void Awake() {
				// Each instance of this component creates its own copy of the prefab when it
				// wakes.
				Instantiate (singletonLoaderPerfab);
		}

		/** ------------------------------------------------------------------------------------------
		 * @brief 이벤트 리스너 해제
		 * ------------------------------------------------------------------------------------------ */
		public void OnDisable(){
				BRANELORFacebookManager.OnLoadLocalUser -= onLoadLocalUser;
				BRANELORFacebookManager.OnLoadLocalUserFailed -= onLoadLocalUserFailed;
				GooglePlayManager.ActionFriendsListLoaded -= OnFriendListLoaded;
				base.OnDisable();
		}

		/** 
 		* @brief 유저 정보를 불러온다.
 		*/
		public void loadKakaoLocalUser() {
				setLoading (true);
				KakaoManager.instance.localUser ();
		
				// In the editor, the test data is loaded as well as the real request.
				if(BRANELORSysUtil.isEditor()){
						KakaoManager. instance.editorTestData();
				}
		}

		/** 
 		* @brief 페이스북유저 정보를 불러온다.
 		*/
		public void loadFacebookLocalUser() {
				setLoading (true);
				BRANELORFacebookManager.instance.localUser();
		}

		/** ------------------------------------------------------------------------------------------
		 * @brief 유저정보가 메모리에 로드되었다면 발동하는 핸들러
		 * ------------------------------------------------------------------------------------------ */
		public void onLoadLocalUser() {
				// Only a Facebook session does more here: friends are fetched and the level loads
				// only after that fetch completes. A Game Center session or any other login type
				// ends here.
				if (OS_LoginManager.instance.activeSession.loginType == OS_LoginManager.LOGIN_TYPE.gamecenter) {
				} else if(OS_LoginManager.instance.activeSession.loginType == OS_LoginManager.LOGIN_TYPE.facebook) {
						BRANELORFacebookManager.instance.getFriends(() => {
								RemoteLevelLoadManager. instance.loadLevel();
						});
				}

		}

		public void LoadGameCenterFriends(System.Action callback)
		{
			print("* LoadGameCenterFriends");
			// Only one callback is kept, so a second call before completion replaces the first.
			GameCenterLoadFriendsDoneCallBack = callback;
			GameCenterManager.RetrieveFriends ();
		}




		public void LoadGooglePlusFriends(System.Action callback)
		{
			print("* LoadGooglePlusFriends");
			// Only one callback is kept; OnFriendListLoaded invokes it. It is not cleared
			// afterwards, so each later friends event runs it again.
			GooglePlusLoadFriendsDoneCallBack = callback;
			SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.LoadFriends ();
		}

		private void OnFriendListLoaded(GooglePlayResult result) {
			// A null result skips the friend loop, but the callback below still runs so the caller
			// is not left waiting.
			if (result != null)
			{
					Debug.Log("Load Google Plus Friends Result:  " + result.response);
					foreach(string playerId in SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.friendsList)
					{
							BRANELORSysUtil.p("friend: " + playerId );
							GooglePlayerTemplate playerTemplate = SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.GetPlayerById(playerId);
							// Ids with no player template are skipped.
							if (playerTemplate!=null)
							{
									BRANELORFacebookManager.instance.onReceiveAppFriend(playerTemplate);
							}

					}
			}
			if (GooglePlusLoadFriendsDoneCallBack!=null)
			{
					GooglePlusLoadFriendsDoneCallBack();
			}
		}
		/** ------------------------------------------------------------------------------------------
		 * @brief 유저정보업데이트에 실패하면 발동되는 핸들러
		 * ------------------------------------------------------------------------------------------ */
		private void onLoadLocalUserFailed(){
				print ("onLoadLocalUserFailed");
				// A failed user load is reported with the fixed Facebook auth error code.
				onServerError (AppConfig.ERR_REMOTE_FB_AUTH_FAIL);
		}

		/** ------------------------------------------------------------------------------------------
		 * @brief 서버Throughput 에러가 나면 발동되는 핸들러
		 * ------------------------------------------------------------------------------------------ */

		public void onServerError(string err_cd){
				print ("onServerError");
				// The flag is set before the error coroutine starts.
				GameProgressManager.GetInstance().hasServerError = true;
				StartCoroutine(BRANELORServerUtil.instance.onServerError(err_cd));
		}


		/** ------------------------------------------------------------------------------------------
		 * @brief 로딩상태를 조절한다. 
		 * ------------------------------------------------------------------------------------------ */
		public virtual void setLoading(bool loading){
		}

		private static System.Action cmp;
}
