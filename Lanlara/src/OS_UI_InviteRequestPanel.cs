/*
 * Invitation panel shown at game start. It picks a friend candidate through KakaoManager, shows
 * their name and photo, and slides in and out with HOTween tweens and Animator triggers. Start
 * hides it in the tutorial, in VS mode, when the invite reward is off, outside the live version,
 * or when a request commander created on game start already exists. Clicking sends the invite,
 * creates the request commander and slides the panel further off. When KakaoManager reports an
 * invitation sent to the shown user, the server is asked for that invitation and a timer until the
 * next invite is set.
 */
using UnityEngine;
using System.Collections;

using Holoville.HOTween;

public class OS_UI_InviteRequestPanel : MonoBehaviour {

	// Invation on Game start. 
	public UIPanel 			pnlContents;

	/// <summary>
	/// Assigned in Start, and show, hide and disable all use it, so those must not run before
	/// Start.
	/// </summary>
	private Animator 		animator;
	
	public KKProfileImgLoader imgLoader;
	public UILabel			lblInviteUserName;

	/// <summary>
	/// isDisabled is set once by disable and then stops hide from moving the panel back; isShow
	/// tracks only the toggle state.
	/// </summary>
	private bool 			isDisabled;
	private bool			isShow;

	void OnEnable() {
		KakaoManager.OnSentInvitation 		+= OnSentInvitation;
		SceneLoadingEffector.SceneLoadingEffectorOpen += HandleSceneLoadingEffectorOpen;
	}
	
	void OnDisable() {
		KakaoManager.OnSentInvitation 		-= OnSentInvitation;
		SceneLoadingEffector.SceneLoadingEffectorOpen -= HandleSceneLoadingEffectorOpen;
	}
	// Use this for initialization
	void Start () {
		isShow 							= false;
	 	// x = -352 is the parked position that show starts from and hide tweens back to; x = 0 is
	 	// fully shown.
	 	pnlContents.transform.localPosition = new Vector3(-352, 0 );
		animator 			= GetComponent<Animator>();

		bool isInviteRewardEnabled = RemoteLevelLoadManager.instance != null && RemoteLevelLoadManager.instance.Invitation_reward_enabled;

		if( OS_GameUtil.isTutorial()
		   || OS_GameController.instance.isVSMode
		   || !isInviteRewardEnabled
		   || !GameProgressManager.GetInstance().isLivedVersion() )
		   {
			
			pnlContents.gameObject.SetActive(false);
			
		} else if ( OS_RequestCommander.instance.requestCommander != null &&
		            OS_RequestCommander.instance.requestCommander.commander_id != null &&
		            !OS_RequestCommander.instance.requestCommander.commander_id.Equals(string.Empty) &&
		            OS_RequestCommander.instance.createOnGameStart ) {
			
			// Already have initial request commander.
			pnlContents.gameObject.SetActive(false);
			
		} else {

			// With no usable request commander yet, a candidate is generated before an invite user
			// is picked.
			if ( OS_RequestCommander.instance.requestCommander == null ||
			    OS_RequestCommander.instance.requestCommander.commander_id == null ||
			    OS_RequestCommander.instance.requestCommander.commander_id.Equals(string.Empty) ) {
				OS_GameController.instance.genRequestCommanderCandidate();
			}

			pickInvite();
			
		// The panel is hidden when no invite user with a non-empty uid exists; otherwise hide
		// starts it parked and the name and photo are loaded.
		if ( OS_RequestCommander.instance.inviteUser == null ||
		    OS_RequestCommander.instance.inviteUser.invite_uid == null ||
		    OS_RequestCommander.instance.inviteUser.invite_uid.Equals(string.Empty) ) {
			pnlContents.gameObject.SetActive(false);
		} else {
			// Invite 받아서 거기에 맞는 Request Commander.
			hide();
			
			loadInviteInNeeded();
			
		}
	}
		
		
	}
	
	void pickInvite() {
		if (KakaoManager.instance != null) {
			Hashtable kkUser	= KakaoManager.instance.KKUserInvitationCanditate();
			
			// With no candidate, inviteUser is left as it was.
			if (kkUser != null) {

				OS_InviteUser inviteUser	= new OS_InviteUser();
				
				print("pickInvite:" + kkUser["user_id"].ToString());
				OS_RequestCommander.instance.inviteUser	= new OS_InviteUser();
				// The uid and name come from the Hashtable keys "user_id" and "nickname"; the
				// profile URL is fetched from KakaoManager by the same id.
				inviteUser.invite_uid		= kkUser["user_id"].ToString();
				inviteUser.invite_name		= kkUser["nickname"].ToString();
				inviteUser.invite_profile_url		= KakaoManager.instance.getProfileThumbUrl(kkUser["user_id"].ToString());

				OS_RequestCommander.instance.inviteUser	= inviteUser;

				print ("pickInvite:" +
			   OS_RequestCommander.instance.inviteUser.invite_uid
			           + "/" +
			   OS_RequestCommander.instance.inviteUser.invite_name
			           + "/" +
			   OS_RequestCommander.instance.inviteUser.invite_profile_url
			           );
			}
		}
	}
	
	void loadInviteInNeeded() {
		if (OS_RequestCommander.instance.inviteUser != null) {
			print ("loadInviteInNeeded:" +
			OS_RequestCommander.instance.inviteUser.invite_uid
			       + "/" +
			OS_RequestCommander.instance.inviteUser.invite_name
			       + "/" +
			OS_RequestCommander.instance.inviteUser.invite_profile_url
			       );
			lblInviteUserName.text  				= OS_RequestCommander.instance.inviteUser.invite_name;
			imgLoader.load(OS_RequestCommander.instance.inviteUser.invite_uid, OS_RequestCommander.instance.inviteUser.invite_profile_url, false);
		}
	}

	
	
	/// <summary>
	/// Runs only if the panel is active in the hierarchy, i.e. Start did not hide it.
	/// </summary>
	private void HandleSceneLoadingEffectorOpen() {
		if (pnlContents.gameObject.activeInHierarchy) {		
			StartCoroutine(coShowHide());	
		}
	}
	
	/// <summary>
	/// The panel slides in 0.5 s after the loading effect opens, then slides back out 1.6 s later.
	/// </summary>
	private IEnumerator coShowHide() {
		yield return new WaitForSeconds(0.5f);
		show();
		yield return new WaitForSeconds(1.6f);
		hide();
	}
	
	void show() {
		pnlContents.transform.localPosition		= new Vector3(-352, 0, 0);
		
		Vector3 offset 	= new Vector3( 0, 0, 0 );
		HOTween.To (pnlContents.transform, 0.5f, new TweenParms().
		            Prop("localPosition", offset).
		            Ease(EaseType.EaseOutBounce));

		animator.SetTrigger("open");
	}
	
	void hide() {
		
		// After disable, hide does nothing, so the panel stays at the disabled offset.
		if (!isDisabled) {
			pnlContents.transform.localPosition	= Vector3.zero;
	
			// hide action
			Vector3 offset = new Vector3( -352, 0, 0 );
			
			HOTween.To (pnlContents.transform, 0.5f,
		        	    new TweenParms().
			            Prop("localPosition", offset).
			            Ease (EaseType.EaseOutBounce));
	
		    animator.SetTrigger("hide");
		}
	}
	
	void disable() {
		// hide action
		isDisabled		= true;
		print("disable");
		pnlContents.transform.localPosition		= Vector3.zero;
		
		// Disabled panels park at -467, further out than hide's -352.
		Vector3 offset 	= new Vector3( -467, 0, 0 );
		
		HOTween.To(pnlContents.transform, 0.5f,
		           new TweenParms().Prop("localPosition", offset).Ease(EaseType.EaseOutBounce));
		
		animator.SetTrigger("open");
	}

	public void onClickCreateRequestCommander() {
		if (KakaoManager.instance != null) {
			// The invite message needs KakaoManager, but the request commander and coach flag are
			// set whether or not it exists.
			KakaoManager.instance.sendInviteMsg(OS_RequestCommander.instance.inviteUser.invite_uid);
		} else {
			Debug.LogWarning("KakaoManager is not in the scene.");
		}

		OS_GameController.instance.createRequestCommander();
		OS_PlayerCoachManager.instance.setUserpref("REQUEST_COMMANDER_INSTRUCTION",	true);
		disable();
	}
	
	void OnSentInvitation(string id){
		// Only reacts to invitations for the user this panel is showing.
		if ( OS_RequestCommander.instance.inviteUser.invite_uid.Equals(id) ) {
			StartCoroutine(coOnSentInvitation(id));
		}
	}
	
	/// <summary>
	/// Linear search on each entry's "uid"; returns the first match, or null when none match.
	/// </summary>
	Hashtable getInvitationByKKID(string kkid, ArrayList invitations) {
		foreach ( Hashtable ht in invitations ) {
			if ( ht["uid"].ToString().Equals(kkid) ) {
				return ht;
			}
		}
		
		return null;
	}

	IEnumerator coOnSentInvitation( string _kkid ) {
		MCSWWW www			= new MCSWWW(BRANELORServerUtil.instance.getURL_invite(_kkid));
		yield return StartCoroutine(BRANELORServerUtil.instance.coRequestWWW(www));
		
		if (www.wwwStatus == MCSWWW.WWW_STATUS.ok) {
			Hashtable htOutput	= (Hashtable)DorroRix.MiniJSON.jsonDecode(www.www.text);
			
			if(htOutput["invitations"]!=null){
				// The server reply nests the list under "invitations" twice.
				ArrayList tmp = (htOutput["invitations"] as Hashtable)["invitations"] as ArrayList;
				Hashtable invitation = getInvitationByKKID(_kkid, tmp);
				print ("invitation: found " + invitation);
				
				if ( invitation != null ) {
					int tillDay	= int.Parse(invitation["ttl"].ToString());
					print ("tillDay:" + tillDay);
					// 초대 시간 업데이트.
					int secondsToNextInvite	= tillDay * 24 * 60 * 60;
					print("secondsToNextInvite:"+secondsToNextInvite);
					LanteZoManager.instance.setInvitationTimer(_kkid, secondsToNextInvite);
			
				} else {
					LanteZoManager.instance.setInvitationTimer(_kkid, AppConfig.kInviteIntervalDefault);
				}				
			}else{
				// The default interval is used both when the matching invitation is missing and
				// when the reply has no invitations.
				LanteZoManager.instance.setInvitationTimer(_kkid, AppConfig.kInviteIntervalDefault);
			}
			
			// Timers and sync happen only on an ok status.
			GameProgressManager.GetInstance().syncResult(htOutput);
		
		}
	}
	
	/// <summary>
	/// Flips between show and hide; isShow starts false in Start, so the first call shows.
	/// </summary>
	public void toggle() {
		if ( isShow) {
			hide();
			isShow	= false;
		} else {
			show();
			isShow	= true;
		}
	}
}
