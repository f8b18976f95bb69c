/*
 * Shows one friend to invite and sends the invitation through KakaoManager. pickInviteFriends
 * fills the name and profile image from a Hashtable and pops up a balloon half a second later.
 * sendInviteMsg resets both status flags and asks KakaoManager to send. On the success event for
 * this UserId, it calls the server invite URL, sets an invitation cooldown timer from the reply
 * and syncs game progress. A failure event or a non-ok reply ends with IsFinishInvitation true and
 * IsSentInvitation false.
 */
using UnityEngine;
using System.Collections;

public class UIMCSContinueInviteFriends : MonoBehaviour {
	public UILabel lblFriendsName;
	public KKProfileImgLoader imgProfile;
	public UIPanel panelBalloon;

    public string UserId { get; set; }
    /// <summary>
    /// Callers can poll these flags: both are false while a send is pending, Finish turns true once
    /// it ends, and Sent is true only after server success.
    /// </summary>
    public bool IsSentInvitation { get; private set; }
    public bool IsFinishInvitation { get; private set; }

    /// <summary>
    /// The component subscribes only while enabled, so a disabled row never sees send results.
    /// </summary>
    private void OnEnable()
    {
        KakaoManager.OnSentInvitation += OnSentInvitation;
        KakaoManager.OnSentInvitationFailed += HandleKakaoManagerOnSentInvitationFailed;
    }

    private void OnDisable()
    {
        KakaoManager.OnSentInvitation -= OnSentInvitation;
        KakaoManager.OnSentInvitationFailed -= HandleKakaoManagerOnSentInvitationFailed;
    }

	// Use this for initialization
	void Start () {
		this.panelBalloon.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Expects user_id and nickname keys; a null table does nothing.
	/// </summary>
	public void pickInviteFriends(Hashtable ku) {
		if(ku != null) {
            this.UserId = ku["user_id"].ToString();
			this.imgProfile.load(this.UserId, KakaoManager.instance.getProfileThumbUrl(this.UserId));
			this.lblFriendsName.text = ku["nickname"].ToString();
			this.StartCoroutine(coShowBalloon());
		}
	}
	
	private IEnumerator coShowBalloon() {
		yield return new WaitForSeconds(0.5f);
		this.panelBalloon.gameObject.SetActive(true);
		iTween.ScaleFrom(this.panelBalloon.gameObject, iTween.Hash("scale", Vector3.one*0.6f, "time", 0.3f, "easetype", "spring"));
	}
	
	public void sendInviteMsg() {
        IsSentInvitation = false;
        IsFinishInvitation = false;
		KakaoManager.instance.sendInviteMsg(this.UserId);
    }

    private void OnSentInvitation(string id)
    {
        // The events are static and shared by every row, so only the row whose UserId matches the
        // id starts the server request.
        if (UserId != null && UserId.Equals(id))
            this.StartCoroutine(coOnSentInvitation(id));
    }

    /// <summary>
    /// This handler ignores uid, so every enabled row marks itself finished on any failure.
    /// </summary>
    private void HandleKakaoManagerOnSentInvitationFailed(string uid, string err)
    {
        IsSentInvitation = false;
        IsFinishInvitation = true;
    }

	private IEnumerator coOnSentInvitation(string _kkid) {
		MCSWWW www = new MCSWWW(BRANELORServerUtil.instance.getURL_invite(_kkid));
		
		// The loading indicator stays up for the length of the request.
		LanteZoTools.setLoading(true);
		yield return this.StartCoroutine(BRANELORServerUtil.instance.coRequestWWW(www));
		LanteZoTools.setLoading(false);
		
		if(www.wwwStatus == MCSWWW.WWW_STATUS.ok){
			Hashtable ret = (Hashtable) DorroRix.MiniJSON.jsonDecode(www.www.text);
			if(ret["invitations"] != null) {
				// The reply nests the list as invitations.invitations.
				ArrayList invitations = (ret["invitations"] as Hashtable)["invitations"] as ArrayList;
				Hashtable invitation = this.getInvitationByKKID(_kkid, invitations);

				print("invitation: found "+invitation);
				if (invitation != null) {
					int tillDay = int.Parse(invitation["ttl"].ToString());
					print("tillDay:"+tillDay);
					// ttl counts days, so a ttl of 3 gives 3 * 86400 = 259200 seconds.
					int secondsToNextInvite = tillDay * 24 * 60 * 60;
					print("secondsToNextInvite:"+secondsToNextInvite);
					LanteZoManager.instance.setInvitationTimer(this.UserId, secondsToNextInvite);
				} else {
					// When no entry matches, or the invitations key is missing, the timer falls
					// back to AppConfig.kInviteIntervalDefault.
					LanteZoManager.instance.setInvitationTimer(this.UserId, AppConfig.kInviteIntervalDefault);
				}
			} else {
				LanteZoManager.instance.setInvitationTimer(this.UserId, AppConfig.kInviteIntervalDefault);
			}
			
			GameProgressManager.GetInstance().syncResult(ret);
            IsSentInvitation = true;
            LanteZoManager.instance.toast(TextManager.GetText("INVITATION_SENT_TITLE"), TextManager.GetText("INVITATION_SENT_BODY"));
		}
        // Set on every outcome, so pollers stop waiting even when the request fails.
        IsFinishInvitation = true;
	}
	
	/// <summary>
	/// Linear search comparing each entry's uid as a string; returns the first match, or null.
	/// </summary>
	private Hashtable getInvitationByKKID(string kkid, ArrayList invitations) {
		foreach (Hashtable invitation in invitations) {
			if (invitation["uid"].ToString().Equals(kkid)){
				return invitation;
			}
		}
		return null;
	}
}
