/// <summary>
/// Build settings of the live Android build: no sandbox and no dev or stage server. The settings
/// asset loaded is "DorroRixConfig_" + config_name, and the splash scene is "splash_" + config_name.
/// </summary>
public static class AppConfig
{
	public const string config_name = "live";

	// Build switches.
	public static bool DEV_SERVER_MODE = false;
	public static bool STAGE_SERVER_MODE = false;
	public static bool isSandBox = false;
	public static bool USE_BRANELOR_LEVEL = false;
	public static bool useExpansion = false;
	public static bool overrideMaintenance = false;
	public static bool skipHealthCheck = false;
	public static bool skipRemoteValidation = false;
	public static bool forceUseBuiltinLevel = false;
	public static bool ignoreLevelCache = false;
	public static bool eula_enabled = true;

	public const string IXVOVAN_EULA_DEFAULT_VER = "1";
	public const string PLAYER_PREF_ENC_KEY = "lanlara_player_prefs";
	public const string kGameResultGOName = "GameResult";

	// Server APIs, as paths on the login server.
	public const string IXVOVAN_URL_LOGIN_API = "login.php";
	public const string IXVOVAN_URL_NOTICE_API = "notice.php";
	public const string IXVOVAN_URL_PING = "ping.php";
	public const string IXVOVAN_URL_GET_DATAFILE = "get_datafile.php";
	public const string IXVOVAN_URL_HOME = "home.php";
	public const string IXVOVAN_URL_START_GAME = "start_game.php";
	public const string IXVOVAN_URL_END_GAME = "end_game.php";
	public const string IXVOVAN_URL_END_GAME_SURVIVAL = "end_survival_game.php";
	public const string IXVOVAN_URL_END_GAME_RUN = "end_run_game.php";
	public const string IXVOVAN_URL_SELECT_ITEM = "select_item.php";
	public const string IXVOVAN_URL_BUY = "buy.php";
	public const string IXVOVAN_URL_TRY_TO_UPGRADE = "try_to_upgrade.php";
	public const string IXVOVAN_URL_CONFIRM_UPGRADE = "confirm_upgrade.php";
	public const string IXVOVAN_URL_EXCHANGE = "exchange.php";
	public const string IXVOVAN_URL_ALLOW_RECEIVING_TICEKT = "allow_receiving_tickets.php";
	public const string IXVOVAN_URL_SEND_TICKET = "send_ticket.php";
	public const string IXVOVAN_URL_INVITE = "invite.php";
	public const string IXVOVAN_URL_TRY_TO_PURCHASE = "try_to_purchase.php";
	public const string IXVOVAN_URL_VERIFY_PURCHASE = "verify_purchase.php";
	public const string IXVOVAN_URL_REFUND = "refund.php";
	public const string IXVOVAN_URL_GET_SENT_INVITATIONS = "get_sent_invitations.php";
	public const string IXVOVAN_URL_GET_FRIENDS_INFO = "get_friends_info.php";
	public const string IXVOVAN_URL_GET_MAILBOX = "get_mailbox.php";
	public const string IXVOVAN_URL_ACCEPT_MAIL = "accept_mail.php";
	public const string IXVOVAN_URL_ACCEPT_ALL_MAIL = "accept_all_mails.php";
	public const string IXVOVAN_URL_SPIN_WHEEL = "spin_wheel.php";
	public const string IXVOVAN_URL_RECEIVE_REWARD = "receive_reward.php";
	public const string IXVOVAN_URL_SENDPUSH = "send_push.php";
	public const string IXVOVAN_URL_GetSchoolSidoInfo = "get_school_sido_info.php";
	public const string IXVOVAN_URL_GetSchoolSigunguInfo = "get_school_sigungu_info.php";
	public const string IXVOVAN_URL_GetSchoolInfo = "get_school_info.php";
	public const string IXVOVAN_URL_ADD_SCHOOL = "add_school.php";
	public const string IXVOVAN_URL_GS_LOG = "gs_log.php";

	// Error codes of failures found on the client, shown in SERVER_ERROR_TITLE.
	public const string ERR_REMOTE_FB_AUTH_FAIL = "-901";
	public const string ERR_REMOTE_KAKAO_AUTH_FAIL = "-902";
	public const string ERR_REMOTE_LEVEL_SETUP_FAIL = "-903";

	// Request code of the tournament reminders (local notifications).
	public const int kReqCode_GENERAL_NOTI = 1;

	public const string kScoreFormat = "#,##0";

	// Starting values before the server's own.
	public const int kLevelDefaultValue = 1;
	public const int kCoinsDefaultValue = 0;
	public const int kBillsDefaultValue = 0;
	public const int kThunderStrikeDefaultCount = 3;

	public const int kTicketMax = 5;
	public const int MAX_CHARACTER = 5;
	public const int MAX_PET_INDEX = 4;
	public const int MAX_PET_WEAPON_LEVEL = 10;
	// The gold bar bonus offer shows on every fifth round.
	public const int GoldBarBonusPopupEvery = 5;
	// Life of every unit in a VS battle is multiplied by this.
	public const float kVSModeAllUnitsLifeMod = 2f;

	// Seconds before the same friend can be invited again.
	public const int kInviteIntervalDefault = 30 * 24 * 60 * 60;
	// Minutes a cached friends list and profile are kept.
	public const int kCacheIntervalMaxFBFriendsList = 60;
	public const int kCacheIntervalMaxFBProfile = 24 * 60;
}
