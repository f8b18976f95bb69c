/*
 * Renders one row of a battle ranking list and drives the gift-ticket toggle on it. load fills the
 * row from a social user record and stores that user, which loadPhoto, the gift-timer methods and
 * coSendTicket read later, so load has to run before them. Start picks one of three layouts: an
 * invite or square special cell, a cutline divider, or the normal contents, which stay hidden for
 * a placeholder made by setNullCell. Update, coSendTicket and the countdown coroutines share
 * nextGiftTime. The toggle reads as ticked while that time is still ahead and as unticked once it
 * has passed.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DorroRix;

public class Cell_BattleRanking : UIMCSCell
{
    /// <summary>
    /// Decides which message panels load shows: on the friends tab it toggles them by allowTicket,
    /// and on the all tab it hides them.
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
    /// Time after which another ticket may go to this user; Update, coSendTicket and
    /// updateGiftTimer each compare it with OSTimeManager's UTCNow.
    /// </summary>
    public DateTime nextGiftTime;
    public UILabel lblNextTime;

    public enum SPECIAL_CELL_MODE
    {
        normal,
        invite,
        square,
		cutline				// 랭킹 컷라인
    }
     /// <summary>
     /// Read by Start and onRankingCellSelect, so it has to be set before Start runs for a special
     /// layout to appear.
     /// </summary>
     public SPECIAL_CELL_MODE special_cell_mode { get; set; }

    public UICellSpecialMode specialCell;
    public GameObject cutLine;
    /// <summary>
    /// The special modes take effect only when specialCell is assigned; without it an invite,
    /// square or cutline cell falls through to the normal layout. cutLine is used without a null
    /// check on every path, so it must always be assigned.
    /// </summary>
    public void Start()
    {
        if (specialCell != null)
        {
            if (special_cell_mode == SPECIAL_CELL_MODE.invite || special_cell_mode == SPECIAL_CELL_MODE.square)
            {
                cutLine.SetActive(false);
                specialCell.gameObject.SetActive(true);
                panelContents.gameObject.SetActive(false);
                specialCell.setMode(special_cell_mode);
                return;
            }
        }

        if (specialCell != null && special_cell_mode == SPECIAL_CELL_MODE.cutline)
        {
            specialCell.gameObject.SetActive(false);
            cutLine.SetActive(true);
            panelContents.gameObject.SetActive(false);
            return;
        }

        if (specialCell)
            specialCell.gameObject.SetActive(false);

        cutLine.SetActive(false);

        // Checking isNullCell again keeps a placeholder's contents hidden when setNullCell ran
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
    public OS_UIClearRankIcon clearRankIcon;

    void onMenuStripMessage()
    {
        KakaoLBManager.instance.onMenuStripMessage();
    }
    /// <summary>
    /// Makes the row an invisible placeholder that cannot be tapped: the background stays active
    /// but each child widget gets zero alpha, and the button message and collider are switched off.
    /// Every direct child of panelBG needs a UIWidget, and this object needs UIButtonMessage and
    /// BoxCollider.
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
    /// Set by load and read by loadPhoto, the gift-timer methods and coSendTicket.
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
    /// With isLastweek the score comes from lastweek_score, and the position label and medal use
    /// cellIndex instead of rankPosition; for example cellIndex 3 shows "3" whatever rank the
    /// record holds.
    /// </summary>
    public void load(int cellIndex, BRANELORSocialUser ku, bool refreshCache, bool isLastweek)
    {
        socialUser = ku;
        commanderIcon.setCommanderInfo(ku.commander_id, ku.commander_exp, ku.commander_special_level);
        clearRankIcon.setClearRank(ku.clear_rank);

        _mine = KakaoLBManager.instance.isMine(ku.id);

        this.cellIndex = cellIndex;

        allowTicket = ku.allowMessage;

        lblName.text        = ku.name;
        lbl_score.text      = !isLastweek ? GameUtil.getRankingBoardScore(ku.score) : GameUtil.getRankingBoardScore(ku.lastweek_score);
        lbl_level.text      = OS_Player.instance.getPlayerLevelByExp(ku.levelScore).ToString();
        lbl_position.text 	= !isLastweek ? ku.rankPosition.ToString() : cellIndex.ToString();
        GameUtil.setMedal(sprite_medal, !isLastweek ? ku.rankPosition : cellIndex);

        // On the player's own row the background takes myRecordColor, the me-only panel shows and
        // both message panels hide.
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

        // For other players on the friends tab exactly one message panel shows: the on panel when
        // they accept messages, the off panel otherwise.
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
            // The all tab uses these three panels without null checks, so they must be assigned
            // there.
            panelMeOnly.gameObject.SetActive(false);
            panelMessageOnOnly.gameObject.SetActive(false);
            panelMessageOffOnly.gameObject.SetActive(false);
        }

        updateThumb();

        // Unticks the toggle for users who refuse tickets and hides it on the player's own row;
        // the countdown label always starts hidden.
        if (!allowTicket && cbSend != null) cbSend.Set(false, false);
        if (_mine && cbSend) cbSend.gameObject.SetActive(false);
        if (lblNextTime) lblNextTime.gameObject.SetActive(false);

        // Comes last because it reads the socialUser stored at the top of this method.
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
    /// Starts at infinity so the first Update runs the check at once instead of waiting two
    /// seconds.
    /// </summary>
    float elapsed = Mathf.Infinity;
    /// <summary>
    /// Every two seconds it brings the toggle back in line with the gift time: ticked while
    /// nextGiftTime is ahead, unticked once it has passed, so the row shows sending as possible
    /// again without a reload.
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
    /// Invite and square cells open their own menus; normal and cutline cells report cellIndex to
    /// the manager.
    /// </summary>
    void onRankingCellSelect()
    {
        if (special_cell_mode == SPECIAL_CELL_MODE.invite)
        {
            KakaoLBManager.instance.onMenuStripInvite();
        }
        else if (special_cell_mode == SPECIAL_CELL_MODE.square)
        {
            KakaoLBManager.instance.onMenuStripFreeBill();
        }
        else
        {
            KakaoLBManager.instance.onRankingCellSelected(cellIndex);
        }
    }

    /// <summary>
    /// Only the on case notifies the manager, so the false broadcast from unselectAllCells clears
    /// highlights without raising a selection.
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
    /// Sends highlightCell(false) down the parent's hierarchy, reaching this cell and each sibling
    /// that has the method.
    /// </summary>
    void unselectAllCells()
    {
        Transform t = transform.parent;
        t.BroadcastMessage("highlightCell", false);
    }

    /// <summary>
    /// Only the player's own row refreshes its thumbnail.
    /// </summary>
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
    /// UIToggle.current is the toggle that raised this callback, and its value is its state after
    /// the click.
    /// </summary>
    public void onClickSendTicket()
    {
        StartCoroutine(coSendTicket(UIToggle.current.value));
    }

    /// <summary>
    /// Handles a click on the send toggle, where active means the click ticked it. Both cooldown
    /// paths swap the toggle for lblNextTime while the countdown runs and then swap back.
    /// </summary>
    IEnumerator coSendTicket(bool active)
    {

        if (active)
        {
            // A user who refuses tickets keeps the toggle ticked and gets a toast instead of a
            // request.
            if (!allowTicket)
            {
                cbSend.Set(true, false);
                KakaoLBManager.instance.toast(TextManager.GetText("TICKET_SEND_NOT_ALLOWED_TITLE"), TextManager.GetText("TICKET_SEND_NOT_ALLOWED_BODY"));
            }
            else
            {

                // A send is possible only when the current UTC time is strictly after
                // nextGiftTime.
                bool canSend = DorroRix.MonoSingletonBase<OSTimeManager>.instance.UTCNow > nextGiftTime;

                if (canSend)
                {
                    string to_name = socialUser.name;
                    UIMCSMessageBox box = LanteZoTools.createMsgBox(TextManager.GetText("SEND_TICKET_CONFIRM_TITLE"), 
                                                                    TextManager.GetText("SEND_TICKET_CONFIRM_BODY").Replace("#RECEIVER#",to_name), 
                                                                    TextManager.GetText("YES"), TextManager.GetText("NO"));
                    // Waits for the dialog's answer and reads it before closing the box.
                    yield return StartCoroutine(box.show());
                
                    UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT r = box.dialogResult;
                    box.close();
                
                    if (r == UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT.positive)
                    {
                        // The loading indicator stays up from before the request until its result
                        // has been handled.
                        MCSWWW www = new MCSWWW(BRANELORServerUtil.instance.getURL_send_ticket(socialUser.id));

                        LanteZoTools.setLoading(true);

                        yield return StartCoroutine(BRANELORServerUtil.instance.coRequestWWW(www));

                        if (www.wwwStatus == MCSWWW.WWW_STATUS.ok)
                        {
                            KakaoLBManager.instance.sendTicketMsg(socialUser.id);
                        
                            // The reply carries limited_until as a Unix timestamp for the next
                            // allowed send. It is turned into seconds from now and stored through
                            // setGiftTimer; a timestamp one hour after UTCNow gives 3600, and the
                            // int cast drops fractional seconds.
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
                        else
                        {
                            // A failed request unticks the toggle so the user can try again.
                            cbSend.Set(false, false);
                        }

                        LanteZoTools.setLoading(false);

                        // In the editor the sent callback fires whether or not the request
                        // succeeded.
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

                    // While the cooldown runs, the toggle stays ticked and the countdown shows in
                    // its place.
                    cbSend.Set(true, false);
                    cbSend.gameObject.SetActive(false);
                    lblNextTime.gameObject.SetActive(true);

                    // Started by name, so StopCoroutine("coShowTimer") can end it.
                    yield return StartCoroutine("coShowTimer");

                    lblNextTime.gameObject.SetActive(false);
                    cbSend.gameObject.SetActive(true);
                }
            }
        }
        else
        {
            // An untick is undone: the toggle is ticked again and the remaining wait is shown the
            // same way.
            cbSend.Set(true, false);
            cbSend.gameObject.SetActive(false);
            lblNextTime.gameObject.SetActive(true);

            yield return StartCoroutine("coShowTimer");

            lblNextTime.gameObject.SetActive(false);
            cbSend.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Writes the remaining time as hours:minutes:seconds, with whole days folded into hours; 1 day
    /// 2 h 3 min 4 s gives "26:03:04". Returns true once the remaining time is zero or less.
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
    /// Refreshes the label up to five times, one second apart, and stops early when updateGiftTimer
    /// reports the wait is over, so the countdown shows for about five seconds at most.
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
