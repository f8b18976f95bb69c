/*
 * Shows one player's battle-ranking row (commander icon, kills, distance, score, level, rank and
 * medal) and runs the per-user ticket gift toggle. load fills the labels from a BRANELORSocialUser
 * and sets which me/message panels show, based on whether the row is the local player and on
 * rankingCategory. Start then chooses between the special invite/square panel, the cut line, or
 * the normal contents. The gift toggle follows nextGiftTime, which is restored per user id and
 * rechecked in Update every two seconds; coSendTicket confirms the send, makes the request and
 * resets that time from the server reply. load must run before loadPhoto, the timer methods or the
 * send flow, since they all read socialUser.
 */
using UnityEngine;
using System.Collections;

public class Cell_BattleRankingRun : UIMCSCell
{
	/// <summary>
	/// Checked in load: friends shows the message on/off panels, all hides every optional panel.
	/// </summary>
	public UI_RankingCategoryTab.RANKING_CATEGORY rankingCategory=UI_RankingCategoryTab.RANKING_CATEGORY.all;
	public KKNameImgLoader nameImageLoader;
	public KKProfileImgLoader photoLoader;

	public UILabel lbl_score;
	public UILabel lbl_level;
	public UILabel lbl_position;
	public UISprite sprite_medal;

	public UISprite bg;
	public Color myRecordColor;
	public UILabel lblName;

	int _charIndex;
	int _stickIndex;
	int _ballIndex;
	/// <summary>
	/// Set in load from KakaoLBManager.isMine; true for the local player's own row.
	/// </summary>
	public bool _mine;
	public UISprite cell_bg_selected;
	public int cellIndex;

	public UIDragScrollView panelBG;
	public UIDragScrollView panelContents;
	/// <summary>
	/// Set by setNullCell and read by Start, so a placeholder keeps its contents hidden when Start
	/// runs later.
	/// </summary>
	bool isNullCell = false;

	public Cell_BattleRanking.SPECIAL_CELL_MODE special_cell_mode{
		get;
		set;
	}

	public bool allowTicket = false;
	public UIToggle cbSend;
	public System.DateTime nextGiftTime;
	public UILabel lblNextTime;

	public UICellSpecialMode specialCell;
	public GameObject cutLine;
	public UIDragScrollView panelMessageOnOnly;
	public UIDragScrollView panelMessageOffOnly;
	public UIDragScrollView panelMeOnly;
    public OS_UICommanderIcon commanderIcon;
    public UILabel lblKillCnt;
    public UILabel lblDistance;

	/// <summary>
	/// special_cell_mode is read only here, so it must be set before Unity calls Start; later
	/// changes do not re-lay-out the cell. invite/square apply only when specialCell is assigned;
	/// otherwise they fall through to the normal branch, and cutLine and panelContents are used
	/// without null checks.
	/// </summary>
	public void Start(){
		if (specialCell != null && (special_cell_mode == Cell_BattleRanking.SPECIAL_CELL_MODE.invite || special_cell_mode == Cell_BattleRanking.SPECIAL_CELL_MODE.square)) {
			cutLine.SetActive (false);
			specialCell.gameObject.SetActive (true);
			panelContents.gameObject.SetActive (false);

			specialCell.setMode (special_cell_mode);
		
		} else if (specialCell != null && special_cell_mode == Cell_BattleRanking.SPECIAL_CELL_MODE.cutline) {
			specialCell.gameObject.SetActive (false);
			cutLine.SetActive (true);
			panelContents.gameObject.SetActive (false);

		} else {
			if (specialCell) {
				specialCell.gameObject.SetActive (false);
			}

			cutLine.SetActive (false);

			if (isNullCell) {
				panelContents.gameObject.SetActive (false);
			} else {
				panelContents.gameObject.SetActive (true);
			}
		}
	}

	void onMenuStripMessage(){
		KakaoLBManager.instance.onMenuStripMessage ();
	}

	/// <summary>
	/// Turns the cell into an invisible spacer: the background stays active but each direct child's
	/// UIWidget alpha is 0 (so every child needs one), and the click message and collider are
	/// disabled so it cannot be selected.
	/// </summary>
	public void setNullCell(){
		isNullCell = true;
        panelContents.gameObject.SetActive (false);
		panelBG.gameObject.SetActive (true);

		foreach( Transform child1 in panelBG.transform){
			child1.GetComponent<UIWidget> ().alpha = 0;
		}

		GetComponent<UIButtonMessage> ().enabled = false;
		GetComponent<BoxCollider> ().enabled = false;
	}
	BRANELORSocialUser socialUser;

	/// <summary>
	/// Uses the user stored by load; before load socialUser is null.
	/// </summary>
	public override void loadPhoto ()
	{
        photoLoader.load(socialUser.id ,socialUser.profile_url, true);
	}

	public void load(int cellIndex, BRANELORSocialUser ku, bool refreshCache){
        load(cellIndex, ku, refreshCache, false);
	}

    /// <summary>
    /// With isLastweek the score comes from lastweek_score, and the position label and medal use
    /// cellIndex instead of rankPosition; e.g. cellIndex 3 gives position "3" and the medal for 3.
    /// </summary>
    public void load(int cellIndex, BRANELORSocialUser ku, bool refreshCache, bool isLastweek)
    {
        socialUser = ku;
        commanderIcon.setCommanderInfo(ku.commander_id, ku.commander_exp,ku.commander_special_level);
        // NGUI color markup: kill_cnt 12 renders "12" in yellow, then "Kills" in the default
        // color.
        lblKillCnt.text = string.Format("[FFFF00]{0}[-]Kills", ku.kill_cnt);
        lblDistance.text = string.Format("[FFFF00]{0}[-]m", ku.distance);
        _mine = KakaoLBManager.instance.isMine (ku.id);
        this.cellIndex = cellIndex;
        allowTicket = ku.allowMessage;

        lblName.text = ku.name;
        lbl_score.text = !isLastweek ? GameUtil.getRankingBoardScore(ku.score) : GameUtil.getRankingBoardScore(ku.lastweek_score);
        lbl_level.text = OS_Player.instance.getPlayerLevelByExp(ku.levelScore).ToString();
        lbl_position.text = !isLastweek ? ku.rankPosition.ToString() : this.cellIndex.ToString();
        GameUtil.setMedal(sprite_medal, !isLastweek? ku.rankPosition : this.cellIndex);

        // Own row: background tinted and only panelMeOnly shown. Other rows: panelMeOnly hidden,
        // message panels left for the category block below.
        if (_mine)
        {
            bg.color = myRecordColor;
            if (panelMeOnly)
            {
                panelMeOnly.gameObject.SetActive(true);
            }
            if (panelMessageOnOnly)
            {
                panelMessageOnOnly.gameObject.SetActive(false);
            }
            if (panelMessageOffOnly)
            {
                panelMessageOffOnly.gameObject.SetActive(false);
            }
        }
        else if (panelMeOnly)
        {
            panelMeOnly.gameObject.SetActive(false);
        }

        // For friends, other players' rows show exactly one of the two message panels, chosen by
        // allowMessage.
        if (rankingCategory == UI_RankingCategoryTab.RANKING_CATEGORY.friends)
        {
            if (!_mine)
            {
                if (panelMessageOnOnly)
                {
                    panelMessageOnOnly.gameObject.SetActive(allowTicket);
                }
                if (panelMessageOffOnly)
                {
                    panelMessageOffOnly.gameObject.SetActive(!allowTicket);
                }
            }

        }
        else if (rankingCategory == UI_RankingCategoryTab.RANKING_CATEGORY.all)
        {
            panelMeOnly.gameObject.SetActive(false);
            panelMessageOnOnly.gameObject.SetActive(false);
            panelMessageOffOnly.gameObject.SetActive(false);
        }



        updateThumb();

        if (allowTicket == false && cbSend != null)
        {
            cbSend.Set(false, false);
        }

        if (_mine && cbSend)
        {
            cbSend.gameObject.SetActive(false);
        }

        if (lblNextTime)
        {
            lblNextTime.gameObject.SetActive(false);
        }

        // Reloads this user's stored next gift time, so the cooldown carries over when a cell is
        // reused for the same id.
        restoreGiftTimer();
    }

    public void setGiftTimer(int n)
    {
        nextGiftTime = GameUtil.setTicketTimeCounter(socialUser.id, n);
    }

    public void restoreGiftTimer()
    {
        nextGiftTime = GameUtil.restoreTicketTimeCounter(socialUser.id);
    }

    float checkInterval = 2.0f;
    /// <summary>
    /// Starting at infinity makes the first Update run the check at once instead of after two
    /// seconds.
    /// </summary>
    float elapsed = float.PositiveInfinity;

    void Update()
    {
        elapsed += Time.deltaTime;
        if (cbSend != null && elapsed > checkInterval)
        {
            // A checked toggle marks a gift on cooldown, and unchecked means a ticket can be sent;
            // e.g. if nextGiftTime is one minute ahead of UTCNow, the toggle is set on.
            if (OSTimeManager.instance.UTCNow > nextGiftTime)
            {
                cbSend.Set(false, false);
            }
            else
            {
                cbSend.Set(true, false);
            }
            elapsed = 0;
        }
    }

	void updateThumb(){
	}

	/// <summary>
	/// Special rows route to the invite or free-bill actions; normal rows report their cellIndex.
	/// </summary>
	void onRankingCellSelect(){
		if (special_cell_mode == Cell_BattleRanking.SPECIAL_CELL_MODE.invite) {
			KakaoLBManager.instance.onMenuStripInvite ();
		}else if (special_cell_mode == Cell_BattleRanking.SPECIAL_CELL_MODE.square) {
			KakaoLBManager.instance.onMenuStripFreeBill ();
		}else{

			KakaoLBManager.instance.onRankingCellSelected (cellIndex);
		}
	}

	/// <summary>
	/// Target of unselectAllCells' broadcast; switching on also reports the selection to
	/// KakaoLBManager.
	/// </summary>
	void highlightCell(bool on){
		cell_bg_selected.gameObject.SetActive (on);

		if (on) {
			KakaoLBManager.instance.onRankingCellSelected (cellIndex);
		}
	}

	void unselectAllCells(){
		//선택 비활성화
		Transform parent = transform.parent;
		// BroadcastMessage calls highlightCell(false) on the parent and all its descendants, so
		// every sibling cell, this one included, is unhighlighted.
		parent.BroadcastMessage ("highlightCell", false);
	}
	void onContentsUpdated(){
		needUpdateThumb ();
	}

	void needUpdateThumb(){
		if (_mine) {
			updateThumb ();
		}
	}

	public void onClickSendTicket()
    {
        // UIToggle.current is the toggle firing this callback, and value is its new state after
        // the click.
        StartCoroutine (coSendTicket (UIToggle.current.value));
	}

	/// <summary>
	/// A click that turns the toggle on attempts a send; a click that turns it off, or one made
	/// during the cooldown, re-checks it and shows the countdown instead.
	/// </summary>
	IEnumerator coSendTicket(bool active){
		if (active == true) {
			if (allowTicket == false) {
				cbSend.Set (true, false); //다시 도로 켜준다.
				KakaoLBManager.instance.toast (TextManager.GetText ("TICKET_SEND_NOT_ALLOWED_TITLE"),
					TextManager.GetText ("TICKET_SEND_NOT_ALLOWED_BODY"));
			}else {
				// Available only once server-synced UTC time has passed the stored next gift time.
				bool canSend = OSTimeManager.instance.UTCNow > nextGiftTime;
				if (canSend) {
					string to_name = socialUser.name;
					UIMCSMessageBox box = LanteZoTools.createMsgBox (TextManager.GetText ("SEND_TICKET_CONFIRM_TITLE"),
						TextManager.GetText ("SEND_TICKET_CONFIRM_BODY").Replace ("#RECEIVER#", to_name),
						TextManager.GetText ("YES"),
						TextManager.GetText ("NO")
					);
					yield return StartCoroutine (box.show ());
					UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT dialogResult = box.dialogResult;
					// The dialog is read and closed before branching; the negative branch calls
					// close again.
					box.close ();
					if (UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT.positive == dialogResult) {
						MCSWWW www = new MCSWWW(BRANELORServerUtil.instance.getURL_send_ticket(socialUser.id));
						// The loading overlay goes on for the request and is turned off afterward
						// whether or not the status is ok.
						LanteZoTools.setLoading (true);
						yield return StartCoroutine(BRANELORServerUtil.instance.coRequestWWW (www));

						if (www.wwwStatus == MCSWWW.WWW_STATUS.ok) {

							KakaoLBManager.instance.sendTicketMsg (socialUser.id);

							Hashtable result = (Hashtable)DorroRix.MiniJSON.jsonDecode(www.www.text);
							// limited_until is a Unix timestamp; e.g. one 3600 seconds after
							// UTCNow gives secondsToNextGift 3600, which setGiftTimer stores for
							// this user id. The int cast drops any fractional seconds.
							double limitedUntil = double.Parse(result["limited_until"].ToString());
							print ("limitedUntil:" + limitedUntil );
							System.DateTime till = BRANELORSysUtil.UnixTimeStampToDateTime(limitedUntil);
							print ("till:" + till );
							System.TimeSpan ts = till - OSTimeManager.instance.UTCNow;
							int secondsToNextGift = (int)ts.TotalSeconds;

							print ("secondsToNextGift:" + secondsToNextGift );

							setGiftTimer (secondsToNextGift);
							cbSend.Set (true, false);

							// The same decoded reply is also passed on for progress syncing.
							GameProgressManager.GetInstance().syncResult(result);
						}
						LanteZoTools.setLoading (false);

						if(BRANELORSysUtil.isEditor()){
							KakaoLBManager.instance.OnSentTicket();
						}


					} else {
						box.close ();

						cbSend.Set (false, false);
					}

				} else {
					// Countdown mode: the toggle stays checked but hidden while the label runs
					// coShowTimer, then the toggle returns.
					cbSend.Set (true, false);
					cbSend.gameObject.SetActive (false);
					lblNextTime.gameObject.SetActive (true);
					yield return StartCoroutine ("coShowTimer"); 
					lblNextTime.gameObject.SetActive (false);
					cbSend.gameObject.SetActive (true);
				}
			}
		} else { //UNCHECKED
			cbSend.Set (true, false);
			cbSend.gameObject.SetActive (false);
			lblNextTime.gameObject.SetActive (true);
			yield return StartCoroutine ("coShowTimer"); 
			lblNextTime.gameObject.SetActive (false);
			cbSend.gameObject.SetActive (true);
		}
	}

	/// <summary>
	/// Formats the remaining time as HH:MM:SS, folding whole days into hours (1 day 2 h 3 m 4 s
	/// gives "26:03:04"), and returns true once no time remains.
	/// </summary>
	public bool updateGiftTimer(){
		System.TimeSpan ts = nextGiftTime - OSTimeManager.instance.UTCNow;

		print ("ts:" + ts);

		double hours = ts.Hours +  ((ts.Days > 0)?(ts.Days*24) : 0);

		lblNextTime.text = hours.ToString("00")+ ":" + ts.Minutes.ToString("00")  + ":" + ts.Seconds.ToString("00");

		if (ts.TotalSeconds <= 0) {//done
			return true;
		}
		return false;
	}

	/// <summary>
	/// Refreshes the label up to five times, one second apart, stopping early once the cooldown
	/// ends; the caller then swaps the toggle back in.
	/// </summary>
	public IEnumerator coShowTimer(){
		if (updateGiftTimer ()) {
			yield break;
		}
		yield return new WaitForSeconds (1.0f);
		if (updateGiftTimer ()) {
			yield break;
		}
		yield return new WaitForSeconds (1.0f);
		if (updateGiftTimer ()) {
			yield break;
		}
		yield return new WaitForSeconds (1.0f);
		if (updateGiftTimer ()) {
			yield break;
		}
		yield return new WaitForSeconds (1.0f);
		if (updateGiftTimer ()) {
			yield break;
		}
		yield return new WaitForSeconds (1.0f);
	}
}
