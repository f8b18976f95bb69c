/*
 * Holds player stats and timers for the scene as a singleton Unity component, storing counters
 * such as mileage, kills, invitations, item stock and tournament sequence through
 * SecuredPlayerPrefs, PlayerPrefs or EPlayerPrefs, and most persisted setters save at once. Awake
 * publishes the instance and loads the stored next free-spin time. After that, Update formats the
 * spin countdown and the tournament time left into labels each frame, using the UTC clock from
 * OSTimeManager. Setting a tournament end schedules a one-day-left notification and an end
 * notification, each guarded by a flag per sequence. The coroutines swap the main list panel and
 * the item-select panel by flipping their x scale with iTween.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GameStatManager : MonoBehaviour {


	public GameObject[] hearts;
	public GameObject startButton;
	bool isStarting = false;
	public bool clearPlayerPrefs;
	public float levelScoreLerp = 0;
	public float targetLevelScore = 0;
	/// <summary>
	/// Assigned in Awake. The static syncSpinChargeNextTime checks it for null before use, so it
	/// also works when no instance exists.
	/// </summary>
	public static GameStatManager instance;
	
	public GameObject FXHeartPlacement;
	
	public GameStatManager () {
	}
	static string kDF_level = "DF_LEVEL";
	static string kDF_highscore = "DF_HIGH_SCORE";
	static string kDF_score = "DF_SCORE";
	static string kDF_HEART_INBOX = "DF_HEART_INBOX";
	static string kDF_new_heart_charge_next_time = "DF_NEW_HEART_CHARGE_NEXT_TIME";
	static string kDF_spin_charge_next_time = "DF_SPIN_CHARGE_NEXT_TIME";
	static string kDF_heart = "DF_HEART";
	static string kDF_levelScore = "DF_LEVEL_SCORE";
	
	static string kItem_01_Level = "DF_ITEM_01_LEVEL";
	static string kItem_02_Level = "DF_ITEM_02_LEVEL";
	static string kItem_03_Level = "DF_ITEM_03_LEVEL";
	static string kItem_04_Level = "DF_ITEM_04_LEVEL";
	static string kItem_05_Level = "DF_ITEM_05_LEVEL";
	
	/// <summary>
	/// These three keys are prefixes. tournamentSeq is appended, so each tournament gets its own
	/// once-only flag, for example "DF_TOURNAMENT_SCHEDULE_NEWSTART_" plus "7".
	/// </summary>
	static string kDF_TOURNAMENT_ONEDAYLEFT_KEY="DF_TOURNAMENT_SCHEDULE_ONEDAYLEFT_";
	static string kDF_TOURNAMENT_NEWSTART_KEY="DF_TOURNAMENT_SCHEDULE_NEWSTART_";
	static string kDF_NEW_TOURNAMENT_INFO_ONCE="DF_NEW_TOURNAMENT_INFO_ONCE_";
	static string kDF_LOCAL_TOURNAMENT_SEQ="DF_LOCAL_TOURNAMENT_SEQ";
	
	static string kDF_CHAR_AVAILABLE = "DF_CHAR_AVAILABLE_";
	static string kDF_STICK_AVAILABLE = "DF_STICK_AVAILABLE_";
	static string kDF_BALL_AVAILABLE = "DF_BALL_AVAILABLE_";
	static string kDF_MILEAGE = "DF_PET_MILEAGE_";
	static string kDF_TOTAL_KILL = "DF_TOTAL_KILL";
	static string kDF_TOTAL_BOSS_KILL = "DF_TOTAL_BOSS_KILL";
	
	/// <summary>
	/// Joined with "_" and an item id to form the stock key for each item.
	/// </summary>
	static string kItem_In_Stock_Key = "DF_ITEM_IN_STOCK";
		
	public int _score;
	BRANELORIntNumber __highscore;
	public double _mileage;
	public int _totalKill;
	public int _totalBossKill;
	
	/// <summary>
	/// UTC times of the next charge. DateTime.MinValue means no time has been stored.
	/// </summary>
	public System.DateTime _new_heart_next_time;
	public System.DateTime _new_spin_next_time;
	
	public int _heart;
	private int _heartInBox = 0;
	
	public int _levelScoreStart;	//score at start of current level
	public int _levelScoreEnd;		//score to get to next level
	
	public int _tournamentReamingInSec = 0;	//previously entered tournament end sec.
	
	public UILabel[] lblHearts;	//heart count
	public UIPanel heartPnl;
	
	public UILabel[] lblExtraHearts;	//extra heart in heartbox (for charging / dropout)
	
	public UILabel lblHeartChargeNextTime;
	
	public UILabel lblSpinGrabBtnTitle;
	public UILabel[] lblSpinChargeNextTime;
	
	
	public UIPanel pnlFuelConsumeAnimation;
	public GameObject movingHeart;
	public GameObject movingHeartPrefab;
	
	
	public float kCountingUpSpeed;
	
	public System.DateTime tournamentEndDate = System.DateTime.MinValue;	//UTC time of tournament end : DateTime.MinValue = not defined. no tournament
	public int tournamentSeq;
	
	public UILabel lblTournamentRemaining;
	
	public AudioClip sndConentDidProvide;
	
	/// <summary>
	/// Set from the product id in onContentDoProvide. An id it does not know leaves the previous
	/// value unchanged.
	/// </summary>
	public int chageDelta = 0;
	
	public GameObject movingCoinPrefab;
	
	public GameObject mainListPanel;
	public GameObject itemSelectPanel;
	
	public bool isItemSelectable = false;
	public MainListPanelControl _mainListPanelControl;
	
	public GameObject chargeUpHeartPrefab;
	public PANEL_MODE panel_mode = PANEL_MODE.normal;
	
	string recentlyPurchasedProductId;
	
	public bool isDidLevelUp = false;
	
	public GameObject lastWeekResult;
	
	public int _serverTournamentSeq = 0;
	
	public AudioClip sndWhip;
	
	public GameObject coachMark;
	
	/// <summary>
	/// Created on first use, keyed by tag.ToString() with bool values. It lives only in memory and
	/// is never written to prefs.
	/// </summary>
	System.Collections.Hashtable itemExpenses;
	
	/// <summary>
	/// Last tournament text that was built, compared against the label so the label is written only
	/// when the text changes.
	/// </summary>
	string __tournamentInfoText;
	
	void OnEnable() {
		
	}
	
	void OnDisable() {
		
	}
	
	/** key getter setters **/
	public static int getSafeCharacterIndex(int n)
	{
		// Caps n at AppConfig.MAX_CHARACTER. Values below the cap, including negative ones, pass
		// through unchanged.
		return Mathf.Min(n, AppConfig.MAX_CHARACTER);
	}
	public static int getSafePetIndex(int n)
	{
		// Caps n at AppConfig.MAX_PET_INDEX. Lower values are returned unchanged.
		return Mathf.Min(n, AppConfig.MAX_PET_INDEX);
	}
	/** key getter setters **/
	
	
	public void setServerTournamentSeq(int seq)
	{
		print ("setServerTournamentSeq:"+seq); 
		_serverTournamentSeq = seq;
		
		
		
		// Writes and saves only when the stored sequence differs, so repeated calls with the same
		// server value cause no disk write.
		if(getLocalTournamentSeq() != _serverTournamentSeq)
		{
			setLocalTournamentSeq(_serverTournamentSeq);
		}
	}
		
	public static void setLocalTournamentSeq(int seq)
	{
		print ("setLocalTournamentSeq" + seq);
		SecuredPlayerPrefs.SetInt(kDF_LOCAL_TOURNAMENT_SEQ , seq);
		SecuredPlayerPrefs.Save();
	}
	
	public static int getLocalTournamentSeq()
	{
		// Returns -1 when nothing is stored, so any server sequence of 0 or more differs and gets
		// written on the first sync.
		return SecuredPlayerPrefs.GetInt( kDF_LOCAL_TOURNAMENT_SEQ, -1);
	}
	
	
	/// <summary>
	/// Grows by 0.0034 per level above 1 and is clamped to the range 0 to 0.2. Level 1 gives 0,
	/// level 11 gives 0.034, level 59 gives 0.1972, and from level 60 on (0.2006) the clamp returns
	/// 0.2.
	/// </summary>
	public static float getScoreMulFactor (int level) {
		return Mathf.Clamp(0.0034f * (level-1), 0, 0.2f);
	}
	
	/// <summary>
	/// evt.Data is read as an object[] with the product id first. Each known coin id maps to a
	/// fixed amount in chageDelta.
	/// </summary>
	void onContentDoProvide(EventRouter.Event evt) {
		string id = ((object[])evt.Data)[0] as string;
		if(id == "coin.01") {
			chageDelta = 10;
		} else if(id == "coin.02") {
			chageDelta = 25;
		} else if(id == "coin.03") {
			chageDelta = 45;
		} else if(id == "coin.04") {
			chageDelta = 100;
		} else if(id == "coin.05") {
			chageDelta = 200;
		} else if(id == "coin.06") {
			chageDelta = 400;
		} else if(id == "coin.07") {
			chageDelta = 1000;
		}
	}
	
	public void onContentDidProvide(EventRouter.Event evt) {
		
	}
	
	// Use this for initialization
	void Awake() {
		print("Awake GameStatManager");
		// The instance is published before any loading, so static helpers can update it from here
		// on.
		instance = this;
		
		__highscore = new BRANELORIntNumber();
		
		// Loads the stored spin time before the first Update reads it to pick between the
		// countdown text and READY.
		initNextSpinChargeCount();
		
		arrangeItemBudget();
	}
	
	public void arrangeItemBudget() {
	}
	
	/// <summary>
	/// Returns false for any tag that was never set, and creates the table on first use.
	/// </summary>
	public bool isItemBudgetExpensed(EquipTag.ITEM_TAG tag) {
		if(itemExpenses == null) {
			itemExpenses = new System.Collections.Hashtable();
		}
		
		if(itemExpenses.ContainsKey(tag.ToString())) {
			return (bool)itemExpenses[tag.ToString()];
		} else {
			return false;
		}
	}
	
	public void setItemBudgetExpensed(EquipTag.ITEM_TAG tag, bool expensed) {
		if(itemExpenses == null) {
			itemExpenses = new System.Collections.Hashtable();
		}
		if(itemExpenses.ContainsKey(tag.ToString()) == false) {
			itemExpenses.Add(tag.ToString(), false);
		}
		
		itemExpenses[tag.ToString()] = expensed;
	}
	
	
	public bool isEquipped(EquipTag.ITEM_TAG tag) {
		return GameProgressManager.GetInstance().isItemEquipped(tag);
	}
	
	
	void initNextSpinChargeCount () {
		// An empty stored string means no time was saved, so the time falls back to MinValue and
		// the label shows READY. Otherwise the string holds DateTime.ToBinary digits, and
		// Convert.ToInt64 throws if it is not numeric.
		if(SecuredPlayerPrefs.GetString(kDF_spin_charge_next_time, string.Empty).Equals(string.Empty)) {
			_new_spin_next_time = System.DateTime.MinValue;
			
		} else {
			long _lDateTime =  System.Convert.ToInt64(SecuredPlayerPrefs.GetString(kDF_spin_charge_next_time, string.Empty));
			_new_spin_next_time = System.DateTime.FromBinary(_lDateTime);
		}
		
		if (AppConfig.isSandBox)
			print (">>>>>>>>        _new_spin_next_time:" + _new_spin_next_time.ToString());
	}
	
	/// <summary>
	/// Same storage format as the spin time: ToBinary digits saved as a string, with empty meaning
	/// MinValue.
	/// </summary>
	void initNextHeartChargeCount() {
		if(SecuredPlayerPrefs.GetString(kDF_new_heart_charge_next_time, string.Empty).Equals(string.Empty)) {
			_new_heart_next_time = System.DateTime.MinValue;
			
		} else {
			long _lDateTime =  System.Convert.ToInt64(SecuredPlayerPrefs.GetString(kDF_new_heart_charge_next_time, string.Empty));
			_new_heart_next_time = System.DateTime.FromBinary(_lDateTime);
		}
	}

	// Use this for initialization
	void Start () {
		
	}
	
	/// <summary>
	/// Collapses the item panel's x scale over 0.1 s, waits for that tween to finish, then moves
	/// the panel to z = -10.
	/// </summary>
	IEnumerator itemPanelInit () {
		if(isItemSelectable)
		{
			iTween.ScaleTo(itemSelectPanel, iTween.Hash("x", 0, "easetype", "easeInQuad", "time", 0.1f));
			yield return new WaitForSeconds(0.1f);
			itemSelectPanel.transform.localPosition = new Vector3(0,0,-10);
		}
	}
	
		
	/// <summary>
	/// total_playtime is compared to val directly, while the message shows val / 60. For highscore,
	/// a score below val falls through to the final false, and any condition not listed also
	/// returns false.
	/// </summary>
	public bool isUnlocked(GameProgressManager.UNLOCK_CONDITION condition , int val) {
		if(condition == GameProgressManager.UNLOCK_CONDITION.total_playtime) {
			return GameProgressManager.GetInstance().getTotalPlayTime() >= val;
		} else if(condition == GameProgressManager.UNLOCK_CONDITION.exp) {
			int reputationLevel = OS_Player.instance.level;
			Debug.Log("reputationLevel:"+reputationLevel);
			Debug.Log("val"+val);
			return reputationLevel >= val;
		} else if(condition == GameProgressManager.UNLOCK_CONDITION.invite) {
			int cnt = s_getTotalInvitaionCnt();
			return cnt >= val;
		} else if(condition == GameProgressManager.UNLOCK_CONDITION.highscore) {
			if(GameProgressManager.GetInstance().getHiScore() >= val) {
				return true;
			}
		} else if(condition == GameProgressManager.UNLOCK_CONDITION.none) {
			return true;
		}
		
		return false;
	}
	
	public string getUnlockConditionMessage(GameProgressManager.UNLOCK_CONDITION condition , int val) {
		if(condition == GameProgressManager.UNLOCK_CONDITION.total_playtime) {
			// Integer division shows whole units. For example, val 150 becomes "2", and a play
			// time of 170 becomes "2".
			string msg = TextManager.GetText("_UNLOCK_CONDITON_TOTAL_PLAYTIME_").Replace("##", (val / 60).ToString());
			msg = msg.Replace("#CURRENT_PLAYTIME#", ((int)(GameProgressManager.GetInstance().getTotalPlayTime() / 60f)).ToString());
			return msg;
		} else if(condition == GameProgressManager.UNLOCK_CONDITION.exp) {
			string msg = TextManager.GetText("_UNLOCK_CONDITON_EXP_").Replace("##", val.ToString());
			return msg;
		} else if(condition == GameProgressManager.UNLOCK_CONDITION.invite) {
			string msg = TextManager.GetText("_UNLOCK_CONDITON_INVITE_").Replace("##", val.ToString());
			// The remaining count is not clamped, so it can go negative once the invitation count
			// exceeds val.
			msg = msg.Replace("#REMAINING#" , (val - s_getTotalInvitaionCnt()).ToString());
			
			return msg;
		} else if(condition == GameProgressManager.UNLOCK_CONDITION.highscore) {
			string msg = TextManager.GetText("_UNLOCK_CONDITON_HIGHSCORE_").Replace("##", val.ToString());
			return msg;
		} else if(condition == GameProgressManager.UNLOCK_CONDITION.none) {
			string msg = TextManager.GetText("_UNLOCKED_NONE_");
			return msg;
		}
		// Returned for any condition not handled above.
		return TextManager.GetText("_UNLOCK_CONDITON_NOT_DEFINED_");
	}
	
	public int getHeartInBox()
	{
		return _heartInBox;
	}
	
	/// <summary>
	/// Writes through to storage on every call, so coChargeUpAnimation saves once per heart it
	/// adds.
	/// </summary>
	public void setHeartInBox(int val)
	{
		_heartInBox = val;
		SecuredPlayerPrefs.SetInt( kDF_HEART_INBOX, _heartInBox );
		SecuredPlayerPrefs.Save();
	}
	
	public static int s_getLevel() {
		// Falls back to AppConfig.kLevelDefaultValue when no level is stored.
		return SecuredPlayerPrefs.GetInt (kDF_level, AppConfig.kLevelDefaultValue);	
	}
	
	public static int s_getTotalInvitaionCnt()
	{
		// Stored under a literal key rather than one of the static key fields.
		return SecuredPlayerPrefs.GetInt ("DF_TOTAL_INVITATION", 0);
	}
	
	public static void s_setTotalInvitationCnt(int val)
	{
		SecuredPlayerPrefs.SetInt("DF_TOTAL_INVITATION" , val);
		SecuredPlayerPrefs.Save ();
	}
	
	/// <summary>
	/// Resets the level-up flag and the counting speed, then starts the coroutine and publishes the
	/// star-moving event right away without waiting for the coroutine.
	/// </summary>
	public void addLevelScore(int delta) {
		isDidLevelUp = false ;
		kCountingUpSpeed = 9;
		StartCoroutine(coAddLevelScore(delta));
		EventRouter.Publish(GAME_STAT_EVENT.GAMEOVER_PANEL_ANIMATION_STARMOVEING_START , this);
		
	}
	
	void updateLevelPer() {		
	}
	
	public float getScorePerLevelPer() {
		// The division is done in int before conversion to float. A start of 0 and an end of 250
		// gives 2.0, not 2.5.
		return (_levelScoreEnd - _levelScoreStart) / 100;
	}
	
	IEnumerator coAddLevelScore(int delta) {
		yield break;
	}
	
	void onDidFinishLevelScoreAddAnimation() {
		
	}
	
	void calcLevelScoreBounds() {
		
	}
	
	
	public void updateLevelBar() {
	}
	
	void updateLevelLabel() {
	}
	
	void updateHighScorelLabel() {
	}
	
	void updateScorelLabel() {
		
	}
	
	/// <summary>
	/// Expects "next_free_coupon_after" as a number of seconds. The value is added to
	/// OSTimeManager's UTC now and stored as ToBinary digits. If the key is missing, the value is
	/// null and ToString throws; a non-numeric value makes int.Parse throw.
	/// </summary>
	public static void syncSpinChargeNextTime(System.Collections.Hashtable money) {
		System.DateTime aaa = DorroRix.MonoSingletonBase<OSTimeManager>.instance.UTCNow.AddSeconds(int.Parse(money["next_free_coupon_after"].ToString()));
		SecuredPlayerPrefs.SetString(kDF_spin_charge_next_time , aaa.ToBinary().ToString());
		SecuredPlayerPrefs.Save();
		if (instance != null)
			instance._new_spin_next_time = aaa;
	}
	
	/// <summary>
	/// Same computation as syncSpinChargeNextTime, but it always writes this instance's field.
	/// </summary>
	public void onSpinResultArrived(System.Collections.Hashtable money) {
		_new_spin_next_time = DorroRix.MonoSingletonBase<OSTimeManager>.instance.UTCNow.AddSeconds(int.Parse(money["next_free_coupon_after"].ToString()));
		SecuredPlayerPrefs.SetString(kDF_spin_charge_next_time , _new_spin_next_time.ToBinary().ToString());
		SecuredPlayerPrefs.Save();
	}
	public void cancelNewHeartNoti()
	{
		
		
	}
	
	/// <summary>
	/// True while the next spin time is now or later. A MinValue time gives a large negative
	/// difference, so it returns false.
	/// </summary>
	public bool needUpdateSpinChageRemaingTime()
	{
		TimeSpan diff = _new_spin_next_time - DorroRix.MonoSingletonBase<OSTimeManager>.instance.UTCNow;
		
		double diffTotalSec = diff.TotalSeconds;
		
		if(diffTotalSec >= 0)
		{
			return true;
		}
		else
		{
			return false;
		}
	}
	
	// Update is called once per frame
	void Update()
	{
		if ( needUpdateSpinChageRemaingTime() )
		{
			DateTime now = DorroRix.MonoSingletonBase<OSTimeManager>.instance.UTCNow;
			TimeSpan diff = _new_spin_next_time - now;
			
			// These are the hour, minute and second components, not totals. A gap of 1 day 2 h 3 m
			// 4 s therefore shows "02:03:04".
			double diffTotalHour = diff.Hours;
			double diffTotalMin = diff.Minutes;
			int diffTotalSec = diff.Seconds;
			
			
			LanteZoTools.updateAllLabels(
				lblSpinChargeNextTime, 
				diffTotalHour.ToString("00") +":"+ diffTotalMin.ToString("00") +":"+ diffTotalSec.ToString("00") );
		}
		else
		{
			LanteZoTools.updateAllLabels(lblSpinChargeNextTime, "READY" );
		}
		
		
		// Unity's object-to-bool conversion is false when the label is unassigned or destroyed, so
		// the tournament text is skipped in that case.
		if(lblTournamentRemaining)
		{
			if(tournamentEndDate != System.DateTime.MinValue)
			{
				TimeSpan diff = tournamentEndDate - DorroRix.MonoSingletonBase<OSTimeManager>.instance.UTCNow;
				string remainingDhms = string.Empty;
				
				// Past the end time all components are zero or negative, so the end text is used.
				// Before that, only the largest non-zero unit is shown: 2 days 5 hours shows "2"
				// plus the days text.
				if( diff.Days > 0
					|| diff.Hours > 0
					|| diff.Minutes > 0
					|| diff.Seconds > 0 )
				{
					if(diff.Days > 0)
					{
						remainingDhms = diff.Days.ToString() + TextManager.GetText("T__DAYS");
					}
					else if(diff.Hours > 0)
					{
						remainingDhms = diff.Hours.ToString() + TextManager.GetText("T__HOURS");
					}
					else if(diff.Minutes > 0)
					{
						remainingDhms = diff.Minutes.ToString() + TextManager.GetText("T__MINUTES");
					}
					else if(diff.Seconds > 0)
					{
						remainingDhms = diff.Seconds.ToString() + TextManager.GetText("T__SECONDS");
					}
					
					__tournamentInfoText = TextManager.GetText("TOURNAMENT_REMAINING").Replace("##" , remainingDhms);						
				}
				else
				{
					__tournamentInfoText = TextManager.GetText("TOURNAMENT_END");
				}
				
				// Writing only on change avoids reassigning the same label text every frame.
				if( lblTournamentRemaining.text.Equals(__tournamentInfoText) == false)
				{
					lblTournamentRemaining.text = __tournamentInfoText;
				}
				
			}
			else
			{
				lblTournamentRemaining.text = TextManager.GetText("JOIN_TOURNAMENT");
			}
			
		}
		
		
		
		// Runs every frame, whether or not the labels changed.
		BRANELORSysUtil.clearNotification();
	}
	
	public void setMileageDelta(double delta)
	{
		this._mileage = this._mileage + delta;
		
		// The double is stored as a float through a string round-trip, so precision beyond float
		// is lost in storage while _mileage keeps the full value.
		SecuredPlayerPrefs.SetFloat( kDF_MILEAGE, float.Parse(this._mileage.ToString()) );
		SecuredPlayerPrefs.Save();
	}
	
	public void setTotalKillDelta(int delta)
	{
		this._totalKill = this._totalKill + delta;
		
		SecuredPlayerPrefs.SetInt( kDF_TOTAL_KILL, this._totalKill );
		SecuredPlayerPrefs.Save();
	}
	
	public int getTotalKill()
	{
		return this._totalKill;
	}
	
	public void setTotalBossKillDelta(int delta)
	{
		this._totalBossKill = this._totalBossKill + delta;
		
		SecuredPlayerPrefs.SetInt( kDF_TOTAL_BOSS_KILL, this._totalBossKill );
		SecuredPlayerPrefs.Save();
	}
	
	public int getTotalBossKill()
	{
		return this._totalBossKill;
	}
	
	public double getMileage()
	{
		return this._mileage;
	}
	
	public void setTournamentEndByRemaingTime(int secRemaining , int t_seq)
	{
		// The end time is computed from OSTimeManager's UTC clock, the same clock Update uses to
		// count down.
		tournamentEndDate = DorroRix.MonoSingletonBase<OSTimeManager>.instance.UTCNow.AddSeconds(secRemaining);
		
		print ("*******  tournament end date is " + tournamentEndDate);
		tournamentSeq = t_seq;
		setTournamentScheduleLocalAlarm();
	}
	
	public void setTournamentEnd(DateTime n , int t_seq)
	{
		if(AppConfig.isSandBox)
			print ("*******  tournament end date is " + n);
		tournamentEndDate = n;
		tournamentSeq = t_seq;
		setTournamentScheduleLocalAlarm();
	}
	
	
	public void setNewTournamentInfoOnce()
	{
		// The flag is keyed by tournamentSeq, so the info is shown once per tournament. It is
		// stored through EPlayerPrefs, not SecuredPlayerPrefs.
		if(EPlayerPrefs.GetInt(kDF_NEW_TOURNAMENT_INFO_ONCE + tournamentSeq.ToString(), 0) == 0)
		{
			showNewTournamentStartedInfo();
			EPlayerPrefs.SetInt(kDF_NEW_TOURNAMENT_INFO_ONCE + tournamentSeq.ToString(), 1);
			EPlayerPrefs.Save();
		}
	}

	public void showNewTournamentStartedInfo()
	{
	}
	
	public void onNewTournamentInfoDialogDidClose(string n)
	{
		// The coach mark follows the closing of the new-tournament dialog.
		showCoachMark();
	}
	
	public void showCoachMark()
	{
		if(true == BRANELORSysUtil.needOpenCoachMark())
		{
			GameObject obj = (GameObject)Instantiate(coachMark);
		}
	}
	
	public void openLastWeekRanking()
	{
	}
	
	
	public void setTournamentScheduleLocalAlarm()
	{
		// Schedules one alarm a day before the end and one at the end. Each alarm's flag is set
		// only after scheduling, so calling again for the same sequence does not schedule it
		// twice. A time that has already passed is not scheduled and leaves its flag at 0.
		DateTime end_local = tournamentEndDate.ToLocalTime();
		DateTime y_remain_local = end_local.AddDays(-1);
		
		if( EPlayerPrefs.GetInt(kDF_TOURNAMENT_ONEDAYLEFT_KEY + tournamentSeq.ToString(), 0) == 0
			&& y_remain_local > DorroRix.MonoSingletonBase<OSTimeManager>.instance.UTCNow )
		{//first alarm
			BRANELORSysUtil.scheduleLocalNotification(AppConfig.kReqCode_GENERAL_NOTI, TextManager.GetText("NOTI_TOURNAMENT_ONEDAY_LEFT") , y_remain_local);
			EPlayerPrefs.SetInt(kDF_TOURNAMENT_ONEDAYLEFT_KEY + tournamentSeq.ToString(), 1);
			EPlayerPrefs.Save();
		}
		if( EPlayerPrefs.GetInt(kDF_TOURNAMENT_NEWSTART_KEY + tournamentSeq.ToString(), 0) == 0
			&& end_local > DorroRix.MonoSingletonBase<OSTimeManager>.instance.UTCNow )
		{//last alarm
			BRANELORSysUtil.scheduleLocalNotification(AppConfig.kReqCode_GENERAL_NOTI , TextManager.GetText("NOTI_TOURNAMENT_NEW_TOURNAMENT_STARTED") , end_local);
			EPlayerPrefs.SetInt(kDF_TOURNAMENT_NEWSTART_KEY + tournamentSeq.ToString(), 1);
			EPlayerPrefs.Save();
		}
	}
	
	/// <summary>
	/// Turns the panel and all its children on or off together.
	/// </summary>
	public void setEnableItemSelectPanel(bool enable) {
		
		
		
		itemSelectPanel.SetActiveRecursively(enable);
		
	}
	
	/// <summary>
	/// Hiding squashes x to 0.00001 and showing restores it to 1. With animation, the scale change
	/// takes 0.1 s through iTween.
	/// </summary>
	public void showFlipPanel(GameObject panel, bool show , bool animation) {
		if(animation == false) {
			if(show) {
				panel.transform.localScale = new Vector3(1, 1, 1);
			} else {
				panel.transform.localScale = new Vector3(0.00001f, 1, 1);
			}
		} else {
			
			if(show) {
				iTween.ScaleTo(panel, iTween.Hash("x", 1, "easetype", "easeInQuad", "time", 0.1));
			} else {
				iTween.ScaleTo(panel, iTween.Hash("x", 0.00001f, "easetype", "easeInQuad", "time", 0.1));
			}
		}
		
	}
	
	public void onItemSelectPanelClose () {
		StartCoroutine(coCloseItemSelect());
	}
	
	/// <summary>
	/// Collapses the main list, waits out its 0.1 s tween, then expands the item panel, so the two
	/// flips never overlap. The start button then springs from half size to full size.
	/// </summary>
	IEnumerator coOpenItemSelect() {
		showFlipPanel(mainListPanel, false, true);
		
		yield return new WaitForSeconds(0.1f);
		
		showFlipPanel(itemSelectPanel, true, true);
		
		
		panel_mode = PANEL_MODE.item;
		//start button animation
		startButton.transform.localScale = new Vector3(0.5f, 0.5f,0.5f);
		iTween.ScaleTo(startButton , iTween.Hash("scale", new Vector3(1f,1f,1f) , "time" , 0.5 , "easetype" , "spring"));
		
		yield return null;
	}
	
	/// <summary>
	/// Mirror of coOpenItemSelect: collapses the item panel first, then restores the main list and
	/// sets the mode back to normal.
	/// </summary>
	IEnumerator coCloseItemSelect() {
		showFlipPanel(itemSelectPanel, false, true);
		
		yield return new WaitForSeconds(0.1f);
		
		showFlipPanel(mainListPanel, true, true);
		
		panel_mode = PANEL_MODE.normal;
		
		
		//start button animation
		startButton.transform.localScale = new Vector3(0.5f, 0.5f,0.5f);
		iTween.ScaleTo(startButton , iTween.Hash("scale", new Vector3(1f,1f,1f) , "time" , 0.5 , "easetype" , "spring"));
		
		yield return null;
	}
	
	/// <summary>
	/// Squashes the main list over 0.3 s and restores it over another 0.3 s, then waits 0.5 s more.
	/// </summary>
	IEnumerator coItemSelectAnimation() {
		iTween.ScaleTo(mainListPanel, iTween.Hash("x", 0, "easetype", "easeInQuad", "time", 0.3));
		yield return new WaitForSeconds(0.3f);
		iTween.ScaleTo(mainListPanel, iTween.Hash("x", 1, "easetype", "easeInQuad", "time", 0.3));
		
		
		yield return new WaitForSeconds(0.5f);
		
	}
	
	/// <summary>
	/// Returns the start button to full scale, for example after its spring animation.
	/// </summary>
	public void doAddHeart() {
		startButton.transform.localScale = new Vector3(1, 1,1);
	}
	
	IEnumerator coMainPanelAnimation() {
		yield return 0;
	}
	
	
	/// <summary>
	/// Spawns cnt hearts at the buy button and flies each one to the heart box in 0.4 s. Launches
	/// are spaced 0.15 s apart. FindWithTag returns null when no tagged object exists, which makes
	/// the position access throw.
	/// </summary>
	IEnumerator coChargeUpAnimation (int cnt) {
		Vector3 movingFrom = GameObject.FindWithTag("TAG_HEART_BUY_BTN").transform.position;
		
		for(int i=0;i<cnt;i++)
		{
			GameObject heart = (GameObject)Instantiate(chargeUpHeartPrefab);
			heart.transform.position = new Vector3(movingFrom.x , movingFrom.y , heart.transform.position.z);
			
			
			Vector3 targetPosition = GameObject.FindWithTag("TAG_HEART_BOX").transform.position;
			
			
			iTween.MoveTo( heart ,
			              iTween.Hash("position" , new Vector3(targetPosition.x , targetPosition.y , heart.transform.position.z) ,
			                         "time" , 0.4f ,
			                         "easetype" , "easeInQuad",
			                         "oncomplete" , "starDidFinishMoving" ) );
			
			yield return new WaitForSeconds(0.15f);
			// The box count rises 0.15 s after each launch, before that heart's 0.4 s flight ends.
			// Three hearts add 3 in total.
			instance.setHeartInBox( instance.getHeartInBox() + 1 );
			
		}
	}
	
	
	public void setMedalIcon(int ranking) {
		
	}
	
	/// <summary>
	/// Reads the current stock, which for thunder_strike may be its default count, and stores one
	/// more.
	/// </summary>
	public void onBuy_Stockable(EquipTag.ITEM_TAG itemTag) {
		int val = get_item_inStockCount(itemTag.ToString());
		set_item_inStockCount(itemTag.ToString(), val + 1);
	}
	
	
	public static int get_item_inStockCount(string item_id)
	{
		// Produces keys such as "DF_ITEM_IN_STOCK_thunder_strike". Stock uses plain PlayerPrefs,
		// unlike the secured counters.
		string item_stockCnt_key = kItem_In_Stock_Key + "_" + item_id;  
		if(item_id.Equals(EquipTag.ITEM_TAG.thunder_strike.ToString()))
		{
			// thunder_strike starts at AppConfig.kThunderStrikeDefaultCount until a value is
			// stored. Other items start at 0.
			int n = PlayerPrefs.GetInt(item_stockCnt_key , AppConfig.kThunderStrikeDefaultCount);
			return n;
		}
		else
		{
			return PlayerPrefs.GetInt(item_stockCnt_key , 0 );
		}
	}
	
	public static void set_item_inStockCount(string item_id, int qty)
	{
		string item_stockCnt_key = kItem_In_Stock_Key + "_" + item_id;
		
		PlayerPrefs.SetInt (item_stockCnt_key, qty);
		PlayerPrefs.Save ();
	}
	
	public string getRankSpriteName(int rank) {
		return s_getRankSpriteName(rank);
	}
	
	public static string s_getRankSpriteName(int rank) {
		// Ranks are clamped to the range 1 to 40 and shifted to a zero-based two-digit name. Rank
		// 7 gives "r_06", and both 0 and 1 give "r_00"; 45 gives "r_39".
		rank = Mathf.Clamp(rank, 1, 40);
		string rankSpriteName = "r_" + (rank - 1 ).ToString ("00");
		
		return rankSpriteName;
	}
	
	public static bool isNoticeRead() {
		// The notice counts as read only while the stored version equals the current noticeVer, so
		// a new version makes it unread again.
		return SecuredPlayerPrefs.GetString("DF_NOTICE_LINK_READ_VER", string.Empty).Equals(GameProgressManager.GetInstance().noticeVer);
	}
	
	public static void setNoticeRead() {
		SecuredPlayerPrefs.SetString("DF_NOTICE_LINK_READ_VER", GameProgressManager.GetInstance().noticeVer);
		SecuredPlayerPrefs.Save ();
	}
	
	
	
	
	
}
