/*
 * Fills one survival-mode leaderboard row from a BRANELORSocialUser and runs the gift-ticket
 * toggle for it. Start picks the row layout from special_cell_mode and the flag that setNullCell
 * raises, so both are set before Start runs. load writes the labels, chooses own-row and
 * message-panel visibility, then restores the stored ticket cooldown into nextGiftTime. Update
 * polls nextGiftTime to keep the toggle in step with the cooldown. onClickSendTicket starts
 * coSendTicket, which either confirms, calls the server and stores the new cooldown, or briefly
 * swaps the toggle for a countdown driven by coShowTimer and updateGiftTimer.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Leaderboard row for the survival mode; same layout and gift-ticket flow as the run row, without
/// distance.
/// </summary>
public class Cell_BattleRankingSurvival : UIMCSCell
{
    /// <summary>
    /// Read by load to choose message-panel visibility; a category other than friends or all leaves
    /// those panels as the own-row step set them.
    /// </summary>
    public UI_RankingCategoryTab.RANKING_CATEGORY rankingCategory = UI_RankingCategoryTab.RANKING_CATEGORY.all;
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
	/// Set by load and read afterwards by the highlight, toggle-hiding and needUpdateThumb steps.
	/// </summary>
	public bool _mine;
	public UISprite cell_bg_selected;
	public int cellIndex;

	public UIDragScrollView panelBG;
	public UIDragScrollView panelContents;
	bool isNullCell = false;

	public Cell_BattleRanking.SPECIAL_CELL_MODE special_cell_mode{
		get;
		set;
	}

	public bool allowTicket = false;
	public UIToggle cbSend;
	/// <summary>
	/// End of the ticket cooldown, compared with OSTimeManager.UTCNow; written by setGiftTimer and
	/// restoreGiftTimer, read by Update, coSendTicket and updateGiftTimer.
	/// </summary>
	public System.DateTime nextGiftTime;
	public UILabel lblNextTime;

	public UICellSpecialMode specialCell;
	public GameObject cutLine;
	public UIDragScrollView panelMessageOnOnly;
	public UIDragScrollView panelMessageOffOnly;
	public UIDragScrollView panelMeOnly;
    public OS_UICommanderIcon commanderIcon;
    public UILabel lblKillCnt;

	/// <summary>
	/// Layout is chosen here from special_cell_mode and isNullCell, so both must be set before
	/// Unity calls Start.
	/// </summary>
	public void Start(){
		// Invite and square rows need specialCell assigned; without it they fall through to the
		// normal-row branch.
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

			// A null cell takes this normal branch but keeps its contents hidden.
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
	/// Turns the row into an invisible, unclickable spacer; every direct child of panelBG must
	/// carry a UIWidget.
	/// </summary>
	public void setNullCell(){
		isNullCell = true;
        panelContents.gameObject.SetActive (false);
		panelBG.gameObject.SetActive (true);

		// Zero alpha hides each child's visuals while panelBG itself stays active, so the row
		// still takes up its slot.
		foreach( Transform child1 in panelBG.transform){
			child1.GetComponent<UIWidget> ().alpha = 0;
		}

		// Disabling the button message and collider stops the spacer from receiving taps.
		GetComponent<UIButtonMessage> ().enabled = false;
		GetComponent<BoxCollider> ().enabled = false;
	}
	BRANELORSocialUser socialUser;

	public override void loadPhoto ()
	{
        // socialUser is only assigned in load, so load must run before this.
        photoLoader.load(socialUser.id ,socialUser.profile_url, true);
	}

    public void load(int cellIndex, BRANELORSocialUser ku, bool refreshCache)
    {
        load(cellIndex, ku, refreshCache, false);
    }

    /// <summary>
    /// With isLastweek the score comes from lastweek_score and position and medal use cellIndex
    /// instead of rankPosition.
    /// </summary>
    public void load(int cellIndex, BRANELORSocialUser ku, bool refreshCache, bool isLastweek)
    {
		
        socialUser = ku;
        commanderIcon.setCommanderInfo(ku.commander_id, ku.commander_exp,ku.commander_special_level);
        lblKillCnt.text = string.Format("[FFFF00]{0}[-]Kills", ku.kill_cnt);
        // Must be set before the highlight and toggle-hiding steps below, which read it.
        _mine = KakaoLBManager.instance.isMine (ku.id);
        this.cellIndex = cellIndex;
		allowTicket = ku.allowMessage;

		lblName.text = ku.name;
        // With isLastweek and cellIndex 3, the row shows position 3 and the medal for 3 whatever
        // rankPosition holds.
        lbl_score.text = !isLastweek ? GameUtil.getRankingBoardScore(ku.score) : GameUtil.getRankingBoardScore(ku.lastweek_score);
        lbl_level.text = OS_Player.instance.getPlayerLevelByExp(ku.levelScore).ToString();
        lbl_position.text = !isLastweek ? ku.rankPosition.ToString() : this.cellIndex.ToString();
        GameUtil.setMedal(sprite_medal, !isLastweek? ku.rankPosition : this.cellIndex);

		if (_mine) {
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

        // In the friends view another player's row shows either the on or the off message panel,
        // chosen by whether they accept tickets.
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
            // Here all three panels are used without null checks, so they must be assigned for
            // rows in the all view.
            panelMeOnly.gameObject.SetActive(false);
            panelMessageOnOnly.gameObject.SetActive(false);
            panelMessageOffOnly.gameObject.SetActive(false);
        }
		


        updateThumb();

        // A player who refuses tickets starts with the toggle cleared, without firing its change
        // callbacks.
        if (allowTicket == false && cbSend != null)
        {
            cbSend.Set(false, false);
        }

        // The own row never shows the send toggle.
        if (_mine && cbSend)
        {
            cbSend.gameObject.SetActive(false);
        }

        if (lblNextTime)
        {
            lblNextTime.gameObject.SetActive(false);
        }

        // Reloading the cell keeps any stored cooldown for this user, which Update then applies to
        // the toggle.
        restoreGiftTimer();
    }

    public void setGiftTimer(int n)
    {
        // The cooldown is stored under the user's id, which lets restoreGiftTimer read it back on
        // a later load.
        nextGiftTime = GameUtil.setTicketTimeCounter(socialUser.id, n);
    }

    public void restoreGiftTimer()
    {
        nextGiftTime = GameUtil.restoreTicketTimeCounter(socialUser.id);
    }

    float checkInterval = 2.0f;
    /// <summary>
    /// Starting at infinity makes the first Update refresh the toggle immediately.
    /// </summary>
    float elapsed = float.PositiveInfinity;

    void Update()
    {
        elapsed += Time.deltaTime;
        // With the two-second interval, once frame times add past 2.0 the toggle is refreshed and
        // the count starts again from zero.
        if (cbSend != null && elapsed > checkInterval)
        {
            // Strictly later: at exactly nextGiftTime the toggle stays checked.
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
	/// Tap routing: invite and square rows open their menu actions, any other row reports its
	/// cellIndex as selected.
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
	/// Receives the broadcast from unselectAllCells; false only hides the highlight, true also
	/// reports this row as selected.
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
		// BroadcastMessage reaches this cell as well, so it is unhighlighted too.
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
		// UIToggle.current is only valid inside the change callback, so its value is captured
		// before the coroutine starts.
		StartCoroutine (coSendTicket (UIToggle.current.value));
	}

	/// <summary>
	/// active is the toggle's new value; each branch sets the toggle back with notify false, so the
	/// change does not re-enter this handler.
	/// </summary>
	IEnumerator coSendTicket(bool active){
		if (active == true) {
			// A player who refuses tickets gets a toast, and the toggle is put back on.
			if (allowTicket == false) {
				cbSend.Set (true, false); //다시 도로 켜준다.
				KakaoLBManager.instance.toast (TextManager.GetText ("TICKET_SEND_NOT_ALLOWED_TITLE"),
					TextManager.GetText ("TICKET_SEND_NOT_ALLOWED_BODY"));
			}else {
				// Sending is allowed only once UTCNow is strictly past nextGiftTime.
				bool canSend = OSTimeManager.instance.UTCNow > nextGiftTime;
				if (canSend) {
					// Here the receiver name is looked up by id, unlike the run row which uses
					// socialUser.name.
					string to_name = KakaoManager.instance.getKKNameById(socialUser.id);
					UIMCSMessageBox box = LanteZoTools.createMsgBox (TextManager.GetText ("SEND_TICKET_CONFIRM_TITLE"),
						TextManager.GetText ("SEND_TICKET_CONFIRM_BODY").Replace ("#RECEIVER#", to_name),
						TextManager.GetText ("YES"),
						TextManager.GetText ("NO")
					);
					yield return StartCoroutine (box.show ());
					UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT dialogResult = box.dialogResult;
					// The dialog is closed before its result is acted on.
					box.close ();
					if (UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT.positive == dialogResult) {
						MCSWWW www = new MCSWWW(BRANELORServerUtil.instance.getURL_send_ticket(socialUser.id));
						LanteZoTools.setLoading (true);
						// The loading overlay stays up while the request runs.
						yield return StartCoroutine(BRANELORServerUtil.instance.coRequestWWW (www));

						// Only an ok response stores the cooldown, checks the toggle and syncs
						// progress; any other status just clears the loading overlay.
						if (www.wwwStatus == MCSWWW.WWW_STATUS.ok) {

							KakaoLBManager.instance.sendTicketMsg (socialUser.id);

							Hashtable result = (Hashtable)DorroRix.MiniJSON.jsonDecode(www.www.text);
							// limited_until is a Unix timestamp; the gap to UTCNow in whole
							// seconds becomes the cooldown length.
							double limitedUntil = double.Parse(result["limited_until"].ToString());
							print ("limitedUntil:" + limitedUntil );
							System.DateTime till = BRANELORSysUtil.UnixTimeStampToDateTime(limitedUntil);
							print ("till:" + till );
							System.TimeSpan ts = till - OSTimeManager.instance.UTCNow;
							// The cast truncates, so 3599.7 seconds becomes a 3599-second
							// cooldown.
							int secondsToNextGift = (int)ts.TotalSeconds;

							print ("secondsToNextGift:" + secondsToNextGift );

							setGiftTimer (secondsToNextGift);
							cbSend.Set (true, false);

							GameProgressManager.GetInstance().syncResult(result);
						}
						LanteZoTools.setLoading (false);

						// In the editor the sent-ticket callback is fired here directly.
						if(BRANELORSysUtil.isEditor()){
							KakaoLBManager.instance.OnSentTicket();
						}


					} else {
						box.close ();

						cbSend.Set (false, false);
					}

				} else {
					// During cooldown the toggle is hidden and the countdown label shown while
					// coShowTimer runs, then swapped back.
					cbSend.Set (true, false);
					cbSend.gameObject.SetActive (false);
					lblNextTime.gameObject.SetActive (true);
					// Started by name, so a renamed coShowTimer would no longer be found by this
					// call.
					yield return StartCoroutine ("coShowTimer"); 
					lblNextTime.gameObject.SetActive (false);
					cbSend.gameObject.SetActive (true);
				}
			}
		} else { //UNCHECKED
			// Unchecking re-checks the toggle and shows the same temporary countdown.
			cbSend.Set (true, false);
			cbSend.gameObject.SetActive (false);
			lblNextTime.gameObject.SetActive (true);
			yield return StartCoroutine ("coShowTimer"); 
			lblNextTime.gameObject.SetActive (false);
			cbSend.gameObject.SetActive (true);
		}
	}

	public bool updateGiftTimer(){
		// Goes negative once the cooldown has passed.
		System.TimeSpan ts = nextGiftTime - OSTimeManager.instance.UTCNow;

		print ("ts:" + ts);

		// Days are folded into hours, e.g. 1 day 2 h shows as 26 in the hour field.
		double hours = ts.Hours +  ((ts.Days > 0)?(ts.Days*24) : 0);

		lblNextTime.text = hours.ToString("00")+ ":" + ts.Minutes.ToString("00")  + ":" + ts.Seconds.ToString("00");

		// True at or past the cooldown end, which ends coShowTimer early.
		if (ts.TotalSeconds <= 0) {//done
			return true;
		}
		return false;
	}

	/// <summary>
	/// Shows the countdown for at most about five seconds, stopping early at zero.
	/// </summary>
	public IEnumerator coShowTimer(){
		// Up to five checks one second apart, then a last one-second wait, so the label stays up
		// for about five seconds at most.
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
