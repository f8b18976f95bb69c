/*
 * Message box listing invitations; it publishes itself through the static instance when it wakes.
 * show fetches sent invitations from the server, syncs the response into GameProgressManager and
 * keeps the list for getInvitationByKKUserId lookups. It then reveals the scroll panel and waits
 * for a button press. While the panel is enabled, the count labels refresh whenever
 * GameProgressManager raises its invitation info event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DorroRix;

public class InvitePanelController : UIMCSMessageBox
{
	#region Public members
	public UIGrid grid;
	public UIMCSScrollPanel scrollPanel;
	public UILabel lblTotalInvitationCnt;
	public UILabel lblTodayInvitationAvailableCnt;

	#endregion
	int totalInvitationCount;
	int todayInvitationCount;
	int maxCntPerDay;
	int retryPeriod;
	
	static public InvitePanelController instance;
	
	ArrayList invitations;

	private GameObject infoWindow;

	private void OnEnable()
	{
		GameProgressManager.OnInvitationInfoUpdated += HandleOnInvitationInfoUpdated;
	}

	private void OnDisable()
	{
		GameProgressManager.OnInvitationInfoUpdated -= HandleOnInvitationInfoUpdated;
		base.OnDisable();
    }

	private void HandleOnInvitationInfoUpdated (InvitationInfo info)
	{
		updateInvitationInfo();
	}

	private void Awake()
	{
		instance = this;

		// The optional banner is added under the message box before base.Awake runs.
		if (GameProgressManager.GetInstance().shouldShowInviteRewardInfo())
		{
			var infoBanner = NGUITools.AddChild(pnlMessageBox.gameObject, Resources.Load("UI/Invite info banner") as GameObject);
			infoBanner.transform.localPosition = Vector3.zero;
		}

		base.Awake();
	}

	// Use this for initialization
	void Start () 
	{
		base.Start();
	}

	IEnumerator getInvitationCountByPeriod()
	{
		MCSWWW www = new MCSWWW(BRANELORServerUtil.instance.getURL_get_sent_invitations());
		yield return StartCoroutine(BRANELORServerUtil.instance.coRequestWWW(www));
		
		if (www.wwwStatus == MCSWWW.WWW_STATUS.ok) 
		{
			// The decoded response is synced to GameProgressManager. The list is then read from
			// the invitations entry nested inside the invitations entry, and is left unchanged if
			// the request failed or that entry is absent.
			Hashtable t = (Hashtable)MiniJSON.jsonDecode(www.www.text);
			
			GameProgressManager.GetInstance().syncResult(t);
			
			if (t != null && t["invitations"] != null)
			{
				invitations = (t["invitations"] as Hashtable)["invitations"] as ArrayList;
			}
		}
	}

	private void updateInvitationInfo()
	{
		lblTotalInvitationCnt.text = string.Format("{0}",GameProgressManager.GetInstance().invitationInfo.totalInvitationCount);
		// Shows today's count over the daily limit, for example 3/10.
		lblTodayInvitationAvailableCnt.text = string.Format("{0}/{1}",GameProgressManager.GetInstance().invitationInfo.todayInvitationCount, GameProgressManager.GetInstance().invitationInfo.maxCntPerDay);
	}

	IEnumerator getInvitationCount()
	{
		yield return StartCoroutine( getInvitationCountByPeriod());
	}

	/// <summary>
	/// Linear scan that returns the first item whose uid string equals kkid, or null. The list
	/// comes from the fetch in show, so call this only after that fetch.
	/// </summary>
	public Hashtable getInvitationByKKUserId(string kkid)
	{
		foreach (Hashtable item in invitations) 
		{
			if (item["uid"].ToString().Equals(kkid))
			{
				return item;
			}
		}
		return null;
	}

	public void onDidInvite()
	{
		LanteZoManager.instance.onNeedUpdateContents();
	}

	public IEnumerator show()
	{
		fireWinOpen();

		// StopCoroutine by name only affects coroutines started with the string overload, which is
		// how the fetch below is started. So a fetch still running from an earlier show is
		// stopped.
		StopCoroutine("getInvitationCount");

		if (InviteInfoWindowPopup.needInviteInfoWindowOpen())
		{
			infoWindow = NGUITools.AddChild(pnlMessageBox.gameObject, Resources.Load("UI/Invite Panel Info Popup Window") as GameObject);
			infoWindow.transform.localPosition = Vector3.one;
		}

		// The scroll panel stays invisible while the fetch and its own show run, then becomes
		// fully visible.
		scrollPanel.GetComponent<UIPanel>().alpha = 0;

		iTween.ValueTo (gameObject, iTween.Hash ("from", 0, "to", 1, "time", 0.3f, "onupdate", "OnFadeInUpdate"));

		yield return StartCoroutine("getInvitationCount");

		yield return StartCoroutine(scrollPanel.show());

		scrollPanel.GetComponent<UIPanel>().alpha = 1;

		btnPressed = false;
		while (!btnPressed) 
		{
			yield return null;
		}

		// The optional info window is removed once the dialog is dismissed.
		if (infoWindow != null)
		{
			Destroy(infoWindow);
		}
	}
	
	public void cancelDialog()
	{
		Debug.Log ("cancelDialog");
		// The scroll panel is cancelled before the base dialog handles the cancellation.
		scrollPanel.cancel ();
		base.cancelDialog ();
	}
}
