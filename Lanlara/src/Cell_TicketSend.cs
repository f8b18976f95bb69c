/*
 * A scroll-list cell that shows one app friend (name, level, commander icon) and lets the player
 * send that friend a ticket, gated by the friend's allowMessage flag and a per-friend cooldown
 * held in nextGiftTime. load(cellIndex) finds the friend through KakaoManager's uid list, decides
 * which panels show for the player's own cell versus others, and reloads the stored cooldown.
 * Update re-checks the cooldown every two seconds to set the send toggle. onClickSendTicket runs
 * coSendTicket, which either confirms and posts the send, then stores the server's limit as the
 * new cooldown, or shows a short countdown. Start reads special_cell_mode, so that must be set
 * before Start runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class Cell_TicketSend : UIMCSCell
{
    public UI_RankingCategoryTab.RANKING_CATEGORY rankingCategory;

    public KKNameImgLoader nameImageLoader;
    public KKProfileImgLoader photoLoader;

    public UILabel lbl_level;

    public UISprite bg;
    public UILabel lblName;

    public enum SPECIAL_CELL_MODE
    { 
        normal,
        invite,
        square
    }

    /// <summary>
    /// Invite and square cells swap the friend contents for specialCell in Start and reroute taps
    /// in onRankingCellSelect; normal cells show the friend.
    /// </summary>
    public SPECIAL_CELL_MODE special_cell_mode { get; set; }

    public bool _mine;
    public UISprite cell_bg_selected;
    public int cellIndex;
    public UIDragScrollView panelBG;
    public UIDragScrollView panelContents;

    public bool allowTicket;
    public UIToggle cbSend;
    public System.DateTime nextGiftTime;
    public UILabel lblNextTime;

    public UICellSpecialMode specialCell;
    public UIDragScrollView panelMessageOnOnly;
    public UIDragScrollView panelMessageOffOnly;
    public UIDragScrollView panelMeOnly;
    public OS_UICommanderIcon commanderIcon;
    private BRANELORSocialUser socialUser;
    public void Start() {
        // The special modes only apply when specialCell is assigned; without it an invite or
        // square cell falls through to the normal branch.
        if(specialCell!=null && 
           ( special_cell_mode == SPECIAL_CELL_MODE.invite || special_cell_mode == SPECIAL_CELL_MODE.square)) {
            specialCell.gameObject.SetActive(true);
            panelContents.gameObject.SetActive(false);
        } else {
            if(specialCell) specialCell.gameObject.SetActive(false);
            if(isNullCell) {
                panelContents.gameObject.SetActive(false);
            } else {
                panelContents.gameObject.SetActive(true);
            }
        }
    }

    public override void loadPhoto() {
        // Needs load to have run first, because socialUser is only assigned there.
        photoLoader.load(socialUser.id, socialUser.profile_url);
    }

    private void onMenuStripMessage() {
        KakaoLBManager.instance.onMenuStripMessage();
    }

    /// <summary>
    /// Read by Start so that a placeholder cell keeps its contents hidden even when Start runs
    /// after setNullCell.
    /// </summary>
    private bool isNullCell = false;
    public void setNullCell() {
        isNullCell = true;
        panelContents.gameObject.SetActive(false);
        panelBG.gameObject.SetActive(true);

        // Background children are made fully transparent rather than deactivated, and the button
        // message and collider are turned off so the empty cell takes no taps; each direct child
        // must carry a UIWidget.
        foreach(Transform n in panelBG.transform) {
            n.GetComponent<UIWidget>().alpha = 0;
        }

        GetComponent<UIButtonMessage>().enabled = false;
        GetComponent<BoxCollider>().enabled = false;
    }

    public void load(int cellIndex) {
        // cellIndex indexes app_friends_uids, and the uid found there keys app_friends_users; the
        // same index is kept for onRankingCellSelected.
        socialUser = KakaoManager.instance.app_friends_users[ KakaoManager.instance.app_friends_uids[cellIndex] ];
        commanderIcon.setCommanderInfo( socialUser.commander_id, socialUser.commander_exp, socialUser.commander_special_level );

        _mine = KakaoLBManager.instance.isMine(socialUser.id);

        this.cellIndex = cellIndex;
        allowTicket = socialUser.allowMessage;
        this.lblName.text = socialUser.name;
        this.lbl_level.text = OS_Player.instance.getPlayerLevelByExp(socialUser.levelScore).ToString();

        // The player's own cell shows only panelMeOnly; other cells show exactly one of the
        // message-on or message-off panels, chosen by allowMessage. Every panel is optional.
        if (_mine)
        {
            if (panelMeOnly) panelMeOnly.gameObject.SetActive(true);
            if (panelMessageOnOnly) panelMessageOnOnly.gameObject.SetActive(false);
            if (panelMessageOffOnly) panelMessageOffOnly.gameObject.SetActive(false);
        }
        else
        {
            
        }
        if(!_mine) {
            if (panelMessageOnOnly) panelMessageOnOnly.gameObject.SetActive(allowTicket);
            if (panelMessageOffOnly) panelMessageOffOnly.gameObject.SetActive(!allowTicket);
        }
        updateThumb();
    
        // A friend who refuses messages gets the toggle cleared here, but Update overwrites it
        // from the cooldown on its first frame.
        if(!allowTicket && cbSend!=null) {
            cbSend.Set(false, false);
        }
        if(_mine && cbSend) {
            cbSend.gameObject.SetActive(false);
        }
        if(lblNextTime) {
            lblNextTime.gameObject.SetActive(false);
        }
        // Reloads the cooldown end time stored for this friend's id, so a cell rebuilt from
        // scratch keeps an earlier send's wait.
        restoreGiftTimer();
    }

    public void setGiftTimer(int n) {
        // n is the number of seconds until the next allowed gift, as computed in coSendTicket.
        nextGiftTime = GameUtil.setTicketTimeCounter( socialUser.id, n );
    }
    public void restoreGiftTimer() {
        nextGiftTime = GameUtil.restoreTicketTimeCounter( socialUser.id );
    }


    float checkInterval = 2;
    /// <summary>
    /// Starting at infinity makes the first Update run the check at once; after that it runs every
    /// checkInterval seconds (2).
    /// </summary>
    float elapsed = float.PositiveInfinity;
    

    void Update() {
        elapsed += Time.deltaTime;
        if(cbSend!=null && elapsed > checkInterval) {
            // Checked means the friend is still cooling down and unchecked means a ticket can be
            // sent now; the comparison uses OSTimeManager's UTC clock, so nextGiftTime has to be
            // UTC.
            if(DorroRix.MonoSingletonBase<OSTimeManager>.instance.UTCNow > nextGiftTime) cbSend.Set(false, false);
            else cbSend.Set(true ,false);
            elapsed = 0;
        }
    }

    private void updateThumb() {
        if(_mine) {
        } 
        else {
        }
    }

    private void onRankingCellSelect() {
        // Special cells open the invite or free-bill menus; normal cells report their index as the
        // selected friend.
        if (special_cell_mode == SPECIAL_CELL_MODE.invite) {
            KakaoLBManager.instance.onMenuStripInvite();
        } else if (special_cell_mode == SPECIAL_CELL_MODE.square) {
            KakaoLBManager.instance.onMenuStripFreeBill();
        } else {
            KakaoLBManager.instance.onRankingCellSelected(cellIndex);
        }
            
    }

    private void highlightCell(bool on) {
        // Sibling cells receive this with false through unselectAllCells; only a true call
        // notifies the manager.
        cell_bg_selected.gameObject.SetActive(on);
        if(on) KakaoLBManager.instance.onRankingCellSelected(cellIndex);
    }

    private void unselectAllCells() {
        Transform container = this.transform.parent;
        // BroadcastMessage reaches every cell under the shared parent, including this one.
        container.BroadcastMessage("highlightCell", false);
    }

    private void onContentsUpdated() {
        needUpdateThumb();
    }
    private void needUpdateThumb() {
        if(_mine) updateThumb();
    }

    public void onClickSendTicket() {
        StartCoroutine( coSendTicket(UIToggle.current.value) );
    }

    IEnumerator coSendTicket(bool active) {
        // A friend who refuses messages: the toggle is put back to checked and a toast explains
        // why.
        if(!allowTicket) {
            cbSend.Set(true, false);
            KakaoLBManager.instance.toast(TextManager.GetText("TICKET_SEND_NOT_ALLOWED_TITLE"), TextManager.GetText("TICKET_SEND_NOT_ALLOWED_BODY") );
        }
        else {
            bool canSend = DorroRix.MonoSingletonBase<OSTimeManager>.instance.UTCNow > nextGiftTime;
            if(canSend) {
                string to_name = DorroRix.MonoSingletonBase<BRANELORFacebookManager>.instance.getKKNameById(socialUser.id);
                // The #RECEIVER# token in the confirm body is replaced with the friend's name.
                UIMCSMessageBox box = LanteZoTools.createMsgBox(TextManager.GetText("SEND_TICKET_CONFIRM_TITLE"), TextManager.GetText("SEND_TICKET_CONFIRM_BODY").Replace("#RECEIVER#", to_name), TextManager.GetText("YES"),TextManager.GetText("NO"));

                // Waits for the player's answer; dialogResult is read before the box is closed.
                yield return StartCoroutine( box.show() );

                var btn = box.dialogResult;
                box.close();

                if(btn == UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT.positive) {
                    MCSWWW www = new MCSWWW( BRANELORServerUtil.instance.getURL_send_ticket( socialUser.id ));
                    LanteZoTools.setLoading(true);
                    // The loading overlay covers the request and is cleared afterwards whatever
                    // the status.
                    yield return StartCoroutine( BRANELORServerUtil.instance.coRequestWWW(www));

                    if( www.wwwStatus == MCSWWW.WWW_STATUS.ok)  {

                        KakaoLBManager.instance.sendTicketMsg(socialUser.id);

                        Hashtable r = (Hashtable) DorroRix.MiniJSON.jsonDecode(www.www.text);
                        // limited_until is a Unix timestamp. For example, if it is one hour past
                        // the server's UTC now, ts is 3600 s and setGiftTimer(3600) starts the
                        // cooldown. The int cast drops the fractional seconds.
                        double limitedUntil = double.Parse( r["limited_until"].ToString());
                        print("limitedUntil:" + limitedUntil);
                        DateTime till = BRANELORSysUtil.UnixTimeStampToDateTime(limitedUntil);

                        print ("till:" + till);
                        TimeSpan ts = till - DorroRix.MonoSingletonBase<OSTimeManager>.instance.UTCNow;

                        int secondsToNextGift = (int)ts.TotalSeconds;
                        print ("secondsToNextGift:" + secondsToNextGift);

                    
                        setGiftTimer(secondsToNextGift);
                    
                        // Checked marks the friend as sent and cooling down.
                        cbSend.Set(true, false);
                        GameProgressManager.GetInstance().syncResult(r);
                    }
                    LanteZoTools.setLoading(false);

                    // In the editor the sent-ticket callback is raised directly here.
                    if(BRANELORSysUtil.isEditor()) {
                        KakaoLBManager.instance.OnSentTicket();
                    }
                }
                else {
                    // The player chose No, so the toggle stays unchecked and sending stays
                    // available.
                    cbSend.Set(false, false);
                }

            }
            else {
                // While cooling down, the toggle is hidden and lblNextTime shows a countdown for
                // up to about five seconds through coShowTimer (started by name); then the toggle
                // comes back.
                cbSend.Set(true, false);

                cbSend.gameObject.SetActive(false);
                lblNextTime.gameObject.SetActive(true);

                yield return StartCoroutine("coShowTimer");

                lblNextTime.gameObject.SetActive(false);
                cbSend.gameObject.SetActive(true);
            }
        }

    }

    public bool updateGiftTimer() {
        TimeSpan ts = (nextGiftTime - DorroRix.MonoSingletonBase<OSTimeManager>.instance.UTCNow);
        print("ts:" + ts);
        // Shows HH:MM:SS from the span's Hours, Minutes and Seconds components; whole days are not
        // part of the text.
        lblNextTime.text = ts.Hours.ToString("00") + ":" + ts.Minutes.ToString("00") + ":" + ts.Seconds.ToString("00");
        // True once the cooldown has reached zero or gone past it, which ends coShowTimer early.
        if(ts.TotalSeconds<= 0) {
            return true;
        }
        return false;
    }
    public IEnumerator coShowTimer() {
        // Up to five refreshes one second apart, stopping as soon as updateGiftTimer reports the
        // cooldown is over.
        if(updateGiftTimer()) yield break;
        yield return new WaitForSeconds(1);
        if(updateGiftTimer()) yield break;
        yield return new WaitForSeconds(1);
        if(updateGiftTimer()) yield break;
        yield return new WaitForSeconds(1);
        if(updateGiftTimer()) yield break;
        yield return new WaitForSeconds(1);
        if(updateGiftTimer()) yield break;
        yield return new WaitForSeconds(1);
    }
}
