using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// The player's progress and the shop, price, ticket, message and event data the server sends.
/// The remote level sets the shop and message tables; syncResult applies every server answer
/// (user, money, items, team, invitations, ...) and hands each part to its own manager. The
/// progress kept on the device (high score, rounds, play time, read notices) is in PlayerPrefs.
/// </summary>
public class GameProgressManager : MonoBehaviour
{
	/// <summary>
	/// Money a price is paid in. The names are the server's money types; the values start at 1
	/// because price tags index their icons with value - 1.
	/// </summary>
	public enum PRICE_TYPE
	{
		invalid = 0,
		coins = 1,
		bills = 2,
	}

	/// <summary>
	/// The player's props: characters and units (pets). The name prefixes their price lists and
	/// their texts, e.g. "chars_price", "units_NAME_01".
	/// </summary>
	public enum PLAYER_PROP
	{
		chars,
		units,
	}

	/// <summary>
	/// What unlocks a prop; GameStatManager.isUnlocked checks it against a value.
	/// </summary>
	public enum UNLOCK_CONDITION
	{
		none,
		exp,
		highscore,
		invite,
		total_playtime,
	}

	/// <summary>
	/// Kind of an extra skill given for a while (DorroRixSkill).
	/// </summary>
	public enum EXTRA_SKILL_TYPE
	{
	}

	const string kHiScore = "DF_HIGH_SCORE";
	const string kTotalRoundCnt = "DF_TOTAL_ROUND_CNT";
	const string kTotalPlayTime = "DF_TOTAL_PLAY_TIME";
	const string kNoticeRead = "DF_NOTICE_READ_";
	const string kSchoolSelectAsked = "DF_SCHOOL_SELECT_ASKED";

	static GameProgressManager instance;

	public static event Action OnSyncUser;
	public static event Action<InvitationInfo> OnInvitationInfoUpdated;

	#region set by the remote level and the scenes
	public string levelVer;
	public string noticeVer;
	public string noticeBtnLinkUrl;
	public string noticeLinkBtnTitle;
	public bool spin_enabled = true;
	public int spinPrice;
	public Hashtable Messages;
	public Hashtable CaulySquareInfo;
	public Hashtable KakaoMsgTemplates;
	public ArrayList invitePopUpInfo_popup;
	public ArrayList dailyRewardsPopup;
	public Hashtable enable_ticket_present;
	public int guestLoginMaxPlay;
	/// <summary>
	/// Items of the item shop by index: pr_id, price, price_type.
	/// </summary>
	public ArrayList item_price;
	/// <summary>
	/// Skills by index: pr_id, price_type and prices, the price of each level from level 1.
	/// </summary>
	public ArrayList skills_upgrade_price;
	public int VSBattleResultCoinBase_Challenger;
	public int VSBattleResultCoinBase_Challengee;
	/// <summary>
	/// Gold bar products by OS ("android", ...): a list of key, price, qty, event_qty, currency,
	/// report_price.
	/// </summary>
	public Hashtable goldbar;
	public Hashtable goldbar_extra;
	/// <summary>
	/// Ticket packs: products, a list of qty and price_in_bills.
	/// </summary>
	public Hashtable fuel_shop;
	/// <summary>
	/// Coin packs: products, a list of qty and price_in_bills.
	/// </summary>
	public Hashtable coin_shop;
	public Hashtable Event_ribbon;
	public float mailboxPollInterval;
	public int newVsBattleLogCnt;
	public ArrayList Alarm;
	/// <summary>
	/// The player's items by id: "1"/"0" for equipped items, the level for skills and props, and
	/// the selected index for each PLAYER_PROP name.
	/// </summary>
	public Hashtable Items;
	/// <summary>
	/// The notice server's answer: notice (the list), eula and lived_version.
	/// </summary>
	public Hashtable remoteNotice;
	public string GameId;
	public string Round;
	public bool NeedResetGame;
	public bool hasServerError;
	public bool allowTicket;
	#endregion

	#region set by syncResult
	public Hashtable User { get; private set; }
	/// <summary>
	/// chars_price and units_price: by index, pr_id, price_coins, price_bills, unlock_condition,
	/// unlock_value, upgrade_price_type and upgrade_price (level to price).
	/// </summary>
	public Hashtable player_prop_prices { get; private set; }
	public InvitationInfo invitationInfo { get; private set; }
	public int ReputationLevelScore { get; set; }
	public int TicketCount { get; private set; }
	public DateTime NewTicketNextTime { get; private set; }
	/// <summary>
	/// Seconds between two new tickets.
	/// </summary>
	public int NewTicketInterval { get; private set; }
	public bool isBoss { get; private set; }
	#endregion

	public int rankingPositionBeforeGame { get; private set; }
	public int rankingPositionAfterGame { get; private set; }

	int score;
	DateTime gameStartTime;

	public static GameProgressManager GetInstance()
	{
		return instance;
	}

	void Awake()
	{
		instance = this;
		invitationInfo = new InvitationInfo();
		DontDestroyOnLoad(this);
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}

	#region server data

	/// <summary>
	/// Applies a server answer. Each part is optional and goes to its holder: user, user_extra,
	/// money, world, items, inventory_items, inventories, my_team, stage_clear_log,
	/// player_prop_prices, invitations, is_boss, free_gift and free_goldbar.
	/// </summary>
	public void syncResult(Hashtable r)
	{
		if (r == null)
			return;

		Hashtable user = r["user"] as Hashtable;
		if (user != null)
			syncUser(user);

		if (r["user_extra"] is Hashtable && OS_PlayerData.instance != null)
			OS_PlayerData.instance.syncPlayerExtra(r["user_extra"] as Hashtable);

		if (r["money"] is Hashtable && LanteZoManager.instance != null)
			LanteZoManager.instance.syncMoney(r["money"] as Hashtable);

		Hashtable world = r["world"] as Hashtable;
		if (world != null) {
			if (OS_World.instance != null)
				OS_World.instance.syncWorld(world);
			if (world["round"] != null)
				Round = world["round"].ToString();
		}

		if (r["items"] is Hashtable && RemoteLevelLoadManager.instance != null)
			RemoteLevelLoadManager.instance.syncItems(r["items"] as Hashtable);

		if (OS_PlayerData.instance != null) {
			if (r["inventory_items"] is Hashtable)
				OS_PlayerData.instance.syncInventoryItems(r["inventory_items"] as Hashtable);
			if (r["inventories"] is Hashtable)
				OS_PlayerData.instance.syncInventories(r["inventories"] as Hashtable);
		}

		if (r["my_team"] is Hashtable && OS_TeamManager.instance != null)
			OS_TeamManager.instance.syncMyteam(r["my_team"] as Hashtable);

		if (r["stage_clear_log"] is ArrayList && OS_PlayerStageClearLogManager.instance != null)
			OS_PlayerStageClearLogManager.instance.syncData(r["stage_clear_log"] as ArrayList);

		if (r["player_prop_prices"] is Hashtable)
			player_prop_prices = r["player_prop_prices"] as Hashtable;

		Hashtable invitations = r["invitations"] as Hashtable;
		if (invitations != null && invitations["total_invitation_cnt"] != null)
			syncInvitationInfo(invitations);

		if (r["is_boss"] != null)
			isBoss = r["is_boss"].ToString().Equals("1");

		if (r["free_gift"] is Hashtable && OSPlayerFreeGift.instance != null)
			OSPlayerFreeGift.instance.syncData(r);
		if (r["free_goldbar"] is Hashtable && OSPlayerVideoAdsBillsAvailable.instance != null)
			OSPlayerVideoAdsBillsAvailable.instance.syncData(r);
	}

	/// <summary>
	/// The user row: the tickets are the count, the seconds until the next one and the interval.
	/// </summary>
	void syncUser(Hashtable user)
	{
		User = user;

		if (user["allow_send_ticket"] != null)
			allowTicket = user["allow_send_ticket"].ToString().Equals("1");
		if (user["reputation_score"] != null)
			ReputationLevelScore = (int)float.Parse(user["reputation_score"].ToString());

		if (user["tickets"] != null) {
			TicketCount = int.Parse(user["tickets"].ToString());
			NewTicketInterval = int.Parse(user["ticket_interval"].ToString());
			NewTicketNextTime = DorroRix.MonoSingletonBase<OSTimeManager>.instance.UTCNow.AddSeconds(int.Parse(user["next_ticket_after"].ToString()));
			if (LanteZoManager.instance != null)
				LanteZoManager.instance.onSyncTicket();
		}

		if (OS_PlayerData.instance != null)
			OS_PlayerData.instance.syncPlayer(user);

		if (OnSyncUser != null)
			OnSyncUser();
	}

	void syncInvitationInfo(Hashtable invitations)
	{
		invitationInfo.totalInvitationCount = int.Parse(invitations["total_invitation_cnt"].ToString());
		invitationInfo.todayInvitationCount = int.Parse(invitations["today_invitation_cnt"].ToString());
		invitationInfo.maxCntPerDay = int.Parse(invitations["max_cnt_per_day"].ToString());
		invitationInfo.retryPeriod = int.Parse(invitations["retry_period"].ToString());

		if (OnInvitationInfoUpdated != null)
			OnInvitationInfoUpdated(invitationInfo);
	}

	static bool isOn(object flag)
	{
		return flag != null && flag.ToString().Equals("1");
	}

	/// <summary>
	/// A build is live unless it is newer than the notice server's lived_version (a build still in
	/// store review); with no notice data it counts as live.
	/// </summary>
	public bool isLivedVersion()
	{
		if (remoteNotice == null || remoteNotice["lived_version"] == null)
			return true;
		return string.CompareOrdinal(OS_ClientVersion.instance.ClientVersion, remoteNotice["lived_version"].ToString()) <= 0;
	}

	public string eula_html {
		get {
			Hashtable eula = remoteNotice == null ? null : remoteNotice["eula"] as Hashtable;
			return eula == null ? null : eula["html"] as string;
		}
	}

	public bool isGM {
		get { return User != null && isOn(User["is_gm"]); }
	}

	public bool windrunnerRewarded {
		get { return User != null && isOn(User["windrunner_rewarded"]); }
	}

	public bool hasSchool()
	{
		return User != null && User["school_id"] != null && !User["school_id"].ToString().Equals(string.Empty) && !User["school_id"].ToString().Equals("0");
	}

	/// <summary>
	/// A player with no school is asked once on this device.
	/// </summary>
	public bool shouldOpenSchoolSelectWindow()
	{
		if (hasSchool() || PlayerPrefs.GetInt(kSchoolSelectAsked, 0) == 1)
			return false;
		PlayerPrefs.SetInt(kSchoolSelectAsked, 1);
		PlayerPrefs.Save();
		return true;
	}

	public bool shouldShowInviteRewardInfo()
	{
		return RemoteLevelLoadManager.instance.Invitation_reward_enabled;
	}

	/// <summary>
	/// The stat levels of a fighter from the user's stat_upgrades, or null when there are none.
	/// </summary>
	public ArrayList getStatUpgradesForFighter(int fighterIndex)
	{
		ArrayList all = User == null ? null : User["stat_upgrades"] as ArrayList;
		if (all == null || fighterIndex < 0 || fighterIndex >= all.Count)
			return null;
		return all[fighterIndex] as ArrayList;
	}

	public bool IsCaulySquareCloseAdEnabled {
		get { return CaulySquareInfo != null && isOn(CaulySquareInfo["close_ad"]); }
	}

	public bool needOpenCrossPromotionOnGameExit()
	{
		return CaulySquareInfo != null && isOn(CaulySquareInfo["exit_promotion"]);
	}

	public bool needOpenCrossPromotionWindrunner()
	{
		return CaulySquareInfo != null && isOn(CaulySquareInfo["windrunner_promotion"]);
	}

	#endregion

	#region notices

	/// <summary>
	/// The id of the first notice not read yet, or null.
	/// </summary>
	public string getNextNoticeId()
	{
		ArrayList notices = remoteNotice == null ? null : remoteNotice["notice"] as ArrayList;
		if (notices == null)
			return null;
		foreach (Hashtable notice in notices) {
			string id = notice["id"].ToString();
			if (PlayerPrefs.GetInt(kNoticeRead + id, 0) == 0)
				return id;
		}
		return null;
	}

	public Hashtable getNoticeByNoticeId(string noticeId)
	{
		ArrayList notices = remoteNotice == null ? null : remoteNotice["notice"] as ArrayList;
		if (notices == null)
			return null;
		foreach (Hashtable notice in notices) {
			if (notice["id"].ToString().Equals(noticeId))
				return notice;
		}
		return null;
	}

	public void setReadNotice(string noticeId)
	{
		PlayerPrefs.SetInt(kNoticeRead + noticeId, 1);
		PlayerPrefs.Save();
	}

	#endregion

	#region tickets

	public bool isTicketConsumable()
	{
		return TicketCount > 0;
	}

	/// <summary>
	/// Using a ticket from a full stock starts the wait for the next one (tickets above the
	/// maximum are used first, without a wait).
	/// </summary>
	public void consumeTicket()
	{
		if (TicketCount <= 0)
			return;
		if (TicketCount == AppConfig.kTicketMax)
			NewTicketNextTime = DorroRix.MonoSingletonBase<OSTimeManager>.instance.UTCNow.AddSeconds(NewTicketInterval);
		TicketCount--;
		if (LanteZoManager.instance != null)
			LanteZoManager.instance.onSyncTicket();
	}

	/// <summary>
	/// True while the stock is below the maximum and the next ticket is still to come.
	/// </summary>
	public bool needUpdateNewTicketChageRemaingTime()
	{
		return TicketCount < AppConfig.kTicketMax && NewTicketNextTime > DorroRix.MonoSingletonBase<OSTimeManager>.instance.UTCNow;
	}

	/// <summary>
	/// Below the maximum, once the server has sent the recharge interval.
	/// </summary>
	public bool isTicketChargable()
	{
		return NewTicketInterval > 0 && TicketCount < AppConfig.kTicketMax;
	}

	/// <summary>
	/// Adds the ticket that came due; the next one is due one interval after it, so tickets due
	/// while the game was closed come one a frame until the count catches up.
	/// </summary>
	public void onNeedChargeNewTicket()
	{
		TicketCount++;
		NewTicketNextTime = NewTicketNextTime.AddSeconds(NewTicketInterval);
	}

	#endregion

	#region shops

	ArrayList goldbarProducts()
	{
		return goldbar[BRANELORSysUtil.getOS()] as ArrayList;
	}

	Hashtable goldbarProduct(int n)
	{
		return goldbarProducts()[n] as Hashtable;
	}

	public int getGoldBarProductCnt()
	{
		return goldbarProducts().Count;
	}

	public string getGoldBar_ProductKey(int n)
	{
		return goldbarProduct(n)["key"].ToString();
	}

	public string[] getGoldBar_ProductKeys()
	{
		string[] keys = new string[getGoldBarProductCnt()];
		for (int i = 0; i < keys.Length; i++) {
			keys[i] = getGoldBar_ProductKey(i);
		}
		return keys;
	}

	/// <summary>
	/// The store price as shown, e.g. "$0.99".
	/// </summary>
	public string getGoldBar_Price(int n)
	{
		return goldbarProduct(n)["price"].ToString();
	}

	public int getGoldBar_Qty(int n)
	{
		return int.Parse(goldbarProduct(n)["qty"].ToString());
	}

	/// <summary>
	/// Gold bars given on top of the quantity during an event; 0 when there is none.
	/// </summary>
	public int getGoldBar_EventQty(int n)
	{
		object qty = goldbarProduct(n)["event_qty"];
		return qty == null ? 0 : int.Parse(qty.ToString());
	}

	public string getGoldBar_Currency(int n)
	{
		return goldbarProduct(n)["currency"].ToString();
	}

	/// <summary>
	/// The price as a number for the sales reports, e.g. "0.99".
	/// </summary>
	public string getGoldBar_ReportPrice(int n)
	{
		return goldbarProduct(n)["report_price"].ToString();
	}

	static Hashtable shopProduct(Hashtable shop, int n)
	{
		return (shop["products"] as ArrayList)[n] as Hashtable;
	}

	public int getCoinShop_Price(int n)
	{
		return int.Parse(shopProduct(coin_shop, n)["price_in_bills"].ToString());
	}

	public int getCoinShop_Qty(int n)
	{
		return int.Parse(shopProduct(coin_shop, n)["qty"].ToString());
	}

	public int getFuelShop_Price(int n)
	{
		return int.Parse(shopProduct(fuel_shop, n)["price_in_bills"].ToString());
	}

	public int getFuelShop_Qty(int n)
	{
		return int.Parse(shopProduct(fuel_shop, n)["qty"].ToString());
	}

	/// <summary>
	/// The price with its money's name, e.g. "1,500 coins".
	/// </summary>
	public string getPriceText(int price, PRICE_TYPE prty)
	{
		string name = prty == PRICE_TYPE.bills ? "REWARD_NAME_BILLS" : "REWARD_NAME_COIN";
		return string.Format(TextManager.GetText(name), price.ToString(AppConfig.kScoreFormat));
	}

	#endregion

	#region items and skills

	int getItemLevel(string itemId)
	{
		if (Items == null || Items[itemId] == null)
			return 0;
		return int.Parse(Items[itemId].ToString());
	}

	public int getItemPrice(int index)
	{
		return int.Parse((item_price[index] as Hashtable)["price"].ToString());
	}

	/// <summary>
	/// The money of an item or skill; invalid for an index with no price.
	/// </summary>
	public PRICE_TYPE getItemPriceType(UIMCS_CellShopItem.SHOP_ITEM_TYPE itemType, int index)
	{
		ArrayList prices = itemType == UIMCS_CellShopItem.SHOP_ITEM_TYPE.skills ? skills_upgrade_price : item_price;
		if (prices == null || index < 0 || index >= prices.Count)
			return PRICE_TYPE.invalid;
		return BRANELORSysUtil.ToPriceType((prices[index] as Hashtable)["price_type"] as string);
	}

	public bool isItemEquipped(EquipTag.ITEM_TAG itemTag)
	{
		return Items != null && isOn(Items[itemTag.ToString()]);
	}

	public void setItemEquip(EquipTag.ITEM_TAG itemTag)
	{
		if (Items == null)
			Items = new Hashtable();
		Items[itemTag.ToString()] = "1";
	}

	public void setItemUnequip(EquipTag.ITEM_TAG itemTag)
	{
		if (Items == null)
			Items = new Hashtable();
		Items[itemTag.ToString()] = "0";
	}

	public int getSkillLevel(int index)
	{
		return getItemLevel((skills_upgrade_price[index] as Hashtable)["pr_id"].ToString());
	}

	/// <summary>
	/// The price of reaching level (1 for the first upgrade).
	/// </summary>
	public int getSkillUpgradePrice(int index, int level)
	{
		ArrayList prices = (skills_upgrade_price[index] as Hashtable)["prices"] as ArrayList;
		return int.Parse(prices[level - 1].ToString());
	}

	public bool isSkillFullyUpgraded(int index)
	{
		ArrayList prices = (skills_upgrade_price[index] as Hashtable)["prices"] as ArrayList;
		return getSkillLevel(index) >= prices.Count;
	}

	#endregion

	#region player props

	Hashtable getPlayerPropInfo(PLAYER_PROP prop, int index)
	{
		return (player_prop_prices[prop + "_price"] as ArrayList)[index] as Hashtable;
	}

	public string getPlayerPropName(PLAYER_PROP prop, int index)
	{
		return TextManager.GetText(prop.ToString() + "_NAME_" + index.ToString("00"));
	}

	public int getPlayerPropSelectedIndex(PLAYER_PROP prop)
	{
		return getItemLevel(prop.ToString());
	}

	/// <summary>
	/// 0 for a prop the player does not own.
	/// </summary>
	public int getPlayerPropLevelByIndex(PLAYER_PROP prop, int index)
	{
		return getItemLevel(getPlayerPropInfo(prop, index)["pr_id"].ToString());
	}

	public bool isPlayerPropAvailbleByIndex(PLAYER_PROP prop, int index)
	{
		return getPlayerPropLevelByIndex(prop, index) > 0;
	}

	public bool isPlayerPropUnlockedByIndex(PLAYER_PROP prop, int index)
	{
		Hashtable info = getPlayerPropInfo(prop, index);
		UNLOCK_CONDITION condition = (UNLOCK_CONDITION)Enum.Parse(typeof(UNLOCK_CONDITION), info["unlock_condition"].ToString());
		return GameStatManager.instance.isUnlocked(condition, int.Parse(info["unlock_value"].ToString()));
	}

	/// <summary>
	/// Full when upgrade_price has no price for the next level.
	/// </summary>
	public bool isPlayerPropLevelFullByIndex(PLAYER_PROP prop, int index)
	{
		Hashtable upgrades = getPlayerPropInfo(prop, index)["upgrade_price"] as Hashtable;
		return upgrades[(getPlayerPropLevelByIndex(prop, index) + 1).ToString()] == null;
	}

	public int getPlayerPropPriceByIndex(PLAYER_PROP prop, int index, PRICE_TYPE prty)
	{
		return int.Parse(getPlayerPropInfo(prop, index)["price_" + prty].ToString());
	}

	public int getPlayerPropUpgradePriceByIndex(PLAYER_PROP prop, int index, int level)
	{
		Hashtable upgrades = getPlayerPropInfo(prop, index)["upgrade_price"] as Hashtable;
		return int.Parse(upgrades[level.ToString()].ToString());
	}

	public PRICE_TYPE getPlayerPropUpgradePriceTypeByIndex(PLAYER_PROP prop, int index)
	{
		return BRANELORSysUtil.ToPriceType(getPlayerPropInfo(prop, index)["upgrade_price_type"] as string);
	}

	#endregion

	#region game progress

	/// <summary>
	/// Clears the last game's score and ranking before a new game is arranged.
	/// </summary>
	public void onPrepareGame()
	{
		score = 0;
		rankingPositionBeforeGame = 0;
		rankingPositionAfterGame = 0;
	}

	/// <summary>
	/// The server accepted the game: its clock and the player's ranking position start here.
	/// </summary>
	public void onGameWillStart()
	{
		gameStartTime = DorroRix.MonoSingletonBase<OSTimeManager>.instance.UTCNow;
		rankingPositionBeforeGame = getRankingPosition(getHiScore());
		rankingPositionAfterGame = rankingPositionBeforeGame;
	}

	/// <summary>
	/// Counts the round and adds its seconds to the total play time.
	/// </summary>
	public void onGameDidFinish()
	{
		int seconds = (int)(DorroRix.MonoSingletonBase<OSTimeManager>.instance.UTCNow - gameStartTime).TotalSeconds;
		SecuredPlayerPrefs.SetInt(kTotalRoundCnt, TotalRoundCnt + 1);
		SecuredPlayerPrefs.SetInt(kTotalPlayTime, getTotalPlayTime() + Mathf.Max(0, seconds));
		SecuredPlayerPrefs.Save();
	}

	public int TotalRoundCnt {
		get { return SecuredPlayerPrefs.GetInt(kTotalRoundCnt, 0); }
	}

	/// <summary>
	/// Seconds played in all games on this device.
	/// </summary>
	public int getTotalPlayTime()
	{
		return SecuredPlayerPrefs.GetInt(kTotalPlayTime, 0);
	}

	public int getHiScore()
	{
		return SecuredPlayerPrefs.GetInt(kHiScore, 0);
	}

	/// <summary>
	/// The score of the last game.
	/// </summary>
	public int getScore()
	{
		return score;
	}

	/// <summary>
	/// Keeps the game's score; a score above the high score becomes the high score and moves the
	/// player's ranking position.
	/// </summary>
	public bool isHighScoreUpdated(int gameScore)
	{
		score = gameScore;
		if (gameScore <= getHiScore())
			return false;
		SecuredPlayerPrefs.SetInt(kHiScore, gameScore);
		SecuredPlayerPrefs.Save();
		rankingPositionAfterGame = getRankingPosition(gameScore);
		return true;
	}

	public bool isRankingPositionChanged()
	{
		return rankingPositionAfterGame < rankingPositionBeforeGame;
	}

	/// <summary>
	/// Places moved up, e.g. from 5th to 2nd gives 3.
	/// </summary>
	public int getRankingChangedDelta()
	{
		return rankingPositionBeforeGame - rankingPositionAfterGame;
	}

	static int getRankingPosition(int hiScore)
	{
		if (BRANELORLeaderboard.instance == null)
			return 0;
		return BRANELORLeaderboard.instance.getEstimationRankingPosition(hiScore);
	}

	#endregion
}
