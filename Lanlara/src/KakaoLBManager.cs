/*
 * Runs the home screen. Awake registers the singleton and prepares the document folder and caches,
 * and Start raises the loading indicator that coLoadLeaderBoard later clears. initContentsPanels
 * shows the ranking panel and starts coLoadLeaderBoard, which fetches home data and syncs it into
 * GameProgressManager. On a first load it then runs the onDidLoadLeaderBoard chain of notices,
 * stamps, coaches and rewards. Update polls the server mailbox and merges it into
 * RemoteLevelLoadManager.instance.Mailbox. Purchase, upgrade and inbox actions show a message box,
 * read its dialogResult, send an MCSWWW request through BRANELORServerUtil and sync the reply on
 * success, while notice timers, tournament flags and the friend-name cache live in PlayerPrefs.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

public class KakaoLBManager : MonoBehaviour {

    /// <summary>
    /// Static handle assigned in Awake. If more than one KakaoLBManager wakes, the last one
    /// assigned is the one other scripts reach.
    /// </summary>
    public static KakaoLBManager instance;
    /// <summary>
    /// Root folder for the friend image cache. setupDocFolder fills it from
    /// Application.persistentDataPath in Awake. getFBCacheDir fills it lazily while it is still
    /// null, and CreatePrivateCacheDirectory falls back to "/sdcard" when it is null.
    /// </summary>
    public static string docFolder;

    //ranking
    public GameObject uiPanelRanking;

    //point panel
    public UICMS_PointPanelControl uiPanelPointPanel;

    /// <summary>
    /// Hidden in Awake when assigned, so the instruction starts invisible whatever its state in the
    /// scene.
    /// </summary>
    public GameObject noEntryInstruction;

	/// <summary>
	/// onNavBackPanel treats a null value as not loaded yet and starts loadLeaderBoard in that
	/// case.
	/// </summary>
	public ArrayList leaderboards;

    /// <summary>
    /// Maps a friend id string to a display name. onFBFriendLists and retrieveFBFirendsListNextPage
    /// add to it page by page, and saveFBFriendsListToCache writes it as JSON under
    /// kFBListNamesCacheKey. chachedFBName swaps in the saved table on a lookup miss.
    /// </summary>
    public System.Collections.Hashtable FBFriendsNamesArrayList = new System.Collections.Hashtable();

    LastweekRankingPanelController lastWeekBox;

    private bool needConfirmBeforeUpgradeActiveWeapon;
    /// <summary>
    /// Settings panel created by onClickSettings. It is kept in a field so onUnregister and
    /// onLogout can close it from outside that coroutine. Unity's bool test on it is false both
    /// before any panel exists and after the panel object is destroyed.
    /// </summary>
    UIMCSMessageBox settings;

    UIMCSSpinBox spinbox;

    //BGM
    float originalBGMvolume;
    /// <summary>
    /// Inbox panel created by onClickMessage. It stays in this field after close, and each open
    /// replaces it with a fresh instance.
    /// </summary>
    MessagePanelController messageBox;

    /// <summary>
    /// setModeInvite starts loadInvite only while this is false.
    /// </summary>
    bool isInviteLoaded = false;

    /// <summary>
    /// Starts at infinity so the first Update already exceeds the poll interval and checks mail at
    /// once, instead of waiting a full interval after the scene opens.
    /// </summary>
    float elapsed = float.PositiveInfinity;
    /// <summary>
    /// Seconds of scaled frame time between mailbox polls, read once in Awake from
    /// GameProgressManager.mailboxPollInterval. Update polls when elapsed is strictly greater than
    /// this value and does not re-read the interval.
    /// </summary>
    float newMailCheckInterval;

    bool processedNoEntry;
    /// <summary>
    /// Set by each successful coLoadLeaderBoard from whether the reply carries lastweek_rankings. A
    /// failed request leaves the previous value. onDidLoadLeaderBoard reads it to decide whether to
    /// run doInfoNewTournamentStart.
    /// </summary>
    bool needShowLastWeek;
    /// <summary>
    /// Counts reloads started by processNotFoundMyRecord. Only that method changes it, and only
    /// upward, so once it reaches 3 later calls start no reload for the life of this component.
    /// </summary>
    int loadLeaderBoardRetryCnt;
    /// <summary>
    /// Raised by onDidLoadLeaderBoard, which only the first-load path of coLoadLeaderBoard starts,
    /// so a reload with isReload true does not raise it. Being static, the event keeps a reference
    /// to every subscribed handler until that handler is removed.
    /// </summary>
    public static event Action OnHomeLoadComplete;

    public string fbIds 
    {
        get;
        set;
    }

    /// <summary>
    /// Read by onClickBuyMe to pick the leaderboard user through
    /// BRANELORLeaderboard.instance.getUser.
    /// </summary>
    public int selectedRankingCellIndex
    {
        get;
        set;
    }
    #region event

    /// <summary>
    /// Subscribes to the static BRANELORFacebookManager events while enabled. OnDisable removes the
    /// same five handlers, so a disabled or destroyed manager gets no callbacks and the static
    /// events hold no reference to it.
    /// </summary>
    void OnEnable()
    {
        BRANELORFacebookManager.OnSentTicket += OnSentTicket;
		BRANELORFacebookManager.OnSentTicketFailed += OnSentTicketFailed;
		BRANELORFacebookManager.OnPostStoryComplete += OnPostStoryComplete;
		BRANELORFacebookManager.OnPostStoryFailed += OnPostStoryFailed;
		BRANELORFacebookManager.OnCaulySquareClosed += OnCaulySquareClosed;
    }
	/// <summary>
	/// Mirrors OnEnable one for one. A handler added there but not removed here would keep firing
	/// on this instance after it is disabled.
	/// </summary>
	void OnDisable()
	{
		BRANELORFacebookManager.OnSentTicket -= OnSentTicket;
		BRANELORFacebookManager.OnSentTicketFailed -= OnSentTicketFailed;
		BRANELORFacebookManager.OnPostStoryComplete -= OnPostStoryComplete;
		BRANELORFacebookManager.OnPostStoryFailed -= OnPostStoryFailed;
		BRANELORFacebookManager.OnCaulySquareClosed -= OnCaulySquareClosed;
	}

    void OnApplicationPause(bool pause) {
        if (!pause)
        {
            if (DorroRix.MonoSingletonBase<BRANELORFacebookManager>.instance != null && DorroRix.MonoSingletonBase<BRANELORFacebookManager>.instance.isAuthenticated())
            {


            }
            else
            {

            }
        }
    }

    /// <summary>
    /// Public entry for the message box close callback. It only starts coProcessMessage, so the
    /// point alarm runs a frame later.
    /// </summary>
    public void onMessageBoxClosed()
    {
        StartCoroutine(coProcessMessage());
    }

    /// <summary>
    /// Waits one frame after the message box closes before processing point alarms.
    /// </summary>
    IEnumerator coProcessMessage()
    {
        yield return null;
        uiPanelPointPanel.processPointAlarm();
    }

    #endregion
    #region sendmsg

	public void sendTicketMsg(string to) {
	}
	#endregion
	#region OnSentTicket
	/// <summary>
	/// The title shows the raw err code in parentheses, and the body adds LanteZoManager's text for
	/// that code. For example, err "E1" with a mapped text gives a title ending in "(E1)" and a
	/// body of the fail text, a newline and the mapped text. With an empty mapped text the body is
	/// the fail text alone.
	/// </summary>
	public void OnSentTicketFailed(string id, string err) {

        string msg_100 = LanteZoManager.instance.getKakaoErrorMessage(err);
        // The extra error text is added on its own line, and only when there is one.
        string msg = msg_100.Equals(string.Empty) ? string.Empty : "\n" + msg_100;
        alert(TextManager.GetText("TICKET_SENT_FAIL_TITLE")+"("+err+")", TextManager.GetText("TICKET_SENT_FAIL_BODY")+ msg);
	}
	
	/// <summary>
	/// Shows a toast through coToast, which is a box with no buttons, shown with show(1f) and then
	/// closed.
	/// </summary>
	public void OnSentTicket() {
        toast(TextManager.GetText("TICKET_SENT_TITLE"), TextManager.GetText("TICKET_SENT_BODY"));
    }

	/// <summary>
	/// Uses the same title, newline and mapped-message rules as OnSentTicketFailed, with the
	/// story-post text keys.
	/// </summary>
	public void OnPostStoryFailed(string err) {

        string msg_100 = LanteZoManager.instance.getKakaoErrorMessage(err);
        string msg = msg_100.Equals(string.Empty) ? string.Empty : "\n" + msg_100;
        alert(TextManager.GetText("POST_STORY_FAIL_TITLE")+"("+err+")", TextManager.GetText("POST_STORY_FAIL_BODY")+ msg);
    }
	public void OnCaulySquareClosed() {
		print("OnCaulySquareClosed");
	}
    /// <summary>
    /// The success toast comes from coLogPostStory after the click log request, not from here, so
    /// it appears only once that request finishes.
    /// </summary>
    public void OnPostStoryComplete() {
		StartCoroutine(coLogPostStory());
    }
	
	/// <summary>
	/// Reports the "kas_posting" click code to the server while the loading indicator is up. The
	/// request result is printed only in sandbox builds, and the completion toast shows whether
	/// logging succeeded or failed.
	/// </summary>
	IEnumerator coLogPostStory() {
		MCSWWW www = new MCSWWW(BRANELORServerUtil.instance.getURL_click("kas_posting"));

        LanteZoTools.setLoading(true);
        yield return StartCoroutine(BRANELORServerUtil.instance.coRequestWWW(www));

        if (www.wwwStatus == MCSWWW.WWW_STATUS.ok)
		{
            if(AppConfig.isSandBox)
            print("story posting logging ->ok");
		} else {
            if (AppConfig.isSandBox)
                print("story posting logging ->fail");
        }
        LanteZoTools.setLoading(false);

        toast(TextManager.GetText("POST_STORY_COMPLETE_TITLE"), TextManager.GetText("POST_STORY_COMPLETE_BODY"));
    }
    #endregion
    #region showlastweek ranking
    /// <summary>
    /// Instantiates the last-week panel from Resources, plays the wind effect and labels only the
    /// close button. After the player closes it, the new-tournament alert is shown and awaited, so
    /// doInfoNewTournamentStart sets its flag only after both are done.
    /// </summary>
    IEnumerator showLastweekRanking()
    {
        lastWeekBox = (Instantiate(Resources.Load("UI/panel lastweek")) as GameObject).GetComponent<LastweekRankingPanelController>();
        AudioController.Play("fx_game_wind");
        lastWeekBox.gameObject.SetActive(true);
        lastWeekBox.setText(string.Empty, string.Empty, string.Empty, TextManager.GetText("CLOSE"));
        yield return StartCoroutine(lastWeekBox.show());
        lastWeekBox.close();

        yield return StartCoroutine(openInfoNewTournamentHasStarted());
    }
    #endregion
    #region onclick tutorial reset
    /// <summary>
    /// On YES it marks the tutorial to run, sets NeedResetGame, stops the music and loads the
    /// splash scene, so the game starts again from the splash. NO or any other result does nothing.
    /// </summary>
    public IEnumerator onClickTutorialReset() {

        UIMCSMessageBox box = LanteZoTools.createMsgBox(TextManager.GetText("TUTORIAL_RESET_TITLE"), TextManager.GetText("TUTORIAL_RESET_BODY"), TextManager.GetText("YES"), TextManager.GetText("NO"));
        yield return StartCoroutine(box.show());

        UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT result = box.dialogResult;
        box.close();
        if (result == UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT.positive)
        {
            OS_GameUtil.setShouldStartTutorial();

            GameProgressManager.GetInstance().NeedResetGame = true;
            AudioController.StopMusic();

            LoadSceneManager.LoadLevel(GameUtil.getSplashSceneName());
        }
    }
	#endregion
	#region common player prop select
	/// <summary>
	/// Tells the server which level of a prop is selected. The item code is built from the prop,
	/// its index and its current level from GameProgressManager. The reply reaches syncResult only
	/// on an ok status, and on failure nothing local changes. showLoading false lets a caller that
	/// already owns the loading indicator keep it up.
	/// </summary>
	public IEnumerator coSelectPlayerProp(GameProgressManager.PLAYER_PROP prop, int index, bool showLoading){
        string item_id = BRANELORServerUtil.instance.getPlayerPropCode(prop, index, GameProgressManager.GetInstance().getPlayerPropLevelByIndex(prop,index));

		// Produces a query fragment such as "&item_id=ABC" that is passed to getURL_item_select.
		string qry = string.Format("&{0}={1}", "item_id", item_id);

		MCSWWW www = new MCSWWW(BRANELORServerUtil.instance.getURL_item_select(qry));

		if(showLoading) {
			LanteZoTools.setLoading(true);
		}
		yield return StartCoroutine(BRANELORServerUtil.instance.coRequestWWW(www));

        if(www.wwwStatus == MCSWWW.WWW_STATUS.ok) {
            System.Collections.Hashtable data = (System.Collections.Hashtable)DorroRix.MiniJSON.jsonDecode(www.www.text);
            GameProgressManager.GetInstance().syncResult(data);
        }
		if(showLoading) {
			LanteZoTools.setLoading(false);
		}
	}

    #endregion
    #region onclick buyunit
    /// <summary>
    /// Purchase flow: unlock check, budget check, confirmation, server buy, then local charge, sync
    /// and auto-select. When the budget is short, the player is offered the shop for that price
    /// type instead.
    /// </summary>
    public IEnumerator onClickBuyPlayerProp(GameProgressManager.PLAYER_PROP prop, int index, GameProgressManager.PRICE_TYPE prty) {

        // Purchases priced in bills skip the unlock check. Other price types require the prop to
        // be unlocked first.
        if (prty == GameProgressManager.PRICE_TYPE.bills || GameProgressManager.GetInstance().isPlayerPropUnlockedByIndex(prop, index))
        {

            // The price depends on the price type, so the same prop can cost different amounts in
            // different currencies.
            int price = GameProgressManager.GetInstance().getPlayerPropPriceByIndex(prop, index, prty);

            if (LanteZoManager.instance.hasEnoughBudget(price, prty))
            {
                // #PRICE# and #PROPNAME# in the confirm text are replaced. The name key is built
                // from the prop enum name and a two-digit index, so PLAYER_PROP.units with index 3
                // gives "units_NAME_03".
                UIMCSMessageBox box = LanteZoTools.createMsgBox(TextManager.GetText("CONFIRM_PURCHASE"), 
                    TextManager.GetText("CONFIRM_BUY_PLAYER_PROP").Replace("#PRICE#", GameProgressManager.GetInstance().getPriceText(price, prty)).Replace("#PROPNAME#", TextManager.GetText(prop.ToString() + "_NAME_" + index.ToString("00"))),
                    TextManager.GetText("YES"), TextManager.GetText("NO"));
                yield return StartCoroutine(box.show());

                UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT result = box.dialogResult;
                box.close();
                if (result == UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT.positive)
                {
                    // A fresh purchase always buys level 1 of the prop.
                    string item_id = BRANELORServerUtil.instance.getPlayerPropCode(prop, index, 1);

                    // Asks the server to buy one unit of the item in the chosen price type.
                    MCSWWW www = new MCSWWW(BRANELORServerUtil.instance.getURL_buy(item_id, 1, prty));

                    LanteZoTools.setLoading(true);
                    yield return StartCoroutine(BRANELORServerUtil.instance.coRequestWWW(www));

                    // On any non-ok status nothing is charged or synced and no message is shown.
                    // Only the loading indicator is cleared below.
                    if (www.wwwStatus == MCSWWW.WWW_STATUS.ok)
                    {
                        System.Collections.Hashtable data = (System.Collections.Hashtable)DorroRix.MiniJSON.jsonDecode(www.www.text);

                        // The local budget is charged only after the server confirms. syncResult
                        // then applies the server state on top of it.
                        LanteZoManager.instance.consumeBudget(price, prty, true);
                        GameProgressManager.GetInstance().syncResult(data);

                        alert(TextManager.GetText("PURCHASE_COMPLETE"), TextManager.GetText("PLAYER_PROP_PURCHASE_COMPLETE"));
                        // The bought prop is selected straight away. That call's own loading
                        // indicator is turned off because this method already shows one and clears
                        // it below.
                        yield return StartCoroutine(coSelectPlayerProp(prop, index, false));
                        // Runs after the select request finishes, so the refreshed contents
                        // include the selection.
                        LanteZoManager.instance.onNeedUpdateContents();
                    }

                    LanteZoTools.setLoading(false);
                }
            }
            else {
                // Short budget: a YES opens the shop for the same price type, and nothing is
                // bought in this call.
                UIMCSMessageBox box = LanteZoTools.createMsgBox(LanteZoManager.instance.notEnoughBudgetTitle(prty), 
                    LanteZoManager.instance.notEnoughBudgetConfirmMessage(prty), 
                    TextManager.GetText("YES"), TextManager.GetText("NO"));


                yield return StartCoroutine(box.show());
                UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT result = box.dialogResult;
                box.close();
                if (result == UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT.positive)
                {
                    LanteZoManager.instance.openBudgetShop(prty);
                }
            }
        }
        else
        {
            alert(TextManager.GetText("LOCKED_BTN_TITLE"), TextManager.GetText("_UNLOCK_CHARACTER_INSTRUCTION_"));
            yield break;
        }
    }
    #endregion
    #region onclick upgrade unit
    /// <summary>
    /// Upgrade flow for one prop. A fully upgraded prop only gets a message. An available prop goes
    /// through the budget and confirmation steps, and anything else gets the can't-buy alert.
    /// Unlike a fresh purchase, the price type comes from the prop itself, not from the caller.
    /// </summary>
    public IEnumerator onClickUpgradePlayerProp(GameProgressManager.PLAYER_PROP prop, int index, int nextLevel){

        if (GameProgressManager.GetInstance().isPlayerPropLevelFullByIndex(prop, index)){
            alert(TextManager.GetText("_PLAYER_PROP_FULLY_UPGRADED_TITLE_"), TextManager.GetText("_PLAYER_PROP_FULLY_UPGRADED_MSG_"));
        }
        else if (GameProgressManager.GetInstance().isPlayerPropAvailbleByIndex(prop, index))
        {
            // Both price and price type are looked up per prop and per target level from
            // GameProgressManager.
            int price = GameProgressManager.GetInstance().getPlayerPropUpgradePriceByIndex(prop, index, nextLevel);
            GameProgressManager.PRICE_TYPE prty = GameProgressManager.GetInstance().getPlayerPropUpgradePriceTypeByIndex(prop, index);

            if (LanteZoManager.instance.hasEnoughBudget(price, prty))
            {
                UIMCSMessageBox box 
                    = LanteZoTools.createMsgBox(TextManager.GetText("CONFIRM_PURCHASE"), TextManager.GetText("CONFIRM_UPGRADE_PLAYER_PROP").Replace("#PRICE#", GameProgressManager.GetInstance().getPriceText(price, prty)).Replace("#PROPNAME#", TextManager.GetText(prop.ToString() + "_NAME_" + index.ToString("00"))).Replace("#LEVEL#", nextLevel.ToString()),
                    TextManager.GetText("YES"), TextManager.GetText("NO"));
                yield return StartCoroutine(box.show());
                UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT result = box.dialogResult;
                box.close();
                // nextLevel is checked against AppConfig.MAX_PET_WEAPON_LEVEL only after the user
                // confirms. A level above the cap closes the dialog and buys nothing.
                if ((result == UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT.positive) && nextLevel <= AppConfig.MAX_PET_WEAPON_LEVEL)
                {
                    // The item code carries nextLevel, so the server is asked for that exact level
                    // rather than level 1 as in onClickBuyPlayerProp.
                    string item_id = BRANELORServerUtil.instance.getPlayerPropCode(prop, index, nextLevel);

                    MCSWWW www = new MCSWWW(BRANELORServerUtil.instance.getURL_buy(item_id, 1, prty));

                    LanteZoTools.setLoading(true);
                    yield return StartCoroutine(BRANELORServerUtil.instance.coRequestWWW(www));

                    // As in the purchase flow, the budget is charged only on an ok reply. The prop
                    // is not reselected after an upgrade.
                    if (www.wwwStatus == MCSWWW.WWW_STATUS.ok)
                    {
                        System.Collections.Hashtable data = (System.Collections.Hashtable)DorroRix.MiniJSON.jsonDecode(www.www.text);

                        LanteZoManager.instance.consumeBudget(price, prty, true);
                        GameProgressManager.GetInstance().syncResult(data);

                        alert(TextManager.GetText("PURCHASE_COMPLETE"), TextManager.GetText("PLAYER_PROP_UPGRADE_PURCHASE_COMPLETE"));

                        LanteZoManager.instance.onNeedUpdateContents();
                    }

                    LanteZoTools.setLoading(false);
                }
            }
            else
            {
                // Same short-budget path as in onClickBuyPlayerProp, using the prop's own price
                // type.
                UIMCSMessageBox box = LanteZoTools.createMsgBox(LanteZoManager.instance.notEnoughBudgetTitle(prty), LanteZoManager.instance.notEnoughBudgetConfirmMessage(prty),TextManager.GetText("YES"), TextManager.GetText("NO"));
                yield return StartCoroutine( box.show());
                UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT result = box.dialogResult;
                box.close();
                if (result == UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT.positive)
                {
                    LanteZoManager.instance.openBudgetShop(prty);
                }
            }
        }
        else
        {
            alert(TextManager.GetText("CANT_BUY_TITLE"), TextManager.GetText("_CANT_BUY_UPGRADE_"));
            yield break;
        }
    }
    #endregion
    #region onclick unregister
    /// <summary>
    /// Asks for confirmation, then sends the delete-account request. Only an ok reply calls
    /// BRANELORHomeController.UnregisterAccount. A failed request just clears the loading indicator
    /// and leaves local state as it was.
    /// </summary>
    public IEnumerator onClickUnregisterAccount(){

        // The restriction time is in seconds and is shown in hours with no decimals. For example,
        // 86400 gives "24" and 5400 gives "2".
        UIMCSMessageBox box = LanteZoTools.createMsgBox(TextManager.GetText("UNREGISTER_CONFIRM_TITLE"), TextManager.GetText("UNREGISTER_CONFIRM_BODY").Replace("##", string.Format("{0:0}", (OS_World.instance.register_restriction_time_after_unregister / 3600.0f))), TextManager.GetText("YES"), TextManager.GetText("NO"));
        yield return StartCoroutine(box.show());
        UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT result = box.dialogResult;
        box.close();
        if (result== UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT.positive) {
            MCSWWW www = new MCSWWW(BRANELORServerUtil.instance.getURL_delete_account());

            LanteZoTools.setLoading(true);
            yield return StartCoroutine(BRANELORServerUtil.instance.coRequestWWW(www));

            if (www.wwwStatus == MCSWWW.WWW_STATUS.ok) {
                BRANELORHomeController.instance.UnregisterAccount();
            }
            LanteZoTools.setLoading(false);
        }
    }
    #endregion

    #region buy me
    IEnumerator onClickBuyMe()
    {
        BRANELORSocialUser ku = getKakaoUserFromRankingCellIndex(selectedRankingCellIndex);

        yield return null;

    }
    #endregion

	#region settings

	/// <summary>
	/// Clears only SecuredPlayerPrefs. Plain PlayerPrefs keys such as the notice timers, the
	/// tournament alarm flags and the friend-name cache are kept. onUnregister is the path that
	/// clears both stores.
	/// </summary>
	void ResetPref()
	{
		SecuredPlayerPrefs.DeleteAll();
		SecuredPlayerPrefs.Save();

        alert(TextManager.GetText("USER_PREF_RESET_TITLE"), TextManager.GetText("USER_PREF_RESET_OK"));
	}

	/// <summary>
	/// Loads the prefab by the prop's enum name, so PLAYER_PROP.units loads
	/// "UI/player_prop_window_units" and PLAYER_PROP.chars loads "UI/player_prop_window_chars".
	/// </summary>
	IEnumerator onClickPlayerPropWindow(GameProgressManager.PLAYER_PROP prop)
	{
        UIMCSMessageBox propWin = (Instantiate(Resources.Load("UI/player_prop_window_" + prop.ToString())) as GameObject).GetComponent<UIMCSMessageBox>();

        yield return StartCoroutine(propWin.show());
        propWin.close();
    }
    /// <summary>
    /// The event board coroutine is started on this component, so it stops if this GameObject is
    /// deactivated or destroyed.
    /// </summary>
    void onMenuStripEvent()
    {
		StartCoroutine(BRANELORHomeController.instance.onEventBBS());
    }

	IEnumerator onMenuStripMonsterbook() {
	
		yield return null;	
    }

    /// <summary>
    /// The panel goes into the settings field before show(), so onUnregister and onLogout can close
    /// it while it is open.
    /// </summary>
    IEnumerator onClickSettings()
    {
        settings = (Instantiate(Resources.Load("UI/panel settings")) as GameObject).GetComponent<UIMCSMessageBox>();
        settings.gameObject.SetActive(true);

        yield return StartCoroutine(settings.show());
        settings.close();
    }

    /// <summary>
    /// Opens the spin panel and keeps it in spinbox until the player closes it.
    /// </summary>
    IEnumerator onClickPointBox()
    {
        spinbox = (Instantiate(Resources.Load("UI/panel spin")) as GameObject).GetComponent<UIMCSSpinBox>();
        spinbox.gameObject.SetActive(true);

        yield return StartCoroutine(spinbox.show());
        spinbox.close();
    }

    public void upgradeResultFx(){
        // Started by name so that a repeat call can stop the running effect first, leaving only
        // one timer to restore the volume.
        StopCoroutine("upgradeFx");
        StartCoroutine("upgradeFx");
    }

    /// <summary>
    /// Ducks the BGM to 0.15 for 2.5 seconds while the effect plays, then restores it.
    /// </summary>
    IEnumerator upgradeFx()
    {
        // The original volume is captured only while the stored value is 0. A restart that
        // interrupts a running duck therefore restores the first volume read and does not take the
        // ducked 0.15 as the original.
        if (originalBGMvolume == 0)
        {
            originalBGMvolume = AudioController.GetCategoryVolume("BGM");
        }
        AudioController.SetCategoryVolume("BGM", 0.15f);
        AudioController.Play("fx_game_wind");

        yield return new WaitForSeconds(2.5f);
        // Example: with BGM at 0.8, the first call stores 0.8, ducks to 0.15 and restores 0.8
        // after 2.5 seconds. The stored value is not set back to 0 in this class, so later calls
        // keep restoring the first captured volume.
        AudioController.SetCategoryVolume("BGM", originalBGMvolume);
    }



	/// <summary>
	/// Closes the settings panel only if one exists. Each store is saved straight after its
	/// DeleteAll, so the deletion is written at once.
	/// </summary>
	public void onUnregister()
	{
        if (settings)
        {
            settings.close();
        }

        // An unregister clears both the secured and the plain preference stores, which drops the
        // notice timers and the friend-name cache too.
        SecuredPlayerPrefs.DeleteAll();
		SecuredPlayerPrefs.Save();
		PlayerPrefs.DeleteAll();
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Expects the settings panel to exist, because settings is dereferenced without a check.
	/// </summary>
	public void onLogout()
    {
		settings.close();
	}
    #endregion

	#region show gold bar shop extra
	IEnumerator coShowGoldBarShopExtra(){
		// The popup shows only when goldbar_extra "enabled" is 1 and the round count is one short
		// of a multiple of GoldBarBonusPopupEvery. With an interval of 5 it appears at rounds 4,
		// 9, 14, and so on. int.Parse throws if "enabled" is not numeric.
		if (int.Parse(GameProgressManager.GetInstance().goldbar_extra[@"enabled"].ToString()) == 1 && GameProgressManager.GetInstance().TotalRoundCnt % AppConfig.GoldBarBonusPopupEvery == AppConfig.GoldBarBonusPopupEvery - 1) {
			// The popup coroutine is started without being awaited, so this method returns after
			// one frame while the popup runs on its own.
			StartCoroutine(LanteZoManager.instance.openGoldBarExtra());
		} 
		yield return null;
	}
	#endregion

	#region invite event
	IEnumerator onClickInvite() {
		 InvitePanelController inviteBox = (Instantiate(Resources.Load("UI/panel invite friends")) as GameObject).GetComponent<InvitePanelController>();
        inviteBox.gameObject.SetActive(true);
		
        yield return StartCoroutine(inviteBox.show());
        inviteBox.close();
		
	}
	#endregion

    #region message box
    /// <summary>
    /// Refreshes the mailbox first, so the inbox shows the latest server list. A positive result
    /// means accept-all, which sends one request for every mail. Any other result just closes the
    /// inbox.
    /// </summary>
    IEnumerator onClickMessage()
    {
        yield return StartCoroutine(checkMails());

        messageBox = (Instantiate(Resources.Load("UI/panel inbox")) as GameObject).GetComponent<MessagePanelController>();
        messageBox.gameObject.SetActive(true);
        yield return StartCoroutine(messageBox.show());

        if (messageBox.dialogResult == UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT.positive)
        {
            MCSWWW www = new MCSWWW(BRANELORServerUtil.instance.getURL_accept_all_mails());

            LanteZoTools.setLoading(true);
            yield return StartCoroutine(BRANELORServerUtil.instance.coRequestWWW(www));
            // Loading is hidden before the status check, so a failed request leaves the inbox open
            // with no alert.
            LanteZoTools.setLoading(false);

            if (www.wwwStatus == MCSWWW.WWW_STATUS.ok)
            {
                // The inbox is hidden before the completion alert so the alert is not drawn behind
                // it. It is closed after the if block in every case.
                messageBox.gameObject.SetActive(false);

                System.Collections.Hashtable data = (System.Collections.Hashtable)DorroRix.MiniJSON.jsonDecode(www.www.text);
                GameProgressManager.GetInstance().syncResult(data);

                // Walks backwards because RemoveAt shifts later entries down, and a forward loop
                // would skip the element after each removal.
                for (int i = RemoteLevelLoadManager.instance.Mailbox.Count - 1; i >= 0; i--)
                {
                    System.Collections.Hashtable mail = RemoteLevelLoadManager.instance.Mailbox[i] as System.Collections.Hashtable;
                    // Mails flagged show_always stay in the list and are only marked accepted. All
                    // other mails are dropped once accept-all succeeds.
                    if (!mail[@"show_always"].Equals("1"))
                    {
                        RemoteLevelLoadManager.instance.Mailbox.RemoveAt(i);
                    }
                    else
                    {
                        mail[@"accepted"] = "1";
                    }
                }

                alert(TextManager.GetText("INBOX_ACCEPT_ALL_TITLE"), TextManager.GetText("INBOX_ACCEPT_ALL_COMPLETE"));
            }
        }
        // Closed on all three paths: declined, failed request and accepted.
        messageBox.close();
    }

    /// <summary>
    /// Fetches the server mailbox and merges it through syncMail. It raises no loading indicator,
    /// and on a failed request the local Mailbox stays as it was. Update starts it by name, and
    /// onClickMessage awaits it directly.
    /// </summary>
    IEnumerator checkMails()
    {
        MCSWWW www = new MCSWWW(BRANELORServerUtil.instance.getURL_get_mailbox());
        yield return StartCoroutine(BRANELORServerUtil.instance.coRequestWWW(www));

        if (www.wwwStatus == MCSWWW.WWW_STATUS.ok)
        {
            System.Collections.Hashtable data = (System.Collections.Hashtable)DorroRix.MiniJSON.jsonDecode(www.www.text);

            System.Collections.ArrayList newMailbox = data["mail_box"] as System.Collections.ArrayList;
            syncMail(newMailbox);
        }
    }

    /// <summary>
    /// Merges a server mail list into the local Mailbox, skipping ids that are already present.
    /// Walking the new list from last to first and inserting each at index 0 keeps the server order
    /// at the top. For example, new [A, B] on top of old [C] gives [A, B, C].
    /// </summary>
    public void syncMail(System.Collections.ArrayList newMailbox)
    {
        // Count before merging, compared at the end to decide whether anything new arrived.
        int originalSize = RemoteLevelLoadManager.instance.Mailbox.Count;

        for (int i = newMailbox.Count - 1; i >= 0; i--)
        {
            System.Collections.Hashtable aNewMail = newMailbox[i] as System.Collections.Hashtable;
            // Ids are compared as strings, so a numeric id and its string form match.
            string newMailID = aNewMail["id"].ToString();

            bool isNewMail = true;
            // Linear search of the current Mailbox, which by then includes mails inserted earlier
            // in this loop. A duplicate id inside newMailbox is therefore inserted once: new [A,
            // A] on an empty mailbox gives [A].
            foreach (System.Collections.Hashtable aExistsMail in RemoteLevelLoadManager.instance.Mailbox)
            {
                string existsMsgID = aExistsMail["id"].ToString();
                if (existsMsgID.Equals(newMailID))
                {
                    isNewMail = false;
                    break;
                }

            }

            if (isNewMail)
            {
                RemoteLevelLoadManager.instance.Mailbox.Insert(0, aNewMail);
            }
        }

        // The new-mail badge and notifier fire only when the mailbox grew. Known ids add nothing,
        // so a repeat poll stays silent.
        if (originalSize < RemoteLevelLoadManager.instance.Mailbox.Count)
        {
            MessageCountControl.instance.setNewMail(true);
            BRANELOREventNotifierBinding.branelorNofityEvent(TextManager.GetText("NEW_MAIL_ARRIVED_TITLE"), TextManager.GetText("NEW_MAIL_ARRIVED_BODY"), "en-notice.png", 1.4f);
        }
    }
    #endregion

    /// <summary>
    /// Starts coAlert and returns at once, so the caller does not wait for OK. Flows that must
    /// wait, such as openNotice and openInfoNewTournamentHasStarted, yield on coAlert instead.
    /// </summary>
    public void alert(string title, string body)
    {
        StartCoroutine(coAlert(title, body));
    }

    /// <summary>
    /// Same as alert, but passes z on to createMsgBox as an extra argument.
    /// </summary>
    public void alert(string title, string body, float z)
    {
        StartCoroutine(coAlert(title, body, z));
    }

    /// <summary>
    /// Starts coToast without waiting. Several toasts started together each create their own box.
    /// </summary>
    public void toast(string title, string body)
    {
        StartCoroutine(coToast(title, body));
    }

    /// <summary>
    /// The box has DIALOG_OK as its positive title and an empty negative title, the same way the
    /// notice boxes ask for a single button.
    /// </summary>
    IEnumerator coAlert(string title, string body)
    {
        UIMCSMessageBox box = LanteZoTools.createMsgBox(title, body, TextManager.GetText("DIALOG_OK"), string.Empty);
        yield return StartCoroutine(box.show());
        box.close();
    }

    IEnumerator coAlert(string title, string body, float z)
    {
        UIMCSMessageBox box = LanteZoTools.createMsgBox(title, body, TextManager.GetText("DIALOG_OK"), string.Empty, z);
        yield return StartCoroutine(box.show());
        box.close();
    }

    /// <summary>
    /// Both button titles are empty and show() gets 1f, unlike coAlert, which waits on a plain
    /// show().
    /// </summary>
    IEnumerator coToast(string title, string body)
    {
        UIMCSMessageBox box = LanteZoTools.createMsgBox(title, body, string.Empty, string.Empty);
        yield return StartCoroutine(box.show(1f));
        box.close();
    }

    IEnumerator coAlertUpgradeWeaponResult(string title, string body)
    {
        yield return null;
    }

    public void onArrivedHeartBoxDidSelect()
    {
    }

	#region monobehavior
	void Awake() {
        // The singleton is set in Awake, so other objects can use it from their Start.
        instance = this;

        if (noEntryInstruction)
        {
            noEntryInstruction.SetActive(false);
        }

        // setupDocFolder runs before the log line, so the printed path is the one just set, and
        // before setupCache.
        setupDocFolder();
		BRANELORSysUtil.p("cache doc folder:"+docFolder);

        setupCache();

        newMailCheckInterval = GameProgressManager.GetInstance().mailboxPollInterval;
    }

    /// <summary>
    /// Static so that getFBCacheDir can fill docFolder before any instance has run Awake.
    /// </summary>
    static void setupDocFolder() {
        docFolder = Application.persistentDataPath;
    }

    /// <summary>
    /// Registers two named caches with their maximum intervals from AppConfig.
    /// </summary>
    void setupCache()
    {
        BRANELORCacheUtil.initCache("cache_friends_list", AppConfig.kCacheIntervalMaxFBFriendsList);
        BRANELORCacheUtil.initCache("cache_profile", AppConfig.kCacheIntervalMaxFBProfile);
    }

    /// <summary>
    /// Loading is raised here and cleared by coLoadLeaderBoard once the home request finishes. The
    /// ranking panel stays hidden until setModeRanking shows it.
    /// </summary>
    void Start()
    {
        LanteZoTools.setLoading(true);
        if (uiPanelRanking)
        {
            showPanel(uiPanelRanking, false, false);
        }

        bool ss = GameProgressManager.GetInstance().spin_enabled;

        StartCoroutine(setSystemSleepTimerToDefault());
    }
    #endregion
    #region hideshow
    public void hideMyPanel()
    {

    }
    public void restoreMyPanel()
    {

    }

    IEnumerator modeRankingResize()
    {
        yield return new WaitForSeconds(0.2f);
    }

    /// <summary>
    /// Passes the cell index straight to BRANELORLeaderboard.instance.getUser.
    /// </summary>
    BRANELORSocialUser getKakaoUserFromRankingCellIndex(int rankingCellIndex){
        return BRANELORLeaderboard.instance.getUser(rankingCellIndex);
    }

    /// <summary>
    /// Looks up RankingPanelController on the ranking panel on every call and passes the position
    /// and user to displayMyInfo.
    /// </summary>
    public void needUpdateDetailInfo(int position, BRANELORSocialUser ku)
    {
        RankingPanelController uiModeRankingControl;

        uiModeRankingControl = uiPanelRanking.GetComponent<RankingPanelController>();

        uiModeRankingControl.displayMyInfo(position, ku);
    }

    public void onRankingCellSelected(int selectedIndex)
    {
    }

    /// <summary>
    /// Only sets the active state. The animation argument is not read.
    /// </summary>
    void showPanel(GameObject panel, bool show, bool animation)
    {
        panel.SetActive(show);
    }


    #endregion
    #region loadcontents


    /// <summary>
    /// Makes the ranking panel visible and starts the first leaderboard load, which in turn runs
    /// the home popup chain.
    /// </summary>
    public void initContentsPanels()
    {
        setModeRanking();
    }
    public IEnumerator pickSpaceSpin()
    {
        yield return null;
    }
    #endregion

    #region mode coach mark
    /// <summary>
    /// The panel is shown before loading starts, so it is visible under the loading indicator while
    /// the request runs.
    /// </summary>
    void setModeRanking(){
        showPanel(uiPanelRanking, true, false);
        loadLeaderBoard();
    }

    #endregion

    public void setModeInvite()
    {
        if (!isInviteLoaded) loadInvite();
    }

    #region friend list
    public void InitAndLoadFriendsList()
    {

    }

    /// <summary>
    /// On a cache miss, the whole in-memory table is replaced with the table saved in PlayerPrefs,
    /// if one was saved.
    /// An id missing from both returns null.
    /// </summary>
    public string chachedFBName(string fbid)
    {
        // A hit returns straight from the in-memory table without touching PlayerPrefs.
        if (!FBFriendsNamesArrayList.ContainsKey(fbid))
        {
            Hashtable savedNames = (Hashtable)DorroRix.MiniJSON.jsonDecode(PlayerPrefs.GetString(kFBListNamesCacheKey));
            if (savedNames != null)
            {
                FBFriendsNamesArrayList = savedNames;
            }
        }

        string ku = FBFriendsNamesArrayList[fbid] as string;
        return ku;
    }
    #endregion

    #region  remote notification

    public void checkInvitation()
    {
    }

    public void onInvitationAccepted(string from_fbid)
    {
        loadAcceptInvitation(from_fbid);
    }

    public void handleRemoteMessage()
    {
    }

    public void loadAcceptInvitation(string from_fbid)
    {
        StartCoroutine(coLoadAcceptInvitation(from_fbid));
    }

    /// <summary>
    /// Returns the sandbox flag as the string "1" or "0".
    /// </summary>
    public string isSandBox()
    {
        return AppConfig.isSandBox ? "1" : "0";
    }

    IEnumerator coLoadAcceptInvitation(string from_fbid)
    {

        yield return null;

    }

    #endregion

    #region invite
    void Update()
    {
		// Mail polling: once the accumulated time passes newMailCheckInterval, any running check
		// is stopped, a new one starts, and the timer resets to zero.
		elapsed += Time.deltaTime;
		// Example: with an interval of 30, the first frame sees elapsed at infinity, polls and
		// resets to 0. The next poll starts after just over 30 seconds of frame time.
		// Time.deltaTime is scaled, so a time scale of 0 pauses polling.
		if (elapsed > newMailCheckInterval) {
            // StopCoroutine by name only stops coroutines that were started by the same string, so
            // checkMails must be started by name here for the stop to take effect.
            StopCoroutine("checkMails");
            StartCoroutine("checkMails");
			elapsed = 0;
		}
    }

    #endregion

    #region mail /ticket ales list

    public void showHeartGiftList(ArrayList gifts)
    {
    }

    #endregion

    #region refresh bage

	public void onLoginStateChanged(bool isLogin)
	{

	}

	#endregion

	#region leaderboard
	/// <summary>
	/// Loading is raised before the coroutine and cleared at its end. refreshLeaderBoard skips the
	/// raise, but coLoadLeaderBoard still clears it.
	/// </summary>
	public void loadLeaderBoard()
    {   
        LanteZoTools.setLoading(true);
        StartCoroutine(coLoadLeaderBoard(false));
    }

    /// <summary>
    /// Reload path: it awaits coLoadLeaderBoard with isReload true, so data is refreshed without
    /// rerunning the home popup chain.
    /// </summary>
    public IEnumerator refreshLeaderBoard()
    {
        yield return StartCoroutine(coLoadLeaderBoard(true));
    }

    /// <summary>
    /// For example, a score of 120 against 80 gives a positive value, so a sorts after b. Equal
    /// scores give 0.
    /// </summary>
    public static int SortByThisWeekScore(object a, object b)
    {
        Hashtable aScore = (a as Hashtable);
        Hashtable bScore = (b as Hashtable);

        // Orders by the "score" key in ascending order. Both values must be boxed ints or the cast
        // throws.
        return ((int)aScore["score"]).CompareTo((int)bScore["score"]);
    }

    /// <summary>
    /// Delegates the ownership check to OS_LoginManager.isMe.
    /// </summary>
    public bool isMine(string id)
    {        
        return DorroRix.MonoSingletonBase<OS_LoginManager>.instance.isMe(id);
    }

    public IEnumerator coLoadLeaderBoard(bool isReload)
    {
        RankingPanelController panelCon = uiPanelRanking.GetComponent<RankingPanelController>();

        MCSWWW www = new MCSWWW(BRANELORServerUtil.instance.getURL_home());
        yield return StartCoroutine(BRANELORServerUtil.instance.coRequestWWW(www));

        // On a failed request nothing is synced and needShowLastWeek keeps its previous value.
        // Loading is still cleared, and on a first load the popup chain still runs.
        if (www.wwwStatus == MCSWWW.WWW_STATUS.ok)
        {
            System.Collections.Hashtable data = (System.Collections.Hashtable)DorroRix.MiniJSON.jsonDecode(www.www.text);
            GameProgressManager.GetInstance().syncResult(data);
            // Last week's board comes with home once a new tournament has started for the player.
            ArrayList lastweek = data["lastweek_rankings"] as ArrayList;
            needShowLastWeek = lastweek != null;
            if (needShowLastWeek)
            {
                // The leaderboard is cleared and refilled only when last week's list is present.
                // getSocialUser receives i + 1, so lastweek[0] gets 1.
                BRANELORLeaderboard.instance.clear();
                for (int i = 0; i < lastweek.Count; i++)
                    BRANELORLeaderboard.instance.AddEntry(BRANELORLeaderboard.instance.getSocialUser(lastweek[i] as Hashtable, i + 1));
            }
        }

        // Waits one frame before clearing loading.
        yield return null;
        LanteZoTools.setLoading(false);
        // A reload only refreshes the data. The onboarding and popup chain runs only on the first
        // load.
        if (!isReload)
        {
            StartCoroutine(onDidLoadLeaderBoard());
        }

    }

    /// <summary>
    /// Stores the notice reply in GameProgressManager.remoteNotice on an ok status. On failure
    /// remoteNotice keeps whatever it held before, and openNotice still reads it.
    /// </summary>
    IEnumerator loadNotice()
    {

        MCSWWW www = new MCSWWW(BRANELORServerUtil.instance.getURL_check_notice());

        yield return StartCoroutine(BRANELORServerUtil.instance.coRequestWWW(www));


        if (www.wwwStatus == MCSWWW.WWW_STATUS.ok)
        {

            GameProgressManager.GetInstance().remoteNotice = (System.Collections.Hashtable)DorroRix.MiniJSON.jsonDecode(www.www.text);
        }
    }

    /// <summary>
    /// Home-load chain. It runs in a fixed order: notice data, first commander, school, last-week
    /// ranking, notices, daily stamp, battle log, coaches, reward check, then completion.
    /// openNotice reads remoteNotice, so loadNotice must finish first.
    /// </summary>
    IEnumerator onDidLoadLeaderBoard()
    {

		print ("onDidLoadLeaderBoard");

        yield return StartCoroutine(loadNotice());


        // The first-commander flow runs only for a player with no commander, and it does not
        // return until one exists.
        if (!OS_GameUtil.hasCommander())
        {
            yield return StartCoroutine(coPickFirstCommander());
        }



        // School selection may reload the leaderboard with isReload true, which refreshes data
        // without restarting this chain.
        if (GameProgressManager.GetInstance().shouldOpenSchoolSelectWindow())
        {
            yield return StartCoroutine(coSelectSchool());
        }

        // Round is converted to int and used as the once-per-tournament key in
        // doInfoNewTournamentStart.
        if (needShowLastWeek)
        {
            yield return StartCoroutine(doInfoNewTournamentStart(BRANELORSysUtil.toInt(GameProgressManager.GetInstance().Round)));
        }

        // With forceOpen false, each notice respects its own timer and its open_every_time value.
        yield return StartCoroutine(openNotice(false));

        yield return StartCoroutine(openDailyStamp(false));

        // Point alarms are processed here only when the point panel is active in the hierarchy.
        if (uiPanelPointPanel.gameObject.activeInHierarchy)
        {
            uiPanelPointPanel.processPointAlarm();
        }

        // The counter is zeroed before the popup opens, so this batch of battle logs opens the
        // popup once, even if the player leaves it early.
        if (GameProgressManager.GetInstance().newVsBattleLogCnt > 0)
        {
            GameProgressManager.GetInstance().newVsBattleLogCnt = 0;
            yield return StartCoroutine(onMenuStripVSBattleLog());
        }
        // Loading stays up during the 0.45 s wait. Each coach turns it off before it runs, and the
        // first coach that matches ends the loop.
        LanteZoTools.setLoading(true);
        yield return new WaitForSeconds(0.45f);

        // Coaches run in whatever order FindObjectsOfType returns them.
        MCSUI_INGAME_COACH[] coaches = FindObjectsOfType<MCSUI_INGAME_COACH>();

        foreach (MCSUI_INGAME_COACH coach in coaches)
        {
            LanteZoTools.setLoading(false);

            yield return StartCoroutine(coach.doCoach());
            if (coach.isMatched) break;
        }

        LanteZoTools.setLoading(false);

        yield return StartCoroutine(CrossShockManager.instance.coCheckReward());
        // Listeners are told that the home screen has loaded after the reward check and before the
        // coach and free-gift steps.
        if (OnHomeLoadComplete != null) OnHomeLoadComplete();


        // Home controller coaching and the free-gift check run last, after listeners have been
        // told of completion.
        yield return StartCoroutine(BRANELORHomeController.instance.coProcessCoach());

        yield return StartCoroutine(DorroRix.MonoSingletonBase<OSPlayerFreeGift>.instance.showIfAvailable(false, false));
    }

    /// <summary>
    /// Shows the introductory dialog, then the commander gacha.
    /// </summary>
    IEnumerator coPickFirstCommander()
    {
        yield return StartCoroutine(OS_PlayerCoachManager.instance.instructionDialog(UIMCS_OpertorDialog.FACE_EXPRESSION.INFO, 1, "HOME_COACH_PICK_FIRST_COMMANDER",false,true));
        yield return StartCoroutine(coOnClickBuyNewCommander());
        // Repeats the prompt and the gacha until the player owns at least one commander, so
        // first-time setup cannot continue without one.
        while(OS_PlayerData.instance.inventoryCommanders.Length == 0)
        {
            yield return StartCoroutine(OS_PlayerCoachManager.instance.instructionDialog(UIMCS_OpertorDialog.FACE_EXPRESSION.BAD, 1, "HOME_COACH_PICK_FIRST_COMMANDER_REINFORM", false, true));
            yield return StartCoroutine(coOnClickBuyNewCommander());
        }

        // Two congratulation dialogs follow once a commander is owned.
        yield return StartCoroutine(OS_PlayerCoachManager.instance.instructionDialog(UIMCS_OpertorDialog.FACE_EXPRESSION.GOOD, 1, "HOME_COACH_PICK_FIRST_COMMANDER_CONGRATURATION_01", false, true));
        yield return StartCoroutine(OS_PlayerCoachManager.instance.instructionDialog(UIMCS_OpertorDialog.FACE_EXPRESSION.INFO, 1, "HOME_COACH_PICK_FIRST_COMMANDER_CONGRATURATION_02", false, true));
    }

    /// <summary>
    /// Public menu entry that opens the stamp regardless of the daily checks.
    /// </summary>
    public void openDailyStamp()
    {
        StartCoroutine(openDailyStamp(true));
    }
    /// <summary>
    /// Opens when forced, when a daily stamp is due or when it was updated. setDailyStampOpend runs
    /// after close, so the stamp counts as opened only once the player closes it.
    /// </summary>
    IEnumerator openDailyStamp(bool forceOpen)
    {
        if (forceOpen || GameUtil.needOpenDailyStamp() || GameUtil.isDailyStampUpdate())
        {
            print("openDailyStamp");
            UIMCSMessageBox box = (Instantiate(Resources.Load("UI/panel daily stamp")) as GameObject).GetComponent<UIMCSMessageBox>();
            yield return StartCoroutine(box.show());
            box.close();
            GameUtil.setDailyStampOpend();
        }
    }

    /// <summary>
    /// The sleep timeout is reset one frame after Start.
    /// </summary>
    IEnumerator setSystemSleepTimerToDefault()
    {
        yield return null;
        // SleepTimeout.SystemSetting hands screen dimming back to the device setting.
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
    }
    #endregion
    #region invitation event

    /// <summary>
    /// Forced form, which ignores the per-event timers.
    /// </summary>
    IEnumerator openInvitationEvent()
    {
        yield return StartCoroutine(openInvitationEvent(true));
    }

    /// <summary>
    /// Builds that are not live show no event notices. In that case only a forced call opens the
    /// invite panel.
    /// </summary>
    IEnumerator openInvitationEvent(bool force)
    {
        if (!GameProgressManager.GetInstance().isLivedVersion())
        {
            if (AppConfig.isSandBox)
                print(">>>>>>>>>>>>>>>>>>>>>     not lived: openInvitationEvent nothing");

            if (force)
                yield return StartCoroutine(onClickInvite());

            yield break;
        }

        // Reads remoteNotice["notice"], so in a live build loadNotice must have succeeded before
        // this runs.
        System.Collections.ArrayList notices = GameProgressManager.GetInstance().remoteNotice["notice"] as System.Collections.ArrayList;
        bool opend = false;
        for (int i = 0; i < notices.Count; i++)
        {
            System.Collections.Hashtable aNotice = notices[i] as System.Collections.Hashtable;

            string event_id = aNotice["id"].ToString();

            // force bypasses the per-event one-day timer, but only notices that are invitation
            // events are shown.
            if (force || DorroRix.MonoSingletonBase<OSTimeManager>.instance.UTCNow > getNoticePopupNextOpenTimer(event_id))
            {
                if (GameUtil.isInvitationEvent(aNotice))
                {
                    // The timer is stamped before the panel opens, as in openNoticeWindow. Both
                    // use the same key prefix, so one notice id shares one timer across the two
                    // paths.
                    setNoticePopupNextOpenTimer(event_id);
                    opend = true;
                    InvitationEventPanelController box = (Instantiate(Resources.Load("UI/panel invitation event")) as GameObject).GetComponent<InvitationEventPanelController>();
                    box.setContent(aNotice);
                    box.setText(string.Empty, string.Empty, string.Empty, TextManager.GetText("CLOSE"));

                    yield return StartCoroutine(box.show());

                    // Marked read after show() returns.
                    GameProgressManager.GetInstance().setReadNotice(aNotice["id"].ToString());
                    bool shouldHandlePositiveLink = false;
                    string positiveLink = string.Empty;
                    if (box.dialogResult == UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT.link)
                    {
                        shouldHandlePositiveLink = true;
                        positiveLink = box.positiveLink;
                    }
                    box.close();
                    // The link is handled after close with a null click code, so no click report
                    // is sent.
                    if (shouldHandlePositiveLink) yield return StartCoroutine(handlePopupPositiveLink(positiveLink, null));


                }
            }
        }
    }

    #endregion
    #region select school
    /// <summary>
    /// On a positive result, the leaderboard is reloaded with isReload true and the contents
    /// refreshed before the box is closed, so the box stays in place during the reload.
    /// </summary>
    IEnumerator coSelectSchool()
    {
        UIMCSMessageSchoolSelectBox box = (Instantiate(Resources.Load("UI/panel school select")) as GameObject).GetComponent<UIMCSMessageSchoolSelectBox>();
        yield return StartCoroutine(box.show());
        if(box.dialogResult == UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT.positive)
        {
            print("school selected = refresh");

            yield return StartCoroutine(refreshLeaderBoard());
            LanteZoManager.instance.onNeedUpdateContents();
        }
        box.close();
     
    }

    /// <summary>
    /// YES leads straight into coSelectSchool. NO does nothing.
    /// </summary>
    public IEnumerator confirmEncourageSchoolSelect()
    {
        UIMCSMessageBox box = LanteZoTools.createMsgBox(TextManager.GetText("ENCOURAGE_SCHOOL_SELECT_TITLE"), TextManager.GetText("ENCOURAGE_SCHOOL_SELECT_BODY"), TextManager.GetText("YES"), TextManager.GetText("NO"));
        yield return StartCoroutine(box.show());
        UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT result = box.dialogResult;
        box.close();
        if (result == UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT.positive)
        {
            yield return StartCoroutine(coSelectSchool());
        }
    }

    /// <summary>
    /// The local school ranking needs a school, so a player without one is asked to pick first and
    /// sees no ranking in this call.
    /// </summary>
    IEnumerator onMenuStripSchoolRankingLocal()
    {
        if (!GameProgressManager.GetInstance().hasSchool())
        {
            yield return StartCoroutine(confirmEncourageSchoolSelect());
        }else
        {
      

         UIMCSMessageSchoolRanking box = (Instantiate(Resources.Load("UI/panel school ranking")) as GameObject).GetComponent<UIMCSMessageSchoolRanking>();
        yield return StartCoroutine(box.show(UIMCSMessageSchoolRanking.RankingType.RANKING_LOCAL));
        box.close();
        }
    }

    /// <summary>
    /// The global ranking opens without the school check.
    /// </summary>
    IEnumerator onMenuStripSchoolRankingGlobal()
    {
        UIMCSMessageSchoolRanking box = (Instantiate(Resources.Load("UI/panel school ranking")) as GameObject).GetComponent<UIMCSMessageSchoolRanking>();
        yield return StartCoroutine(box.show(UIMCSMessageSchoolRanking.RankingType.RANKING_GLOBAL));
        box.close();
    }
    #endregion
    #region open notice

    /// <summary>
    /// force matters only in non-live builds, where it turns the silent skip into a no-event alert.
    /// In live builds each notice goes through openNoticeWindow with forceOpen false.
    /// </summary>
    IEnumerator openNotice(bool force)
    {
        if (!GameProgressManager.GetInstance().isLivedVersion())
        {
            if (AppConfig.isSandBox)
                print(">>>>>>>>>>>>>>>>>>>>>     not lived: openNotice nothing");

            if (force)
                yield return StartCoroutine(coAlert(TextManager.GetText("NO_EVENT__CANTOPEN_TITLE"), TextManager.GetText("NO_EVENT_CANTOPEN_BODY")));

            yield break;
        }


        System.Collections.ArrayList notices = GameProgressManager.GetInstance().remoteNotice["notice"] as System.Collections.ArrayList;

        for (int i = 0; i < notices.Count; i++)
        {
            System.Collections.Hashtable aNotice = notices[i] as System.Collections.Hashtable;

            // Each window is awaited, so notices open one at a time in server order.
            yield return StartCoroutine(openNoticeWindow(aNotice, false));
        }
    }

    public IEnumerator openNoticeWindow(System.Collections.Hashtable aNotice, bool forceOpen)
    {
        string event_id = aNotice["id"].ToString();

        // A notice with open_every_time greater than 0 ignores the one-day timer and opens on
        // every pass.
        bool shoudOpenEveryTime = int.Parse(aNotice["open_every_time"].ToString()) > 0;

        if (forceOpen || shoudOpenEveryTime || DorroRix.MonoSingletonBase<OSTimeManager>.instance.UTCNow > getNoticePopupNextOpenTimer(event_id))
        {

            // Invitation-event notices are skipped here and are shown only by openInvitationEvent.
            if (!GameUtil.isInvitationEvent(aNotice))
            {
                // The timer is stamped before the window opens, so the one-day wait applies even
                // if the user leaves the popup early.
                setNoticePopupNextOpenTimer(event_id);

                // Text notices get a native box with title and text. Other notices go to the
                // webview branch.
                if (isNoticeTypeTextNotice(aNotice))
                {
                    UIMCSTextNoticeMessageBox box = (Instantiate(Resources.Load("UI/panel text notice")) as GameObject).GetComponent<UIMCSTextNoticeMessageBox>();

                    string btnPositiveTitle = string.Empty;
                    string btnNegativeTitle = TextManager.GetText("CLOSE");

                    System.Collections.Hashtable link = aNotice["link"] as System.Collections.Hashtable;

                    // A non-empty btn_title turns the dialog into a single positive button. The
                    // close button is blanked so only the link button shows.
                    if (link != null
                        && link["btn_title"] != null 
                        && !link["btn_title"].Equals(string.Empty) ){
                        btnPositiveTitle = link["btn_title"].ToString();
                        btnNegativeTitle = string.Empty;
                    }

                    box.setContent(aNotice);
                    // title and text are read with as string, so a value that is not a string
                    // becomes null.
                    box.setText(aNotice["title"] as string,  aNotice["text"] as string, btnPositiveTitle, btnNegativeTitle);

                    yield return StartCoroutine(box.show());

                    UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT result = box.dialogResult;
                    box.close();

                    // Marked read after the box is closed, whichever button was used.
                    GameProgressManager.GetInstance().setReadNotice(aNotice["id"].ToString());
                    bool shouldHandlePositiveLink = false;
                    string positiveLink = string.Empty;
                    print("result" + result);
                    if (result == UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT.link)
                    {
                        shouldHandlePositiveLink = true;
                        positiveLink = box.positiveLink;
                    }
                    // The notice's click_code is passed on, so a link click is also reported to
                    // the server.
                    if (shouldHandlePositiveLink) yield return StartCoroutine(handlePopupPositiveLink(positiveLink, aNotice["click_code"] as string));

                }
                else
                {
                    string url = aNotice["url"] as string;

                    // A notice without a url string shows nothing, although its timer was already
                    // stamped above.
                    if (url != null)
                    {
                        NoticePanelController box = (Instantiate(Resources.Load("UI/panel webview notice")) as GameObject).GetComponent<NoticePanelController>();

                        box.setContent(aNotice);
                        box.setWebViewPageURL(aNotice["url"] as string);

                        box.setText(string.Empty, string.Empty, string.Empty, TextManager.GetText("CLOSE"));

                        yield return StartCoroutine(box.show());


                        GameProgressManager.GetInstance().setReadNotice(aNotice["id"].ToString());
                        bool shouldHandlePositiveLink = false;
                        string positiveLink = string.Empty;
                        UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT result = box.dialogResult;
                        box.close();

                        if (result == UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT.link)
                        {
                            shouldHandlePositiveLink = true;
                            positiveLink = box.positiveLink;
                        }

                        // Same link and click-code handling as the text branch.
                        if (shouldHandlePositiveLink) yield return StartCoroutine(handlePopupPositiveLink(positiveLink, aNotice["click_code"] as string));

                    }
                }
            }
        }

    }

    /// <summary>
    /// A non-empty url always wins, so a notice with both url and text goes to the webview branch.
    /// A notice with neither is not text, and it reaches the webview branch only if url is not
    /// null.
    /// </summary>
    bool isNoticeTypeTextNotice(System.Collections.Hashtable aNotice)
    {

        if (aNotice["url"] is string && !(aNotice["url"] as string).Equals(string.Empty))
            return false;

        if (aNotice["text"] is string && !(aNotice["text"] as string).Equals(string.Empty))
            return true;

        return false;
    }
    IEnumerator handlePopupPositiveLink(string link, string click_code)
    {
        if (link.StartsWith("gs://"))
        {

            if (link.Equals("gs://invite"))
            {
                yield return StartCoroutine(onClickInvite());
            }
            else if (link.Equals("gs://shop_fighter"))
            {
                yield return null;
            }
            else if (link.Equals("gs://shop_pet"))
            {
                yield return null;
            }
            else if (link.Equals("gs://shop_character"))
            {
                yield return null;
            }
            else if (link.Equals("gs://machineshop"))
            {
                yield return null;
            }
        }
        else if (link.StartsWith("click://"))
        {
            string url = link.Replace("click://", "http://");
            url = url.Replace("__UID__", BRANELORFacebookManager.instance.localuser["user_id"].ToString());
            url = url.Replace("__C_VER__", OS_ClientVersion.instance.ClientVersion + BRANELORServerUtil.instance.get_api_tail());
            url = url.Replace("__D_VER__", RemoteLevelLoadManager.instance.dataVer + string.Empty);
            // Only the nickname and the device model are URL-escaped. The other values are
            // inserted as they are.
            url = url.Replace("__NICKNAME__", WWW.EscapeURL(BRANELORFacebookManager.instance.localuser["nickname"].ToString()));
            url = url.Replace("__MODEL__", WWW.EscapeURL(SystemInfo.deviceModel));
            url = url.Replace("__LANG__", BRANELORSysUtil.getISOSysLang());
            MCSWWW www = new MCSWWW(url);

            LanteZoTools.setLoading(true);
            yield return StartCoroutine(BRANELORServerUtil.instance.coRequestWWW(www));

            // The reply body is not read.
            if (www.wwwStatus == MCSWWW.WWW_STATUS.ok)
            {
            }

            LanteZoTools.setLoading(false);

        }
        else if (link.StartsWith("http://") || link.StartsWith("https://"))
        {

            print("open url:" + link);
            // Web links are opened with Application.OpenURL, which passes them to the system's
            // default handler.
            Application.OpenURL(link);
            yield return null;


        }

        // The click code is reported after the link is handled, whatever the scheme was, and only
        // when it is non-empty.
        if (click_code != null && click_code != string.Empty)
        {
            // getURL_click builds the report URL from the click code.
            string url = BRANELORServerUtil.instance.getURL_click(click_code);
            MCSWWW www = new MCSWWW(url);
            LanteZoTools.setLoading(true);
            yield return StartCoroutine(BRANELORServerUtil.instance.coRequestWWW(www));

            if (www.wwwStatus == MCSWWW.WWW_STATUS.ok)
            {
                print("click sent:" + click_code);
            }

            LanteZoTools.setLoading(false);
        }
    }

    /// <summary>
    /// Sets the next allowed popup time to now plus 86400 seconds (60 * 60 * 24, one day) in UTC.
    /// The DateTime is stored as its ToBinary long, written as a string.
    /// </summary>
    public void setNoticePopupNextOpenTimer(string event_id)
    {
        DateTime tommorowDate = DorroRix.MonoSingletonBase<OSTimeManager>.instance.UTCNow.AddSeconds(60 * 60 * 24);
        // The key prefix INVITATIONEVENT_NEXT_OPEN_TIME_ is used for every notice id, not only
        // invitation events.
        PlayerPrefs.SetString("INVITATIONEVENT_NEXT_OPEN_TIME_" + event_id, tommorowDate.ToBinary().ToString());
        PlayerPrefs.Save();
    }

    /// <summary>
    /// With no stored value this returns DateTime.MinValue, so any current time is later and a
    /// notice that has never been seen opens.
    /// </summary>
    public DateTime getNoticePopupNextOpenTimer(string event_id)
    {
        if (!PlayerPrefs.GetString("INVITATIONEVENT_NEXT_OPEN_TIME_" + event_id, string.Empty).Equals(string.Empty))
        {
            // Convert.ToInt64 throws on a stored value that is not a number. DateTime.FromBinary
            // restores the UTC DateTime written by ToBinary.
            long nextPopupOpenTime = Convert.ToInt64(PlayerPrefs.GetString("INVITATIONEVENT_NEXT_OPEN_TIME_" + event_id, string.Empty));
            DateTime nextDate = DateTime.FromBinary(nextPopupOpenTime);
            return nextDate;
        }

        return DateTime.MinValue;
    }

	/// <summary>
	/// True only when the server round is above the local tournament sequence. Example: local 12
	/// and server 13 give true, and 13 and 13 give false.
	/// </summary>
	private bool isNewRoundHasStarted()
    {
        int seq = GameStatManager.getLocalTournamentSeq();
        int serverSeq = BRANELORSysUtil.toInt(GameProgressManager.GetInstance().Round);
		return serverSeq > seq;
	}
    #endregion



	public IEnumerator processNotFoundMyRecord()
	{
		// Allows at most 3 leaderboard reloads for a missing record. Each one reloads the full
		// home chain, because isReload is false.
		if (loadLeaderBoardRetryCnt < 3) {
			if(loadLeaderBoardRetryCnt == 0) { 
			}

			BRANELORSysUtil.p("NO MY RECORD was found - sync start");
			BRANELORSysUtil.p("NO MY RECORD was found - sync done");

			// The player is told the score was synced before the reload starts.
			BRANELOREventNotifierBinding.branelorNofityEvent(TextManager.GetText("SCORE_SYNCED_TITLE"),
				TextManager.GetText("SCORE_SYNCED_BODY"),
				"en-fb.png", 2.0f);

			// The reload is not awaited and the counter goes up at once, so three quick calls use
			// up all retries.
			StartCoroutine(coLoadLeaderBoard(false));
			loadLeaderBoardRetryCnt++;
		}
        yield return null;
    }

	/// <summary>
	/// With no gifts, the badge is reset and the leaderboard loaded right away. Otherwise
	/// showHeartGiftList handles them, and the leaderboard loads from onHeartGiftListDidClose.
	/// </summary>
	public void onHeartGiftDidLoad(ArrayList gifts)
    {
        if (gifts == null || gifts.Count == 0)
        { //noGifts
            HeartArrivedBoxControl.instance.resetBadgeCount();
            loadLeaderBoard();
        }
        else { showHeartGiftList(gifts); }
    }

    public void onHeartGiftListDidClose()
    {
        loadLeaderBoard();
    }

	IEnumerator doInfoNewTournamentStart(int tournamentSeq)
    {
		// The last-week ranking shows once per tournament sequence. A PlayerPrefs flag keyed by
		// the sequence records that it was done.
		if (PlayerPrefs.GetInt("DF_NEW_TOURNAMENT_ALARM_DONE_" + tournamentSeq, 0) == 0)
        {
			// Example: tournamentSeq 7 uses the key "DF_NEW_TOURNAMENT_ALARM_DONE_7". The flag is
			// written only after the ranking and its alert are closed, so quitting during them
			// shows them again on the next home load.
			yield return StartCoroutine(showLastweekRanking());

			PlayerPrefs.SetInt("DF_NEW_TOURNAMENT_ALARM_DONE_" + tournamentSeq, 1);
			PlayerPrefs.Save();
		}
	}

    /// <summary>
    /// The alert is awaited through coAlert, so showLastweekRanking returns only after OK.
    /// </summary>
    IEnumerator openInfoNewTournamentHasStarted()
    {
        yield return StartCoroutine(coAlert(TextManager.GetText("NEW_TOURNAMENT_STARTED_TITLE"),
            TextManager.GetText("NEW_TOURNAMENT_STARTED_BODY")));
    }

    #region load inviteable lists
    /// <summary>
    /// Started by name, so a second call stops the running load before restarting it.
    /// </summary>
    public void loadInvite()
    {
        StopCoroutine("coLoadInvite");
        StartCoroutine("coLoadInvite");
    }

    IEnumerator coLoadInvite()
    {
        yield return null;
    }

    #endregion

    #region load askable list

    public void loadAsk()
    {
    }
    #endregion


    #region display detail info
    public IEnumerator displyDetailRanking(BRANELORSocialUser ku)
    {
        yield return null;
    }

    #endregion


    #region process no entry

    public IEnumerator processNoEntry(bool isError)
    {
        yield return null;
    }
    #endregion

    #region FB FRIENDS LS

    /// <summary>
    /// PlayerPrefs key under which the friend-name table is stored as JSON.
    /// </summary>
    static string kFBListNamesCacheKey = "DF_FBFriendsNames";
    /// <summary>
    /// Subfolder name under docFolder for the friend image cache.
    /// </summary>
    public static string cfoldernm = "fbcache";

    /// <summary>
    /// Handles the first page of a friend list. An error or a null result returns without touching
    /// the table or the saved cache.
    /// </summary>
    public void onFBFriendLists(string error, object result)
    {
        if (error != null || result == null)
        {
            return;
        }

        // The result must be a Hashtable whose data entry is an ArrayList of friend tables with
        // string id and name, or the casts throw.
        ArrayList flist = (ArrayList)(result as Hashtable)["data"];

        int i = 0;
        foreach (Hashtable aFriend in flist)
        {
            string fid = (string)aFriend["id"];
            string name = (string)aFriend["name"];

            string fullName = BRANELORSysUtil.encodeUnicodeString(name);

            // Hashtable.Add throws on a duplicate key, so an existing entry is removed first. This
            // makes the later name for an id the one kept.
            if (FBFriendsNamesArrayList.ContainsKey(fid))
            {
                FBFriendsNamesArrayList.Remove(fid);
            }

            FBFriendsNamesArrayList.Add(fid, fullName);
            i++;
        }

        Hashtable paging = (result as Hashtable)["paging"] as Hashtable;
        string nextUrl = paging["next"] as string;
        // Paging continues while a next URL exists and the page was not empty. The cache is
        // written only when paging ends or a page request fails.
        if (nextUrl != null && flist.Count > 0)
        {
            // Each next page runs in its own coroutine, which itself starts the following page or
            // saves.
            StartCoroutine(retrieveFBFirendsListNextPage(nextUrl));
        }
        else
        {
            saveFBFriendsListToCache();
        }
    }

    /// <summary>
    /// Fetches one further page with a plain UnityEngine.WWW, so no loading indicator is raised. A
    /// failed page waits a frame and then saves what has been collected so far.
    /// </summary>
    public IEnumerator retrieveFBFirendsListNextPage(string url)
    {
        WWW www = new WWW(url);
        yield return www;

        if (www.error != null)
        {
            yield return 0;
            saveFBFriendsListToCache();
        }
        else
        {
            // Same shape as the first page: a data list, then paging.next.
            System.Collections.Hashtable result = (System.Collections.Hashtable)DorroRix.MiniJSON.jsonDecode(www.text);
            System.Collections.ArrayList flist = (System.Collections.ArrayList)result["data"];

            int i = 0;
            foreach (Hashtable aFriend in flist)
            {
                string fid = (string)aFriend["id"];
                string name = (string)aFriend["name"];

                string fullName = name;

                if (FBFriendsNamesArrayList.ContainsKey(fid))
                {
                    FBFriendsNamesArrayList.Remove(fid);
                }

                FBFriendsNamesArrayList.Add(fid, fullName);
                i++;
            }

            Hashtable paging = result["paging"] as Hashtable;
            string next = paging["next"] as string;
            if (next != null && flist.Count > 0)
            {
                StartCoroutine(retrieveFBFirendsListNextPage(next));
            }
            else
            {
                saveFBFriendsListToCache();
            }
        }
    }



    /// <summary>
    /// Encodes the whole table, so the saved JSON matches memory at the time of the call.
    /// </summary>
    void saveFBFriendsListToCache()
    {
        string jsonStr = DorroRix.MiniJSON.jsonEncode(FBFriendsNamesArrayList);
        PlayerPrefs.SetString(kFBListNamesCacheKey, jsonStr);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Creates docFolder/fbcache when it does not already exist.
    /// </summary>
    static void CreatePrivateCacheDirectory()
    {
		if (docFolder == null) {
			docFolder = "/sdcard";
		}
		// Paths are built with a trailing slash, and this matches the string that getFBCacheDir
		// returns.
		if (Directory.Exists(docFolder + "/"+cfoldernm+"/")) return;
        DirectoryInfo di = new DirectoryInfo(docFolder);
        di.CreateSubdirectory(cfoldernm);
    }

	/// <summary>
	/// Returns the cache path with a trailing slash and creates the folder on first use. For
	/// example, a docFolder of "/data/game" gives "/data/game/fbcache/".
	/// </summary>
	public static string getFBCacheDir() 
    {
		if (docFolder == null) {
			setupDocFolder ();
		}
		if (!Directory.Exists (docFolder + "/" + cfoldernm + "/")) {
			CreatePrivateCacheDirectory ();
		}
        return docFolder + "/"+cfoldernm+"/";
	}
	/// <summary>
	/// Example: fbid "42" and color "red" give "nm_42_red.png".
	/// </summary>
	public static string fbNameFileNm(string fbid, string color){
		return "nm_" + fbid + "_"+color+".png";
	}
    /// <summary>
    /// Example: fbid "42" gives "pf_42.png".
    /// </summary>
    public static string fbImgFileNm(string fbid){
        return "pf_" + fbid + ".png";
    }

    /// <summary>
    /// Writes a fixed JSON table to the same key chachedFBName loads from, replacing any saved
    /// friend names.
    /// </summary>
    void testSaveFBListToCache()
    {

        string jsonStr = "{\"100000000000001\":\"Test User One\", \"100000000000002\":\"Test User One\", \"100000000000003\":\"Test User Two\"}";
        PlayerPrefs.SetString(kFBListNamesCacheKey, jsonStr);
        PlayerPrefs.Save();
    }

    #endregion


    #region panel Button action

    public void onRankingView(string fidu, string fnmu)
    {
    }

    public void postFB_new_tournament(string tournament_seq)
    {
    }

    public void postFB_levelup()
    {
    }



    public void postFB_WonLastWeek(int place)
    {
    }



    #region leaderboard panel button
    private void onInvite()
    {
    }
    /// <summary>
    /// Shows the ranking panel, and loads the leaderboard only when leaderboards is null.
    /// </summary>
    public void onNavBackPanel()
    {
        showPanel(uiPanelRanking, true, true);

        if (leaderboards == null)
        {
            loadLeaderBoard();
        }
    }



    /// <summary>
    /// Invitable means BRANELORFacebookManager has at least one friend in all_friends.
    /// </summary>
    bool isInvitable()
    {
        return DorroRix.MonoSingletonBase<BRANELORFacebookManager>.instance.all_friends.Count > 0;
    }
    public void onMenuStripInvite()
    {
        if (isInvitable())
        {
            StartCoroutine(onClickInvite());
        }
        else
        {
            alert(TextManager.GetText("NO_FRIEND_TITLE"), TextManager.GetText("NO_FRIEND_BODY"));
        }
    }


    #endregion

    #region mail
    public void onMenuStripMessage()
    {
        bool ok = true;
        if (ok || RemoteLevelLoadManager.instance.Mailbox.Count > 0)
        {
            StartCoroutine(onClickMessage());

            // The badge is cleared as soon as the inbox coroutine starts. syncMail sets it again
            // only if the refresh inside onClickMessage adds mail.
            MessageCountControl.instance.setNewMail(false);
        }
        else
        {
            toast(TextManager.GetText("NO_MAIL_TITLE"), TextManager.GetText("NO_MAIL_BODY"));
        }
    }
    #endregion

    #region icon pad 
    public void onMenuStripFreeBill()
    {
        
    }



    public void onMenuStripBuyNewCommander()
    {
        StartCoroutine(coOnClickBuyNewCommander());
    }

    /// <summary>
    /// Used both from the menu and from coPickFirstCommander, which repeats it until a commander is
    /// owned.
    /// </summary>
    IEnumerator coOnClickBuyNewCommander()
    {
        UIMCSMessageBox win = BRANELORSysUtil.createUI<UIMCSMessageBox>("panel gacha commander");
        yield return StartCoroutine(win.show());
        win.close();
    }

    /// <summary>
    /// Awaited by onDidLoadLeaderBoard when new battle logs exist.
    /// </summary>
    public IEnumerator onMenuStripVSBattleLog()
    {
        VSBattleLogPopupPanelController win = BRANELORSysUtil.createUI<VSBattleLogPopupPanelController>("panel vs battle log popup");
        yield return StartCoroutine(win.show());
        win.close();
    }

    public IEnumerator onMenuStripAlly()
    {
        VSBattleLogPopupPanelController win = BRANELORSysUtil.createUI<VSBattleLogPopupPanelController>("panel ally popup");
        yield return StartCoroutine(win.show());
        win.close();
    }

    public IEnumerator onMenuStripCrossShock()
    {
        CrossshockPanelController win = BRANELORSysUtil.createUI<CrossshockPanelController>("panel crossshock");
        yield return StartCoroutine(win.show());
        win.close();
    }

    /// <summary>
    /// Delegates to LanteZoManager.onClickBuyInstructor and waits for it.
    /// </summary>
    public IEnumerator onMenuStripInstructor()
    {
        yield return StartCoroutine(LanteZoManager.instance.onClickBuyInstructor());
    }



    public void onMenuStripSettings()
    {
        StartCoroutine(onClickSettings());
    }
    #endregion

    /// <summary>
    /// Opens the upgrade shop panel from Resources and closes it when show() returns.
    /// </summary>
    IEnumerator onClickSkillShop()
    {
        UIMCSMessageBox skillShpWin;

        skillShpWin = (Instantiate(Resources.Load("UI/panel upgrade shop")) as GameObject).GetComponent<UIMCSMessageBox>();

        yield return StartCoroutine(skillShpWin.show());
        skillShpWin.close();
    }

    #region open pvp
    public void openPvp()
    {
        StartCoroutine(onClickPvpPanelOpen());
    }
    /// <summary>
    /// createUI builds the panel from its prefab name, and the coroutine ends once show() returns
    /// and the panel is closed.
    /// </summary>
    public IEnumerator onClickPvpPanelOpen()
    {
        UIMCSMessageBox propWin = BRANELORSysUtil.createUI<UIMCSMessageBox>("panel vs battle");
        yield return StartCoroutine(propWin.show());
        propWin.close();
    }

    public IEnumerator onClickPvpRanking()
    {
        UIMCSMessageBox propWin = BRANELORSysUtil.createUI<UIMCSMessageBox>("panel 1v1 ranking");
        yield return StartCoroutine(propWin.show());
        propWin.close();
    }
    #endregion

    #region open survival
    public void openSurvival()
    {
        StartCoroutine(onClickSurvivalPanelOpen());
    }

    IEnumerator onClickSurvivalPanelOpen()
    {
        UIMCSMessageBox propWin = BRANELORSysUtil.createUI<UIMCSMessageBox>("panel survival start");
        yield return StartCoroutine(propWin.show());
        propWin.close();
    }
    #endregion

    #region open run
    IEnumerator onClickRunPanelOpen()
    {
        UIMCSMessageBox propWin = BRANELORSysUtil.createUI<UIMCSMessageBox>("panel run start");
        yield return StartCoroutine(propWin.show());
        propWin.close();
    }
    #endregion
    #region check player prop
    public void onPlayerPropWindow_units()
    {
        StartCoroutine(onClickPlayerPropWindow(GameProgressManager.PLAYER_PROP.units));
    }
    public void onPlayerPropWindow_chars()
    {
        StartCoroutine(onClickPlayerPropWindow(GameProgressManager.PLAYER_PROP.chars));
    }
    void onPlayerPropWindow_balls()
    {

    }
    void onPlayerPropWindow_sticks()
    {

    }
    #endregion

    public void prepareGameRestart()
    {

    }


    #region help

    void onClickLowOpHelp()
    {
        alert(TextManager.GetText("LOWOP_HELP_TITLE"), TextManager.GetText("LOWOP_HELP_BODY"));

    }

    void onClickEasyControlHelp()
    {
        alert(TextManager.GetText("EASYCONTROL_HELP_TITLE"), TextManager.GetText("EASYCONTROL_HELP_BODY"));
    }



    #endregion

    #region contact CS

    /// <summary>
    /// Confirms first. Only YES opens the email composer, addressed to the support address from the
    /// server game settings.
    /// </summary>
    IEnumerator onClickContactCS()
    {
        UIMCSMessageBox box = LanteZoTools.createMsgBox(TextManager.GetText("CONFIRM_CONTACT_CS_TITLE"), TextManager.GetText("CONFIRM_CONTACT_CS_BODY"), TextManager.GetText("YES"), TextManager.GetText("NO"));
        yield return StartCoroutine(box.show());

        UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT result = box.dialogResult;
        box.close();

        if (result == UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT.positive)
        {
            // Newlines in the body are replaced with <BR> before it is passed to the email
            // composer, and the user id is put in both the subject and the body.
            EtceteraAndroid.showEmailComposer(DorroRix.BRANELORServerGameSettingConfigManager.cfg().csEmail,
                TextManager.GetText("CONTACT_CS_MAIL_TITLE").Replace("##USER_ID##",BRANELORFacebookManager.instance.localuser["user_id"].ToString()),
                TextManager.GetText("CONTACT_CS_MAIL_BODY").Replace("##USER_ID##",BRANELORFacebookManager.instance.localuser["user_id"].ToString()).Replace("\n", "<BR>"),true);
        }
    }

    #endregion

    /// <summary>
    /// The toggle switches the purchase quantity between 10 and 1, then refreshes the displayed
    /// contents.
    /// </summary>
    public void OnPurchaseQtyToggle(bool on){
        if (on)
        {
            LanteZoManager.instance.setPurchaseQty(10);

        }
        else {
            LanteZoManager.instance.setPurchaseQty(1);
        }
        LanteZoManager.instance.onNeedUpdateContents();
    }
    #endregion
}
