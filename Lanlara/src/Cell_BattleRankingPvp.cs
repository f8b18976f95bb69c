/*
 * Renders one row of the PvP battle ranking, with battle points and a win count, and drives the
 * same gift-ticket toggle as Cell_BattleRanking. It reuses Cell_BattleRanking.SPECIAL_CELL_MODE,
 * so Start chooses among the same special, cutline and normal layouts. load stores the social user
 * that loadPhoto, the gift-timer methods and coSendTicket read later, so it has to run first.
 * nextGiftTime is the shared state: Update ticks the toggle while that time lies ahead,
 * coSendTicket sets it from the server reply, and the countdown coroutines display what is left of
 * it.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DorroRix;

public class Cell_BattleRankingPvp : UIMCSCell
{
    /// <summary>
    /// On the friends tab load shows a message panel by allowTicket; on the all tab it hides all
    /// three panels.
    /// </summary>
    public UI_RankingCategoryTab.RANKING_CATEGORY rankingCategory;
    public KKNameImgLoader nameImageLoader;
    public KKProfileImgLoader photoLoader;
    
    public UILabel lbl_score;
    public UILabel lbl_level;
    public UILabel lbl_position;
    public UISprite sprite_medal;

    public UISprite bg;
    public Color myRecordColor;
    public UILabel lblName;

    int _charIndex = 0;
    int _stickIndex = 0;
    int _ballIndex = 0;

    public bool _mine;

    public UISprite cell_bg_selected;

    public int cellIndex;

    public UIDragScrollView panelBG;
    public UIDragScrollView panelContents;

    public bool allowTicket;
    public UIToggle cbSend;

    /// <summary>
    /// Time after which another ticket may go to this user, compared with OSTimeManager's UTCNow
    /// wherever it is read.
    /// </summary>
    public DateTime nextGiftTime;
    public UILabel lblNextTime;

     /// <summary>
     /// Has to be set before Start runs; onRankingCellSelect also branches on it.
     /// </summary>
     public Cell_BattleRanking.SPECIAL_CELL_MODE special_cell_mode { get; set; }

    public UICellSpecialMode specialCell;
    public GameObject cutLine;
    /// <summary>
    /// Without specialCell every mode renders as a normal row. cutLine is touched on all paths
    /// without a null check, so it must be assigned.
    /// </summary>
    public void Start()
    {
        if (specialCell != null)
        {
            if (special_cell_mode == Cell_BattleRanking.SPECIAL_CELL_MODE.invite || special_cell_mode == Cell_BattleRanking.SPECIAL_CELL_MODE.square)
            {
                cutLine.SetActive(false);
                specialCell.gameObject.SetActive(true);
                panelContents.gameObject.SetActive(false);
                specialCell.setMode(special_cell_mode);
                return;
            }
        }

        if (specialCell != null && special_cell_mode == Cell_BattleRanking.SPECIAL_CELL_MODE.cutline)
        {
            specialCell.gameObject.SetActive(false);
            cutLine.SetActive(true);
            panelContents.gameObject.SetActive(false);
            return;
        }

        if (specialCell)
            specialCell.gameObject.SetActive(false);

        cutLine.SetActive(false);

        // Reading isNullCell here keeps a placeholder hidden even when setNullCell was called
        // before Start.
        if (isNullCell)
        {
            panelContents.gameObject.SetActive(false);
        }
        else
        {
            panelContents.gameObject.SetActive(true);
        }
    }

    public UIDragScrollView panelMessageOnOnly;
    public UIDragScrollView panelMessageOffOnly;
    public UIDragScrollView panelMeOnly;
	public OS_UICommanderIcon commanderIcon;
	public UILabel lblWinlCnt;

    void onMenuStripMessage()
    {
        KakaoLBManager.instance.onMenuStripMessage();
    }
    /// <summary>
    /// Leaves the background active but fades each child widget to zero alpha and disables the
    /// button message and collider, so the row fills space but cannot be tapped. Each direct child
    /// of panelBG needs a UIWidget.
    /// </summary>
    public void setNullCell()
    {
        isNullCell = true;

        panelContents.gameObject.SetActive(false);
        panelBG.gameObject.SetActive(true);

        foreach (Transform child in panelBG.transform)
        {
            UIWidget aa = child.GetComponent<UIWidget>();
            aa.alpha = 0.0f;
        }

        GetComponent<UIButtonMessage>().enabled = false;
        GetComponent<BoxCollider>().enabled = false;

    }
    bool isNullCell = false;

    /// <summary>
    /// Stored by load; loadPhoto, the gift-timer methods and coSendTicket depend on it.
    /// </summary>
    BRANELORSocialUser socialUser;
    public override void loadPhoto()
    {
        photoLoader.load(socialUser.id, socialUser.profile_url, true);
    }

    public void load(int cellIndex, BRANELORSocialUser ku, bool refreshCache)
    {
        load(cellIndex, ku, refreshCache, false);
    }

    /// <summary>
    /// Here isLastweek switches only the position label and medal to cellIndex; the battle points
    /// are shown the same way either way.
    /// </summary>
    public void load(int cellIndex, BRANELORSocialUser ku, bool refreshCache, bool isLastweek)
    {
        socialUser = ku;
		commanderIcon.setCommanderInfo (ku.commander_id, ku.commander_exp, ku.commander_special_level);
		// The localized format gets total_battle_cnt as {0} and win_cnt as {1}.
		lblWinlCnt.text 	= string.Format (TextManager.GetText("RANKING_WIN_CNT_TITLE"), ku.total_battle_cnt, ku.win_cnt);
		// Battle points are formatted with AppConfig.kScoreFormat and suffixed with P.
		lbl_score.text		= string.Format ("{0}P", ku.battle_point.ToString (AppConfig.kScoreFormat));

        _mine = KakaoLBManager.instance.isMine(ku.id);

        this.cellIndex = cellIndex;

        allowTicket = ku.allowMessage;

        lblName.text = ku.name;

        lbl_level.text      = OS_Player.instance.getPlayerLevelByExp(ku.levelScore).ToString();


        lbl_position.text = !isLastweek ? ku.rankPosition.ToString() : cellIndex.ToString();
        GameUtil.setMedal(sprite_medal, !isLastweek ? ku.rankPosition : cellIndex);

        // The player's own row is tinted and shows only the me-only panel.
        if (_mine)
        {
            bg.color = myRecordColor;

            if (panelMeOnly) panelMeOnly.gameObject.SetActive(true);
            if (panelMessageOnOnly) panelMessageOnOnly.gameObject.SetActive(false);
            if (panelMessageOffOnly) panelMessageOffOnly.gameObject.SetActive(false);
        }
        else
        {
            if (panelMeOnly) panelMeOnly.gameObject.SetActive(false);
        }

        // Other players on the friends tab show the on panel when they accept messages and the off
        // panel when they do not.
        if (rankingCategory == UI_RankingCategoryTab.RANKING_CATEGORY.friends)
        {

            if (!_mine)
            {
                if (panelMessageOnOnly) panelMessageOnOnly.gameObject.SetActive(allowTicket);
                if (panelMessageOffOnly) panelMessageOffOnly.gameObject.SetActive(!allowTicket);
            }
        }
        else if (rankingCategory == UI_RankingCategoryTab.RANKING_CATEGORY.all)
        {
            // On the all tab these panels are used without null checks.
            panelMeOnly.gameObject.SetActive(false);
            panelMessageOnOnly.gameObject.SetActive(false);
            panelMessageOffOnly.gameObject.SetActive(false);
        }

        updateThumb();

        // Clears the toggle for users who refuse tickets, hides it on the player's own row and
        // hides the countdown label.
        if (!allowTicket && cbSend != null) cbSend.Set(false, false);
        if (_mine && cbSend) cbSend.gameObject.SetActive(false);
        if (lblNextTime) lblNextTime.gameObject.SetActive(false);

        // Needs socialUser, which is set at the top of load.
        this.restoreGiftTimer();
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
    /// Infinity makes the first frame run the check immediately.
    /// </summary>
    float elapsed = Mathf.Infinity;
    /// <summary>
    /// At most every two seconds the toggle is set ticked while nextGiftTime is ahead and unticked
    /// once it has passed.
    /// </summary>
    void Update()
    {
        elapsed += Time.deltaTime;

        if (cbSend != null && elapsed > checkInterval)
        {
            if (DorroRix.MonoSingletonBase<OSTimeManager>.instance.UTCNow > nextGiftTime)
            {
                cbSend.Set(false, false);
            }
            else
            {
                cbSend.Set(true, false);
            }
            elapsed = 0.0f;
        }
    }

    void updateThumb()
    {
    }

    /// <summary>
    /// Invite and square cells open their menus; every other mode passes cellIndex to the manager
    /// as a selection.
    /// </summary>
    void onRankingCellSelect()
    {
        if (special_cell_mode == Cell_BattleRanking.SPECIAL_CELL_MODE.invite)
        {
            KakaoLBManager.instance.onMenuStripInvite();
        }
        else if (special_cell_mode == Cell_BattleRanking.SPECIAL_CELL_MODE.square)
        {
            KakaoLBManager.instance.onMenuStripFreeBill();
        }
        else
        {
            KakaoLBManager.instance.onRankingCellSelected(cellIndex);
        }
    }

    /// <summary>
    /// Showing the highlight also reports a selection; hiding it does not.
    /// </summary>
    void highlightCell(bool on)
    {
        cell_bg_selected.gameObject.SetActive(on);
        if (on)
        {
            KakaoLBManager.instance.onRankingCellSelected(cellIndex);
        }
    }

    /// <summary>
    /// Broadcasts highlightCell(false) from the parent, reaching this cell and its siblings.
    /// </summary>
    void unselectAllCells()
    {
        Transform t = transform.parent;
        t.BroadcastMessage("highlightCell", false);
    }

    void onContentsUpdated()
    {
        needUpdateThumb();
    }

    void needUpdateThumb()
    {
        if (_mine)
        {
            updateThumb();
        }
    }

    /// <summary>
    /// The coroutine gets the toggle's value after the click; UIToggle.current is the toggle that
    /// fired.
    /// </summary>
    public void onClickSendTicket()
    {
        StartCoroutine(coSendTicket(UIToggle.current.value));
    }

    /// <summary>
    /// active is true when the click ticked the toggle. Either cooldown path hides the toggle
    /// behind lblNextTime until coShowTimer ends.
    /// </summary>
    IEnumerator coSendTicket(bool active)
    {

        if (active)
        {
            // If the user refuses tickets, the toggle stays ticked and a toast replaces the
            // request.
            if (!allowTicket)
            {
                cbSend.Set(true, false);
                KakaoLBManager.instance.toast(TextManager.GetText("TICKET_SEND_NOT_ALLOWED_TITLE"), TextManager.GetText("TICKET_SEND_NOT_ALLOWED_BODY"));
            }
            else
            {

                // Sending needs the current UTC time to be strictly later than nextGiftTime.
                bool canSend = DorroRix.MonoSingletonBase<OSTimeManager>.instance.UTCNow > nextGiftTime;

                if (canSend)
                {
					string to_name = socialUser.name;
                    UIMCSMessageBox box = LanteZoTools.createMsgBox(TextManager.GetText("SEND_TICKET_CONFIRM_TITLE"), 
                                                                    TextManager.GetText("SEND_TICKET_CONFIRM_BODY").Replace("#RECEIVER#",to_name), 
                                                                    TextManager.GetText("YES"), TextManager.GetText("NO"));
                    // The dialog result is read after it closes and before the box is dismissed.
                    yield return StartCoroutine(box.show());
                
                    UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT r = box.dialogResult;
                    box.close();
                
                    if (r == UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT.positive)
                    {
                        MCSWWW www = new MCSWWW(BRANELORServerUtil.instance.getURL_send_ticket(socialUser.id));

                        LanteZoTools.setLoading(true);

                        yield return StartCoroutine(BRANELORServerUtil.instance.coRequestWWW(www));

                        // Unlike Cell_BattleRanking, a failed request leaves the toggle as the
                        // click set it.
                        if (www.wwwStatus == MCSWWW.WWW_STATUS.ok)
                        {
                            KakaoLBManager.instance.sendTicketMsg(socialUser.id);
                        
                            // limited_until is a Unix timestamp; its distance from UTCNow in whole
                            // seconds becomes the new per-user timer, so a value 90 seconds ahead
                            // stores 90.
                            Hashtable r2 = (Hashtable)MiniJSON.jsonDecode(www.www.text);
                            double limitedUntil = double.Parse(r2["limited_until"].ToString());

                            print("limitedUntil:" + limitedUntil);

                            DateTime till = BRANELORSysUtil.UnixTimeStampToDateTime(limitedUntil);

                            print("till:" + till);

                            TimeSpan ts = till - DorroRix.MonoSingletonBase<OSTimeManager>.instance.UTCNow;
                            int secondsToNextGift = (int)ts.TotalSeconds;
                            
                            print("secondsToNextGift:" + secondsToNextGift);
                            
                            setGiftTimer(secondsToNextGift);
                            
                            cbSend.Set(true, false);

                            GameProgressManager.GetInstance().syncResult(r2);
                        }

                        // Runs whatever the status, so the indicator always comes down after the
                        // request.
                        LanteZoTools.setLoading(false);

                        // The editor fires the sent callback even when the request failed.
                        if (BRANELORSysUtil.isEditor())
                        {
                            // 에디터에서의 테스트를 위해..
                            KakaoLBManager.instance.OnSentTicket();
                        }
                    }
                    else
                    {
                        box.close();
                        cbSend.Set(false, false);
                    }
                }
                else
                {

                    // During the cooldown the toggle stays ticked and the countdown takes its
                    // place.
                    cbSend.Set(true, false);
                    cbSend.gameObject.SetActive(false);
                    lblNextTime.gameObject.SetActive(true);

                    // Started by name, so it can be stopped by name with StopCoroutine.
                    yield return StartCoroutine("coShowTimer");

                    lblNextTime.gameObject.SetActive(false);
                    cbSend.gameObject.SetActive(true);
                }
            }
        }
        else
        {
            // Unticking is reversed and the remaining wait is shown.
            cbSend.Set(true, false);
            cbSend.gameObject.SetActive(false);
            lblNextTime.gameObject.SetActive(true);

            yield return StartCoroutine("coShowTimer");

            lblNextTime.gameObject.SetActive(false);
            cbSend.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Shows the remaining time as hours:minutes:seconds, with positive days added as 24 hours
    /// each; 2 h 5 min 9 s shows "02:05:09". Returns true when no time is left.
    /// </summary>
    public bool updateGiftTimer()
    {
        TimeSpan ts = nextGiftTime - DorroRix.MonoSingletonBase<OSTimeManager>.instance.UTCNow;

        print("ts:" + ts);

        double hour = ((ts.Days)  > 0 ? ts.Days * 24 : 0) + ts.Hours;
        lblNextTime.text = hour.ToString("00") + ":" + ts.Minutes.ToString("00") + ":" + ts.Seconds.ToString("00");
        if (ts.TotalSeconds <= 0) return true;
        return false;
    }

    /// <summary>
    /// Counts down on the label for up to five one-second steps and ends as soon as updateGiftTimer
    /// reports the wait is over.
    /// </summary>
    public IEnumerator coShowTimer()
    {

        if (updateGiftTimer()) yield break;
        yield return new WaitForSeconds(1.0f);
        if (updateGiftTimer()) yield break;
        yield return new WaitForSeconds(1.0f);
        if (updateGiftTimer()) yield break;
        yield return new WaitForSeconds(1.0f);
        if (updateGiftTimer()) yield break;
        yield return new WaitForSeconds(1.0f);
        if (updateGiftTimer()) yield break;
        yield return new WaitForSeconds(1.0f);

    }
}
