/*
 * Builds HTTP request URLs for the game's backend endpoints and runs each request through a
 * retrying coroutine that turns server error codes into dialogs, scene resets or a data reload.
 * Awake registers the single instance, keeps it across scene loads and points every server host at
 * DorroRixSettings.loginServer, so all URL builders share one host. Most builders repeat the same
 * base query (uid, app_id, client version plus get_api_tail, server_hash, d_ver, lang) and, for
 * calls that change state, append a checksum from BRANELORSysUtil.genHash over a "|"-joined seed
 * of uid and the call's own arguments. uid must be set before any builder runs, because it feeds
 * both the query and every seed; clear empties it together with the pending purchase fields. A
 * caller wraps a built URL in an MCSWWW, yields on coRequestWWW, then reads wwwStatus to decide
 * whether to parse the response text.
 */
using UnityEngine;
using System.Collections;
using System.Security.Cryptography;
using System;
using UnityEngine.Advertisements;
using DorroRix;

/// <summary>
/// Singleton MonoBehaviour. The static instance is assigned in Awake. A few members (both
/// verify_purchase overloads and coSendClick) reach their data through instance rather than this,
/// so they rely on that assignment having happened.
/// </summary>
public class BRANELORServerUtil : MonoBehaviour {

    /// <summary>
    /// Reassigned on every Awake, so the most recently awakened copy is the one all static callers
    /// see; any use before the first Awake finds null.
    /// </summary>
    public static BRANELORServerUtil instance;

    /// <summary>
    /// When true, coRequestWWW treats every decoded response as a server error, including valid
    /// ones. This lets the error dialogs be exercised against a working server.
    /// </summary>
    public bool debugTestForError = false;

    public string _notice_server;
    public string _login_server;
    public string _remotelevel_server;
    public string _playstat_server;
    public string _resources_server;
    /// <summary>
    /// Unlike the fields above, this one holds a complete URL, with scheme and check_health.php
    /// path, because Awake builds it that way.
    /// </summary>
    public string _health_check_server;
    public string ServerOfflineInfoUrl;
    
    public string uid { get; set; }
    int retryCnt;
    public string profile_img_url { get; set; }
    public string nickname { get; set; }

    /// <summary>
    /// Pending purchase identifiers. Both getURL_verify_purchase overloads copy them into the query
    /// and into the checksum seed, so they must already be set when a receipt is verified; clear
    /// resets them to empty.
    /// </summary>
    public string try_to_purchase_id = string.Empty;
    public string try_to_purchase_product_name = string.Empty;

    /// <summary>
    /// Dereferenced by showExitConfirm, which toggles this box's GameObject to show or hide the
    /// exit prompt, so it must be assigned before that coroutine runs.
    /// </summary>
    public UIMCSMessageBox exitConfirmMessagebox;

    /// <summary>
    /// Set once the player confirms exit and never reset. After that, showExitConfirm returns at
    /// once, so repeated back presses during the 0.6 s shutdown wait open no new prompt.
    /// </summary>
    private bool isExiting;

    /// <summary>
    /// Resets only the session uid and the pending purchase fields; profile_img_url and nickname
    /// keep their values.
    /// </summary>
    public void clear(){
        uid = String.Empty;
        try_to_purchase_id = string.Empty;
        try_to_purchase_product_name = string.Empty;
    }

    private void Awake() {
        // Instance
        instance = this;
        // Keeps this object alive across scene loads. This matters because the error paths in
        // coRequestWWW load the splash scene while their coroutine is still running on this
        // component.
        DontDestroyOnLoad(this);

        // DorroRixSettings 파일의 값으로 설정
        _login_server = DorroRixSettings.loginServer;
        // Every server field gets the same host, so notice, remote level, play stat and resource
        // calls all go to the login host.
        _notice_server = _login_server;
        _remotelevel_server = _login_server;
        _playstat_server = _login_server;
        _resources_server = _login_server;
        _health_check_server = string.Format("http://{0}/check_health.php", _login_server);
    }

    /// <summary>
    /// 라이브 모드인지
    /// </summary>
    /// <returns>The live mode.</returns>
    public static bool isLiveMode(){
        // Live mode is simply the negation of AppConfig.DEV_SERVER_MODE; nothing else is
        // consulted.
        return ! AppConfig.DEV_SERVER_MODE;
    }

    /// <summary>
    /// Gets the community UI URL.
    /// </summary>
    /// <returns>The community UI URL.</returns>
    public string get_community_web_url() {
        // The entry is read at call time from RemoteLevelLoadManager's WebURL table. The as-cast
        // yields null when the stored value is not a string.
        return RemoteLevelLoadManager.instance.WebURL["community"] as string;
    }

    /// <summary>
    /// Gets the event board URL.
    /// </summary>
    /// <returns>The event board URL.</returns>
    public string get_event_bbs_web_url() {
        return RemoteLevelLoadManager.instance.WebURL["event"] as string;
    }

    /// <summary>
    /// Gets the customer service URL.
    /// </summary>
    /// <returns>The customer service URL.</returns>
    public string get_cs_web_url() {
        // Fills the "__UID__" token in the stored template with the active session's uid. The "cs"
        // entry must be present and be a string, because Replace is called directly on the cast
        // result.
        return (RemoteLevelLoadManager.instance.WebURL["cs"] as string)
            .Replace("__UID__", DorroRix.MonoSingletonBase<OS_LoginManager>.instance.activeSession.uid);
    }

    /// <summary>
    /// Gets the URL Of playstat server
    /// </summary>
    /// <returns>the URL Of playstat server</returns>
    public string get_url_playstat_server() {
        return _playstat_server;
    }

    /// <summary>
    /// The returned letter is appended straight after ClientVersion in every ver parameter and in
    /// getURL_receive_reward's seed. For example, version "1.2.0" is sent as "1.2.0a".
    /// </summary>
    public string get_api_tail() {
        string tail = "a";
        return tail;
    }

    /// <summary>
    /// Gets url for health check
    /// </summary>
    /// <returns>the url for health check</returns>
    public string getURL_health_check() {
        return _health_check_server;
    }

    public string getURL_ping() {
        // Unlike most builders, the ping URL carries no query string, only the host and the
        // AppConfig ping path.
        string url = "http://" + _notice_server + "/" + AppConfig.IXVOVAN_URL_PING;
        return url;
    }

//  URL for checking Notice 
    public string getURL_check_notice() {
        // The trailing "r" parameter is a fresh UnityEngine.Random value on every call, so two
        // successive notice checks produce different URL text.
        string url = "http://" + _notice_server + "/" + AppConfig.IXVOVAN_URL_NOTICE_API + "?uid=" + uid + "&app_id=" + DorroRixSettings.config.app_id + "&ver=" + OS_ClientVersion.instance.ClientVersion + get_api_tail() + "&d_ver=" + RemoteLevelLoadManager.instance.dataVer + "&lang=" + BRANELORSysUtil.getISOSysLang() + "&r=" + UnityEngine.Random.value.ToString();
        return url;
    }




// -------------------- Server URLs ---------------------

// URL for Login API.

    public string getURL_login(bool isGuest, string migration_guest_id, string migration_mode) {
        // The device's unique identifier is URL-escaped and sent as rejoin_check alongside the
        // login fields.
        string keyStr = SystemInfo.deviceUniqueIdentifier;
        string is_g = isGuest ? "1" : "0";
    	// A null migration guest id becomes an empty string, so the guest_id pair is still passed
    	// to OSURL.
    	string mgid = migration_guest_id != null ? migration_guest_id : string.Empty;
        // OSURL.addInfo takes alternating name and value arguments, and getURL with the endpoint
        // path yields the final URL. Name and profile URL are encrypted first and escaped
        // afterwards, so whatever characters Encrypt returns survive as query text. The push
        // token, guest_id and migration_mode are passed as they are.
        string url = OSURL.addInfo(
            "model", WWW.EscapeURL(SystemInfo.deviceModel), 
            "token", PushUtil.getPushToken(), 
            "os_ver", WWW.EscapeURL(BRANELORSysUtil.getOSVer()), 
            "nick_name", WWW.EscapeURL(BRANELORCryptography.Encrypt(DorroRix.MonoSingletonBase<OS_LoginManager>.instance.activeSession.name )), 
            "thumb_url", WWW.EscapeURL(BRANELORCryptography.Encrypt(DorroRix.MonoSingletonBase<OS_LoginManager>.instance.activeSession.profileUrl )), 
            "is_guest", is_g,
            "guest_id", mgid,
            "migration_mode", migration_mode,
            "rejoin_check", WWW.EscapeURL(keyStr)
        ).getURL(AppConfig.IXVOVAN_URL_LOGIN_API);
        return url;
    }


//  URL for getting remote level (Game Data)

    public string getURL_remote_level(string p_ver) {
        // With USE_BRANELOR_LEVEL set, the bare configured host string is returned, with no
        // scheme, path or query attached.
        if( AppConfig.USE_BRANELOR_LEVEL ) {
            return _remotelevel_server;
        }

        // Standard base query plus an empty "target" parameter and a random "r" value, so each
        // call yields different URL text.
        string url = "http://" + _login_server + "/" + AppConfig.IXVOVAN_URL_GET_DATAFILE + "?uid=" + uid + "&app_id=" + DorroRixSettings.config.app_id + "&ver=" + OS_ClientVersion.instance.ClientVersion + get_api_tail() + "&d_ver=" + RemoteLevelLoadManager.instance.dataVer + "&lang=" + BRANELORSysUtil.getISOSysLang() + "&target=" + "&r=" + UnityEngine.Random.value.ToString();

        return url;
    }
    
    public string getURL_resources() {
        return _resources_server;
    }

// URL for statistics


    public string getURL_click(string click_code) {
        // The checksum seed is uid, the literal "click" and the code, for example uid "42" and
        // code "banner" hash "42|click|banner".
        string cks = BRANELORSysUtil.genHash(uid + "|click|" + click_code);

        // server_hash carries RemoteLevelLoadManager.IxvovanApiServer as it is; nothing is hashed
        // for it here. click_code goes into the query unescaped.
        string url = "http://" + _login_server + "/click.php?server_hash=" + RemoteLevelLoadManager.instance.IxvovanApiServer + "&uid=" + uid + "&app_id=" + DorroRixSettings.config.app_id + "&ver=" + OS_ClientVersion.instance.ClientVersion + get_api_tail() + "&d_ver=" + RemoteLevelLoadManager.instance.dataVer + "&click_code=" + click_code + "&lang=" + BRANELORSysUtil.getISOSysLang() + "&cks=" + cks;
        return url;
    }
    
    /// <summary>
    /// Only server_hash, d_ver and lang are added here; qry is appended raw right after the lang
    /// value. It therefore has to begin with "&amp;" and supply any other parameters the endpoint
    /// needs.
    /// </summary>
    public string getURL_get_friends_info(string qry) {
        string url =
            "http://" + _login_server + "/" + AppConfig.IXVOVAN_URL_GET_FRIENDS_INFO + "?server_hash=" + RemoteLevelLoadManager.instance.IxvovanApiServer + "&d_ver=" + RemoteLevelLoadManager.instance.dataVer +
                 "&lang=" + BRANELORSysUtil.getISOSysLang() +  qry;
        return url;
    }
// URL for Home API.

    public string getURL_home() {
        // The value from GameUtil.UnixTimeNow is sent as "now" and is also part of the checksum
        // seed uid|home|now, so the checksum changes whenever that value changes.
        string now = GameUtil.UnixTimeNow().ToString ();

        string mysekret = BRANELORSysUtil.genHash(uid + "|home|" + now);
        BRANELORSysUtil.p("key: " + mysekret);
        string url = "http://" + _login_server + "/" + AppConfig.IXVOVAN_URL_HOME + "?uid=" + uid + "&app_id=" + DorroRixSettings.config.app_id + "&ver=" + OS_ClientVersion.instance.ClientVersion + get_api_tail() + "&server_hash=" + RemoteLevelLoadManager.instance.IxvovanApiServer + "&d_ver=" + RemoteLevelLoadManager.instance.dataVer + "&lang=" + BRANELORSysUtil.getISOSysLang() + "&now=" + now + "&checksum=" + mysekret;
        return url;
    }



// URL for Game Start API.

    public string getURL_start_game() {
        // help_uid stays empty unless OS_RequestCommander is set to create a helper on game start.
        // In that case helperUser must be non-null.
        string help_uid = string.Empty;
        if( OS_RequestCommander.instance.createOnGameStart ) {
            help_uid = OS_RequestCommander.instance.helperUser.uid;
        }
        // The seed always ends with "|" followed by help_uid, even when help_uid is empty, so the
        // same shape is hashed in both cases.
        string cks = BRANELORSysUtil.genHash(uid + "|start_game|" + help_uid);
        string url = "http://" + _login_server + "/" + AppConfig.IXVOVAN_URL_START_GAME + "?uid=" + uid + "&app_id=" + DorroRixSettings.config.app_id + "&ver=" + OS_ClientVersion.instance.ClientVersion + get_api_tail() + "&server_hash=" + RemoteLevelLoadManager.instance.IxvovanApiServer + "&d_ver=" + RemoteLevelLoadManager.instance.dataVer + "&lang=" + BRANELORSysUtil.getISOSysLang() + "&help_uid=" + help_uid +
            "&cks=" + cks;
        return url;
    }

// URL for Game End API.

    public string getURL_end_game(string qry) {
        // qry is appended after lang exactly as given, so the caller supplies the leading "&" and
        // any result fields. The three end-game builders below follow the same pattern with
        // different paths.
        string url = "http://" + _login_server + "/" + AppConfig.IXVOVAN_URL_END_GAME + "?uid=" + uid + "&app_id=" + DorroRixSettings.config.app_id + "&ver=" + OS_ClientVersion.instance.ClientVersion + get_api_tail() +
            "&server_hash=" + RemoteLevelLoadManager.instance.IxvovanApiServer + "&d_ver=" + RemoteLevelLoadManager.instance.dataVer + "&lang=" + BRANELORSysUtil.getISOSysLang() + qry;
        return url;
    }

    public string getURL_end_survival_game(string qry) {
        string url = "http://" + _login_server + "/" + AppConfig.IXVOVAN_URL_END_GAME_SURVIVAL + "?uid=" + uid + "&app_id=" + DorroRixSettings.config.app_id + "&ver=" + OS_ClientVersion.instance.ClientVersion + get_api_tail() +
            "&server_hash=" + RemoteLevelLoadManager.instance.IxvovanApiServer + "&d_ver=" + RemoteLevelLoadManager.instance.dataVer + "&lang=" + BRANELORSysUtil.getISOSysLang() + qry;
        return url;
    }

    public string getURL_end_run_game(string qry) {
        string url = "http://" + _login_server + "/" + AppConfig.IXVOVAN_URL_END_GAME_RUN + "?uid=" + uid + "&app_id=" + DorroRixSettings.config.app_id + "&ver=" + OS_ClientVersion.instance.ClientVersion + get_api_tail() +
            "&server_hash=" + RemoteLevelLoadManager.instance.IxvovanApiServer + "&d_ver=" + RemoteLevelLoadManager.instance.dataVer + "&lang=" + BRANELORSysUtil.getISOSysLang() + qry;
        return url;
    }

    /// <summary>
    /// Same layout as the other end-game builders, but the path is the literal end_vs_game.php
    /// rather than an AppConfig constant.
    /// </summary>
    public string getURL_end_vs_game(string qry) {
        string url = "http://" + _login_server + "/end_vs_game.php?uid=" + uid + "&app_id=" + DorroRixSettings.config.app_id + "&ver=" + OS_ClientVersion.instance.ClientVersion + get_api_tail() +
            "&server_hash=" + RemoteLevelLoadManager.instance.IxvovanApiServer + "&d_ver=" + RemoteLevelLoadManager.instance.dataVer + "&lang=" + BRANELORSysUtil.getISOSysLang() + qry;
        return url;
    }

    // GAME


// URL for selecting items.
    public string getURL_item_select(string item_qry) {
        // item_qry is concatenated after lang untouched, so it must start with "&" and already be
        // escaped if needed.
        string url = "http://" + _login_server + "/" + AppConfig.IXVOVAN_URL_SELECT_ITEM + "?uid=" + uid + "&app_id=" + DorroRixSettings.config.app_id + "&ver=" + OS_ClientVersion.instance.ClientVersion + get_api_tail() + "&server_hash=" + RemoteLevelLoadManager.instance.IxvovanApiServer + "&d_ver=" + RemoteLevelLoadManager.instance.dataVer + "&lang=" + BRANELORSysUtil.getISOSysLang() + item_qry;
        return url;
    }
    
// URL for buying upgrade with Gold

    [Obsolete("Use OSURL call instead")]
    public string getURL_buy_upgrade(string item_id, int qty) {
        // The seed is uid|buy|item|qty, for example "42|buy|sword|3". The instructor, commander
        // coupon and team slot builders hash exactly the same shape and differ only in the PHP
        // path.
        string cks = BRANELORSysUtil.genHash(uid + "|buy|" + item_id + "|" + qty.ToString());

        string url = "http://" + _login_server + "/buy_upgrade.php?uid=" + uid + "&app_id=" + DorroRixSettings.config.app_id + "&ver=" + OS_ClientVersion.instance.ClientVersion + get_api_tail() + "&server_hash=" + RemoteLevelLoadManager.instance.IxvovanApiServer + "&d_ver=" + RemoteLevelLoadManager.instance.dataVer + "&lang=" + BRANELORSysUtil.getISOSysLang() + "&item_id=" + item_id + "&count=" + qty.ToString() + "&cks=" + cks;
        return url;
    }

    // URL for buying instructor with Gold
    public string getURL_buy_instructor(string item_id, int qty) {
        // Same seed shape as getURL_buy_upgrade; the request reaches buy_instructor.php instead.
        string cks = BRANELORSysUtil.genHash(uid + "|buy|" + item_id + "|" + qty.ToString());

        string url = "http://" + _login_server + "/buy_instructor.php?uid=" + uid + "&app_id=" + DorroRixSettings.config.app_id + "&ver=" + OS_ClientVersion.instance.ClientVersion + get_api_tail() + "&server_hash=" + RemoteLevelLoadManager.instance.IxvovanApiServer + "&d_ver=" + RemoteLevelLoadManager.instance.dataVer + "&lang=" + BRANELORSysUtil.getISOSysLang() + "&item_id=" + item_id + "&count=" + qty.ToString() + "&cks=" + cks;
        return url;
    }

    // URL for buying commander coupon with Gold
    public string getURL_buy_commander_coupon(string item_id, int qty) {
        // Same seed shape again; the request reaches buy_commander_coupon.php with item_id and
        // count.
        string cks = BRANELORSysUtil.genHash(uid + "|buy|" + item_id + "|" + qty.ToString());

        string url = "http://" + _login_server + "/buy_commander_coupon.php?uid=" + uid + "&app_id=" + DorroRixSettings.config.app_id + "&ver=" + OS_ClientVersion.instance.ClientVersion + get_api_tail() + "&server_hash=" + RemoteLevelLoadManager.instance.IxvovanApiServer + "&d_ver=" + RemoteLevelLoadManager.instance.dataVer + "&lang=" + BRANELORSysUtil.getISOSysLang() + "&item_id=" + item_id + "&count=" + qty.ToString() + "&cks=" + cks;
        return url;
    }

// URL for buying commander with Gold

    public string getURL_buy_commander() {
        // In case of gacha, backward way will be more convenient (just knowing item_id)
        string comm1 = string.Empty;
        // This parameterless overload sends empty comm1, comm2 and item_id, and computes its
        // checksum over those same empty fields.
        string comm2 = string.Empty;
        string item_id = string.Empty;
        string cks = BRANELORSysUtil.genHash(uid + "|buy_commander|" + comm1 + "|" + comm2 + "|" + item_id);
        string url = "http://" + _login_server + "/buy_commander.php?uid=" + uid + "&app_id=" + DorroRixSettings.config.app_id + "&ver=" + OS_ClientVersion.instance.ClientVersion + get_api_tail() + "&server_hash=" + RemoteLevelLoadManager.instance.IxvovanApiServer + "&d_ver=" + RemoteLevelLoadManager.instance.dataVer + "&lang=" + BRANELORSysUtil.getISOSysLang() + "&comm1=" + comm1 + "&comm2=" + comm2 + "&item_id=" + item_id + "&cks=" + cks;
        return url;
    }

    public string getURL_get_reward_vs_battle_log(string log_id) {
        // The seed is uid|reward_vs_battle_log|log_id, and log_id also goes into the query
        // unescaped.
        string cks = BRANELORSysUtil.genHash(uid + "|reward_vs_battle_log|" + log_id);

        string url = "http://" + _login_server + "/get_reward_vs_battle_log.php?uid=" + uid + "&app_id=" + DorroRixSettings.config.app_id + "&ver=" + OS_ClientVersion.instance.ClientVersion + get_api_tail() +
            "&server_hash=" + RemoteLevelLoadManager.instance.IxvovanApiServer + "&d_ver=" + RemoteLevelLoadManager.instance.dataVer + "&lang=" + BRANELORSysUtil.getISOSysLang() + "&log_id=" + log_id +
                "&cks=" + cks;
        return url;
    }

    public string getURL_get_stage_clear_reward(string game_id) {
        // Built with OSURL rather than string concatenation, from the given game id and the active
        // level's Level_id. activeLevelInfo must be set when this is called.
        string url = OSURL.addInfo("game_id", game_id, "level_id", OS_LevelResourceManager.instance.activeLevelInfo.Level_id)
        .getURL("get_stage_clear_reward");
        return url;
    }
    public string getURL_buy_commander(ArrayList gacha_commander, string item_id) {
        // In case of gacha, backward way will be more convenient (just knowing item_id)
        string comm1 = gacha_commander[1].ToString();
        // Reads list indices 1 and 2 and skips index 0, so gacha_commander needs at least three
        // elements. Both values are ToString'd into the query and the seed.
        string comm2 = gacha_commander[2].ToString();
        string cks = BRANELORSysUtil.genHash(uid + "|buy_commander|" + comm1 + "|" + comm2 + "|" + item_id);
        string url = "http://" + _login_server + "/buy_commander.php?uid=" + uid + "&app_id=" + DorroRixSettings.config.app_id + "&ver=" + OS_ClientVersion.instance.ClientVersion + get_api_tail() +
            "&server_hash=" + RemoteLevelLoadManager.instance.IxvovanApiServer + "&d_ver=" + RemoteLevelLoadManager.instance.dataVer + 
            "&lang=" + BRANELORSysUtil.getISOSysLang() + "&comm1=" + comm1 + "&comm2=" + comm2 + "&item_id=" + item_id + "&cks=" + cks;
        return url;
    }
    
// URL for buying team slot with Gold

    public string getURL_buy_team_slot(string item_id, int qty) {
        // Same uid|buy|item|qty seed as the other gold purchases; only the path buy_team_slot.php
        // differs.
        string cks = BRANELORSysUtil.genHash(uid + "|buy|" + item_id + "|" + qty.ToString());

        string url = "http://" + _login_server + "/buy_team_slot.php?uid=" + uid + "&app_id=" + DorroRixSettings.config.app_id + "&ver=" + OS_ClientVersion.instance.ClientVersion + get_api_tail() + "&server_hash=" + RemoteLevelLoadManager.instance.IxvovanApiServer + "&d_ver=" + RemoteLevelLoadManager.instance.dataVer + "&lang=" + BRANELORSysUtil.getISOSysLang() + "&item_id=" + item_id + "&count=" + qty.ToString() + "&cks=" + cks;
        return url;
    }

// URL for syncing team

    public string getURL_sync_team(string team_json_str) {
        // The checksum covers the raw JSON, while the team parameter carries the URL-escaped form.
        // Whenever the JSON contains reserved characters, the hashed text and the sent text
        // therefore differ.
        string cks = BRANELORSysUtil.genHash(uid + "|sync_team|" + team_json_str);

        string url = "http://" + _login_server + "/sync_team.php?uid=" + uid + "&app_id=" + DorroRixSettings.config.app_id + "&ver=" + OS_ClientVersion.instance.ClientVersion + get_api_tail() + "&server_hash=" + RemoteLevelLoadManager.instance.IxvovanApiServer + "&d_ver=" + RemoteLevelLoadManager.instance.dataVer + "&lang=" + BRANELORSysUtil.getISOSysLang() + "&team=" + WWW.EscapeURL(team_json_str) + "&cks=" + cks;
        return url;
    }

// URL for unlocking with Gold

    public string getURL_buy_unlock(string item_id, int qty) {
        // The action tag in the seed is "unlock", for example "42|unlock|gate|1", and the count
        // goes into the query as count.
        string cks = BRANELORSysUtil.genHash(uid + "|unlock|" + item_id + "|" + qty.ToString());

        string url = "http://" + _login_server + "/buy_unlock.php?uid=" + uid + "&app_id=" + DorroRixSettings.config.app_id + "&ver=" + OS_ClientVersion.instance.ClientVersion + get_api_tail() + "&server_hash=" + RemoteLevelLoadManager.instance.IxvovanApiServer + "&d_ver=" + RemoteLevelLoadManager.instance.dataVer + "&lang=" + BRANELORSysUtil.getISOSysLang() + "&item_id=" + item_id + "&count=" + qty.ToString() + "&cks=" + cks;
        return url;
    }

    //	URL for completing the upgrade quickly with Gold
    public string getURL_complete_upgrade(string item_id, int qty) {
        // The action tag in the seed is "complete"; everything else mirrors the unlock builder.
        string cks = BRANELORSysUtil.genHash(uid + "|complete|" + item_id + "|" + qty.ToString());

        string url = "http://" + _login_server + "/complete_upgrade.php?uid=" + uid + "&app_id=" + DorroRixSettings.config.app_id + "&ver=" + OS_ClientVersion.instance.ClientVersion + get_api_tail() + "&server_hash=" + RemoteLevelLoadManager.instance.IxvovanApiServer + "&d_ver=" + RemoteLevelLoadManager.instance.dataVer + "&lang=" + BRANELORSysUtil.getISOSysLang() + "&item_id=" + item_id + "&count=" + qty.ToString() + "&cks=" + cks;
        return url;
    }

// URL for unlocking / buying with Gold

    public string getURL_buy(string item_id, int qty, GameProgressManager.PRICE_TYPE prty) {
        // This seed has no action tag: it is uid|item|price type|qty, where the price type is the
        // enum member's name from ToString. The same name is sent as money_type.
        string cks = BRANELORSysUtil.genHash(uid + "|" + item_id + "|" + prty.ToString() + "|" + qty.ToString());

        string url = "http://" + _login_server + "/" + AppConfig.IXVOVAN_URL_BUY
            + "?uid=" + uid + "&app_id=" + DorroRixSettings.config.app_id + "&ver=" + OS_ClientVersion.instance.ClientVersion + get_api_tail() + "&server_hash=" + RemoteLevelLoadManager.instance.IxvovanApiServer + "&d_ver=" + RemoteLevelLoadManager.instance.dataVer + "&lang=" + BRANELORSysUtil.getISOSysLang() + "&item_id=" + item_id + "&money_type=" + prty.ToString() + "&count=" + qty.ToString() + "&cks=" + cks;
        return url;
    }

// URL for trying to upgrade

    public string getURL_try_to_upgrade(string fid, string item_id) {

        // fid is sent as upgrade_item_id and item_id as consume_item_id, so the argument order
        // matters. No checksum is attached.
        string url = "http://" + _login_server + "/" + AppConfig.IXVOVAN_URL_TRY_TO_UPGRADE + "?uid=" + uid + "&app_id=" + DorroRixSettings.config.app_id + "&ver=" + OS_ClientVersion.instance.ClientVersion + get_api_tail() + "&server_hash=" + RemoteLevelLoadManager.instance.IxvovanApiServer + "&d_ver=" + RemoteLevelLoadManager.instance.dataVer + "&lang=" + BRANELORSysUtil.getISOSysLang() + "&upgrade_item_id=" + fid + "&consume_item_id=" + item_id;
        return url;
    }

// URL for confirming upgrade

    public string getURL_confirm_upgrade(string fid, string skill, int skill_level, int replace) {

        // The replace argument is sent as the confirm parameter in its integer form, and
        // skill_level is also sent as a number.
        string url = "http://" + _login_server + "/" + AppConfig.IXVOVAN_URL_CONFIRM_UPGRADE + "?uid=" + uid + "&app_id=" + DorroRixSettings.config.app_id + "&ver=" + OS_ClientVersion.instance.ClientVersion + get_api_tail() + "&server_hash=" + RemoteLevelLoadManager.instance.IxvovanApiServer + "&d_ver=" + RemoteLevelLoadManager.instance.dataVer + "&lang=" + BRANELORSysUtil.getISOSysLang() + "&upgrade_item_id=" + fid + "&skill_type=" + skill + "&skill_level=" + skill_level + "&confirm=" + replace;
        return url;
    }

// URL for Exchange Api
    public string getURL_exchange(GameProgressManager.PRICE_TYPE exfrom, GameProgressManager.PRICE_TYPE exto, int fromQty, int toQty) {

        // Each side is encoded as quantity, underscore, enum member name. For example, fromQty 100
        // with a member named gem gives from=100_gem.
        string url = "http://" + _login_server + "/" + AppConfig.IXVOVAN_URL_EXCHANGE + "?uid=" + uid + "&app_id=" + DorroRixSettings.config.app_id + "&ver=" + OS_ClientVersion.instance.ClientVersion + get_api_tail() + "&server_hash=" + RemoteLevelLoadManager.instance.IxvovanApiServer + "&d_ver=" + RemoteLevelLoadManager.instance.dataVer + "&lang=" + BRANELORSysUtil.getISOSysLang() + "&from=" + fromQty.ToString() + "_" + exfrom.ToString() + "&to=" + toQty.ToString() + "_" + exto.ToString();
        return url;
    }
    public string getURL_exchange_to_tickets(GameProgressManager.PRICE_TYPE exfrom, int fromQty, int toQty) {

        // Same exchange endpoint, but the target side uses the literal "tickets" where
        // getURL_exchange puts an enum name.
        string url = "http://" + _login_server + "/" + AppConfig.IXVOVAN_URL_EXCHANGE + "?uid=" + uid + "&app_id=" + DorroRixSettings.config.app_id + "&ver=" + OS_ClientVersion.instance.ClientVersion + get_api_tail() + "&server_hash=" + RemoteLevelLoadManager.instance.IxvovanApiServer + "&d_ver=" + RemoteLevelLoadManager.instance.dataVer + "&lang=" + BRANELORSysUtil.getISOSysLang() + "&from=" + fromQty.ToString() + "_" + exfrom.ToString() + "&to=" + toQty.ToString() + "_" + "tickets";
        return url;
    }

    // URL for allow to send tickets Api
    public string getURL_allow_receiving_tickets(bool allow) {

        // The bool is sent as "1" or "0".
        string url = "http://" + _login_server + "/" + AppConfig.IXVOVAN_URL_ALLOW_RECEIVING_TICEKT + "?uid=" + uid + "&app_id=" + DorroRixSettings.config.app_id + "&ver=" + OS_ClientVersion.instance.ClientVersion + get_api_tail() + "&server_hash=" + RemoteLevelLoadManager.instance.IxvovanApiServer + "&d_ver=" + RemoteLevelLoadManager.instance.dataVer + "&lang=" + BRANELORSysUtil.getISOSysLang() + "&allow=" + (allow ? "1" : "0");
        return url;
    }

    // URL for sending Tickets Api
    public string getURL_send_ticket(string to_id) {

        // to_id is appended as to_user_id unescaped; no checksum is attached.
        string url = "http://" + _login_server + "/" + AppConfig.IXVOVAN_URL_SEND_TICKET + "?uid=" + uid + "&app_id=" + DorroRixSettings.config.app_id + "&ver=" + OS_ClientVersion.instance.ClientVersion + get_api_tail() + "&server_hash=" + RemoteLevelLoadManager.instance.IxvovanApiServer + "&d_ver=" + RemoteLevelLoadManager.instance.dataVer + "&lang=" + BRANELORSysUtil.getISOSysLang() + "&to_user_id=" + to_id;
        return url;
    }

    // URL for inviting users
    public string getURL_invite(string to_id) {

        // The reward category is read at call time and sent both as the reward parameter and
        // inside the seed uid|invite|to_id|reward.
        string reward = RemoteLevelLoadManager.instance.InvitationRewardCategory;

        string chk_base = uid + "|invite|" + to_id + "|" +  reward;

        string chk = BRANELORSysUtil.genHash(chk_base);

        // This endpoint receives its checksum under the name chk, not cks.
        string url = "http://" + _login_server + "/" + AppConfig.IXVOVAN_URL_INVITE + "?uid=" + uid + "&app_id=" + DorroRixSettings.config.app_id + "&ver=" + OS_ClientVersion.instance.ClientVersion + get_api_tail() + "&server_hash=" + RemoteLevelLoadManager.instance.IxvovanApiServer + "&d_ver=" + RemoteLevelLoadManager.instance.dataVer + "&lang=" + BRANELORSysUtil.getISOSysLang() + "&invited_user_id=" + to_id + "&reward=" + reward + "&chk=" + chk;
        return url;
    }

    // URL for try to purchase
    public string getURL_try_to_purchase(string pr_id){
        string os = string.Empty;
        // os is always "android" here, whatever the running platform.
        os = "android";
        string url = "http://" + _login_server + "/" + AppConfig.IXVOVAN_URL_TRY_TO_PURCHASE + "?uid=" + uid + "&app_id=" + DorroRixSettings.config.app_id + "&ver=" + OS_ClientVersion.instance.ClientVersion + get_api_tail() + "&server_hash=" + RemoteLevelLoadManager.instance.IxvovanApiServer + "&d_ver=" + RemoteLevelLoadManager.instance.dataVer + "&lang=" + BRANELORSysUtil.getISOSysLang() + "&pr_id=" + pr_id + "&os=" + os;
        return url;
    }

    // URL for Delete Account
    public string getURL_delete_account(){
        // Identifies the request by the device's unique identifier alone, through OSURL and the
        // delete_account endpoint.
        return DorroRix.OSURL.addInfo(
            "device", SystemInfo.deviceUniqueIdentifier
        ).getURL("delete_account");
    }

    // URL for verify_purchase with iOS
    public string getURL_verify_purchase(string base64receipt, bool isSandbox){
        // The iOS overload, chosen by its bool second parameter. The seed order is
        // uid|purchase_id|product name|receipt|sandbox flag.
        string os = "ios";
        string seed = uid +
            "|" + BRANELORServerUtil.instance.try_to_purchase_id +
            "|" + BRANELORServerUtil.instance.try_to_purchase_product_name + 
            "|" + base64receipt + "|" + (isSandbox ? "1" : "0");
        print ("seed:" + seed);
        string chk = BRANELORSysUtil.genHash(seed);
        // The receipt is appended as given, so it must already be URL-safe. is_lived_ver comes
        // after the seed fields and is not covered by chk.
        string url = "http://" + _login_server + "/" + AppConfig.IXVOVAN_URL_VERIFY_PURCHASE + "?uid=" + uid + "&app_id=" + DorroRixSettings.config.app_id + "&ver=" + OS_ClientVersion.instance.ClientVersion + get_api_tail() + "&server_hash=" + RemoteLevelLoadManager.instance.IxvovanApiServer + "&d_ver=" + RemoteLevelLoadManager.instance.dataVer + "&lang=" + BRANELORSysUtil.getISOSysLang() +
            "&os=" + os + "&purchase_id=" + BRANELORServerUtil.instance.try_to_purchase_id + "&pr_id=" + BRANELORServerUtil.instance.try_to_purchase_product_name
                + "&receipt=" + base64receipt + "&sandbox=" + (isSandbox ? "1" : "0") + "&is_lived_ver=" + (GameProgressManager.GetInstance().isLivedVersion() ? "1" : "0") + "&chk=" + chk;
        return url;
    }

    // URL for verify_purchase with Android
    public string getURL_verify_purchase(string signedData, string signature){
        // The Android overload, chosen by its two string parameters. The seed uses the raw product
        // name, data and signature.
        string os = "android";
        string seed = 
            uid + 
            "|" + BRANELORServerUtil.instance.try_to_purchase_id + 
            "|" + BRANELORServerUtil.instance.try_to_purchase_product_name + 
            "|" + signedData + "|" + signature;
        string chk = BRANELORSysUtil.genHash(seed);
        // The query escapes the product name, signed data and signature, while the seed above
        // hashed them unescaped.
        string url = "http://" + _login_server + "/" + AppConfig.IXVOVAN_URL_VERIFY_PURCHASE + "?uid=" + uid + "&app_id=" + DorroRixSettings.config.app_id + "&ver=" + OS_ClientVersion.instance.ClientVersion + get_api_tail() + "&server_hash=" + RemoteLevelLoadManager.instance.IxvovanApiServer + "&d_ver=" + RemoteLevelLoadManager.instance.dataVer + "&lang=" + BRANELORSysUtil.getISOSysLang() +
            "&os=" + os + "&purchase_id=" + BRANELORServerUtil.instance.try_to_purchase_id + "&pr_id=" + WWW.EscapeURL(BRANELORServerUtil.instance.try_to_purchase_product_name)
                + "&inapp_purchase_data=" + WWW.EscapeURL(signedData) + "&inapp_data_signature=" + WWW.EscapeURL(signature) + "&chk=" + chk;
        return url;
    }

    public string getURL_get_sent_invitations() {
        // Plain read request: the standard base query and nothing else.
        string url = "http://" + _login_server + "/" + AppConfig.IXVOVAN_URL_GET_SENT_INVITATIONS + "?uid=" + uid + "&app_id=" + DorroRixSettings.config.app_id + "&ver=" + OS_ClientVersion.instance.ClientVersion + get_api_tail() + "&server_hash=" + RemoteLevelLoadManager.instance.IxvovanApiServer + "&d_ver=" + RemoteLevelLoadManager.instance.dataVer + "&lang=" + BRANELORSysUtil.getISOSysLang();
        return url;
    }

    public string getURL_accept_mail(string mail_cd) {
        // mail_cd is appended unescaped; no checksum is attached.
        string url = "http://" + _login_server + "/" + AppConfig.IXVOVAN_URL_ACCEPT_MAIL + "?uid=" + uid + "&app_id=" + DorroRixSettings.config.app_id + "&ver=" + OS_ClientVersion.instance.ClientVersion + get_api_tail() + "&server_hash=" + RemoteLevelLoadManager.instance.IxvovanApiServer + "&d_ver=" + RemoteLevelLoadManager.instance.dataVer + "&lang=" + BRANELORSysUtil.getISOSysLang() + "&mail_cd=" + mail_cd;
        return url;
    }

    public string getURL_accept_all_mails() {
        string url = "http://" + _login_server + "/" + AppConfig.IXVOVAN_URL_ACCEPT_ALL_MAIL + "?uid=" + uid + "&app_id=" + DorroRixSettings.config.app_id + "&ver=" + OS_ClientVersion.instance.ClientVersion + get_api_tail() + "&server_hash=" + RemoteLevelLoadManager.instance.IxvovanApiServer + "&d_ver=" + RemoteLevelLoadManager.instance.dataVer + "&lang=" + BRANELORSysUtil.getISOSysLang();
        return url;
    }

    public string getURL_vs_battle_log_clear() {
        // Uses a literal path instead of an AppConfig constant; the query is the plain base set.
        string url = "http://" + _login_server + "/vs_battle_log_clear.php?uid=" + uid + "&app_id=" + DorroRixSettings.config.app_id + "&ver=" + OS_ClientVersion.instance.ClientVersion + get_api_tail() + "&server_hash=" + RemoteLevelLoadManager.instance.IxvovanApiServer + "&d_ver=" + RemoteLevelLoadManager.instance.dataVer + "&lang=" + BRANELORSysUtil.getISOSysLang();
        return url;
    }

    public string getURL_get_mailbox() {
        string url = "http://" + _login_server + "/" + AppConfig.IXVOVAN_URL_GET_MAILBOX + "?uid=" + uid + "&app_id=" + DorroRixSettings.config.app_id + "&ver=" + OS_ClientVersion.instance.ClientVersion + get_api_tail() + "&server_hash=" + RemoteLevelLoadManager.instance.IxvovanApiServer + "&d_ver=" + RemoteLevelLoadManager.instance.dataVer + "&lang=" + BRANELORSysUtil.getISOSysLang();
        return url;
    }

    public string getURL_spin_wheel(string method) {
        // The method string is passed through unescaped as the method parameter.
        string url = "http://" + _login_server + "/" + AppConfig.IXVOVAN_URL_SPIN_WHEEL + "?uid=" + uid + "&app_id=" + DorroRixSettings.config.app_id + "&ver=" + OS_ClientVersion.instance.ClientVersion + get_api_tail() + "&server_hash=" + RemoteLevelLoadManager.instance.IxvovanApiServer + "&d_ver=" + RemoteLevelLoadManager.instance.dataVer + "&lang=" + BRANELORSysUtil.getISOSysLang() + "&method=" + method;
        return url;
    }

    public string getURL_receive_reward(string type) {
        // The seed includes the client version plus tail, so the same reward type hashes
        // differently after a version change.
        string seed = uid + "|reward|" + type + "|" + OS_ClientVersion.instance.ClientVersion + get_api_tail();
        string chk = BRANELORSysUtil.genHash(seed);
        string url = "http://" + _login_server + "/" + AppConfig.IXVOVAN_URL_RECEIVE_REWARD + "?uid=" + uid + "&app_id=" + DorroRixSettings.config.app_id + "&ver=" + OS_ClientVersion.instance.ClientVersion + get_api_tail() + "&server_hash=" + RemoteLevelLoadManager.instance.IxvovanApiServer + "&d_ver=" + RemoteLevelLoadManager.instance.dataVer + "&lang=" + BRANELORSysUtil.getISOSysLang() + "&type=" + type + "&chk=" + chk;
        return url;
    }
    
    public string getURL_cancel_purchase(string prid){
        // prid is sent as product_name, and os is fixed to "android".
        string url = "http://" + _login_server + "/" + AppConfig.IXVOVAN_URL_REFUND + "?uid=" + uid + "&app_id=" + DorroRixSettings.config.app_id + "&ver=" + OS_ClientVersion.instance.ClientVersion + get_api_tail() + "&server_hash=" + RemoteLevelLoadManager.instance.IxvovanApiServer + "&d_ver=" + RemoteLevelLoadManager.instance.dataVer + "&lang=" + BRANELORSysUtil.getISOSysLang() + "&product_name=" + prid + "&os=android";
        return url;
    }
    
    public string getURL_send_push(string to_userid, string title, string body, bool show_only_offline) {
        // The seed includes AppConfig.isSandBox as "1" or "0", so sandbox and live requests with
        // the same message get different checksums.
        string seed = uid + "|" + to_userid + "|" + title + "|" + body + "|" + (show_only_offline ? "1" : "0") + "|"+(AppConfig.isSandBox?"1":"0");
        string chk = BRANELORSysUtil.genHash(seed);
        // Title and body are escaped in the query but hashed raw in the seed.
        string url = "http://" + _login_server + "/" + AppConfig.IXVOVAN_URL_SENDPUSH + "?uid=" + uid + "&app_id=" + DorroRixSettings.config.app_id + "&ver=" + OS_ClientVersion.instance.ClientVersion + get_api_tail() + "&server_hash=" + RemoteLevelLoadManager.instance.IxvovanApiServer + "&d_ver=" + RemoteLevelLoadManager.instance.dataVer + "&lang=" + BRANELORSysUtil.getISOSysLang() +
            "&to_user_id=" + to_userid + "&push_title=" + WWW.EscapeURL(title) + "&push_msg=" + WWW.EscapeURL(body) + "&show_only_offline=" + (show_only_offline ? "1" : "0") + "&sandbox=" + (AppConfig.isSandBox?"1":"0") + "&chk=" + chk;
        return url;
    }

    public string getURL_school_sido(string grade) {
        // Together with the two builders below, this forms a chain of lookups: grade gives the
        // sido list, grade plus sido gives the sigungu list, and all three give the schools.
        string url = "http://" + _login_server + "/" + AppConfig.IXVOVAN_URL_GetSchoolSidoInfo + "?uid=" + uid + "&app_id=" + DorroRixSettings.config.app_id + "&ver=" + OS_ClientVersion.instance.ClientVersion + get_api_tail() + "&server_hash=" + RemoteLevelLoadManager.instance.IxvovanApiServer + "&d_ver=" + RemoteLevelLoadManager.instance.dataVer + "&lang=" + BRANELORSysUtil.getISOSysLang() + "&grade=" + grade;
        return url;
    }

    public string getURL_school_sigungu(string grade, string sido_id) {
        // sido_id is escaped, while grade is appended as it is.
        string url = "http://" + _login_server + "/" + AppConfig.IXVOVAN_URL_GetSchoolSigunguInfo + "?uid=" + uid + "&app_id=" + DorroRixSettings.config.app_id + "&ver=" + OS_ClientVersion.instance.ClientVersion + get_api_tail() + "&server_hash=" + RemoteLevelLoadManager.instance.IxvovanApiServer + "&d_ver=" + RemoteLevelLoadManager.instance.dataVer + "&lang=" + BRANELORSysUtil.getISOSysLang() + "&grade=" + grade + "&sido=" + WWW.EscapeURL(sido_id);
        return url;
    }

    public string getURL_school_info(string grade, string sido_id, string sigungu_id) {
        // Both region ids are escaped before being appended after grade.
        string url = "http://" + _login_server + "/" + AppConfig.IXVOVAN_URL_GetSchoolInfo + "?uid=" + uid + "&app_id=" + DorroRixSettings.config.app_id + "&ver=" + OS_ClientVersion.instance.ClientVersion + get_api_tail() + "&server_hash=" + RemoteLevelLoadManager.instance.IxvovanApiServer + "&d_ver=" + RemoteLevelLoadManager.instance.dataVer + "&lang=" + BRANELORSysUtil.getISOSysLang() + "&grade=" + grade + "&sido=" + WWW.EscapeURL(sido_id) + "&sigungu=" + WWW.EscapeURL(sigungu_id);
        return url;
    }

    public string getURL_add_school(string grade, string schoold_id) {
        // Registers a school by grade and school id; neither value is escaped.
        string url = "http://" + _login_server + "/" + AppConfig.IXVOVAN_URL_ADD_SCHOOL + "?uid=" + uid + "&app_id=" + DorroRixSettings.config.app_id + "&ver=" + OS_ClientVersion.instance.ClientVersion + get_api_tail() + "&server_hash=" + RemoteLevelLoadManager.instance.IxvovanApiServer + "&d_ver=" + RemoteLevelLoadManager.instance.dataVer + "&lang=" + BRANELORSysUtil.getISOSysLang() + "&grade=" + grade + "&school_id=" + schoold_id;
        return url;
    }



    public string getURL_school_local_ranking() {
        // Plain read against get_school_local_ranking.php with the base query.
        string url = "http://" + _login_server + "/get_school_local_ranking.php?uid=" + uid + "&app_id=" + DorroRixSettings.config.app_id + "&ver=" + OS_ClientVersion.instance.ClientVersion + get_api_tail() + "&server_hash=" + RemoteLevelLoadManager.instance.IxvovanApiServer + "&d_ver=" + RemoteLevelLoadManager.instance.dataVer + "&lang=" + BRANELORSysUtil.getISOSysLang();
        return url;
    }

    public string getURL_school_global_ranking() {
        string url = "http://" + _login_server + "/get_school_local_top_ranking.php?uid=" + uid + "&app_id=" + DorroRixSettings.config.app_id + "&ver=" + OS_ClientVersion.instance.ClientVersion + get_api_tail() + "&server_hash=" + RemoteLevelLoadManager.instance.IxvovanApiServer + "&d_ver=" + RemoteLevelLoadManager.instance.dataVer + "&lang=" + BRANELORSysUtil.getISOSysLang();
        return url;
    }


    public string getURL_vs_battle_log() {
        // Same base parameters as the concatenated builders, filled into placeholders {0} to {6}
        // in that order.
        return string.Format("http://{0}/get_vs_battle_log.php?uid={1}&app_id={2}&ver={3}&server_hash={4}&d_ver={5}&lang={6}", 
                             _login_server, uid, DorroRixSettings.config.app_id, OS_ClientVersion.instance.ClientVersion + get_api_tail(), 
                             RemoteLevelLoadManager.instance.IxvovanApiServer, RemoteLevelLoadManager.instance.dataVer, BRANELORSysUtil.getISOSysLang());
    }

    public string getURL_set_eula_agree(bool agree) {
        // The seed is uid|eula|1 or uid|eula|0, matching the agree flag sent in slot 7.
        string seed = uid + "|eula|" + (agree?"1":"0");
        string chk = BRANELORSysUtil.genHash(seed);
        return string.Format("http://{0}/set_user_eula_agree.php?uid={1}&app_id={2}&ver={3}&server_hash={4}&d_ver={5}&lang={6}&agree={7}&chk={8}", 
                             _login_server, uid, DorroRixSettings.config.app_id, OS_ClientVersion.instance.ClientVersion + get_api_tail(), 
                             RemoteLevelLoadManager.instance.IxvovanApiServer, RemoteLevelLoadManager.instance.dataVer, BRANELORSysUtil.getISOSysLang(), agree?"1":"0", chk);
    }

    public string getURL_level_ranking(string level_id, UI_RankingCategoryTab.RANKING_CATEGORY category) {
       // For the friends category, slot 9 receives LanteZoTools.friends_qry over the app friends
       // list, appended directly after the category value. For every other category it is empty.
       return string.Format("http://{0}/get_level_ranking.php?uid={1}&app_id={2}&ver={3}&server_hash={4}&d_ver={5}&lang={6}&level_id={7}&category={8}{9}", 
                            _login_server, uid, DorroRixSettings.config.app_id, OS_ClientVersion.instance.ClientVersion + get_api_tail(), 
                            RemoteLevelLoadManager.instance.IxvovanApiServer, RemoteLevelLoadManager.instance.dataVer, BRANELORSysUtil.getISOSysLang(), level_id, category.ToString(), 
                            category==UI_RankingCategoryTab.RANKING_CATEGORY.friends? LanteZoTools.friends_qry(DorroRix.MonoSingletonBase<BRANELORFacebookManager>.instance.app_friends) : string.Empty );
    }

    public string getURL_survival_ranking(UI_RankingCategoryTab.RANKING_CATEGORY category) {
        // Same category rule as getURL_level_ranking, without a level_id.
        return string.Format("http://{0}/get_survival_ranking.php?uid={1}&app_id={2}&ver={3}&server_hash={4}&d_ver={5}&lang={6}&category={7}{8}", 
                             _login_server, uid, DorroRixSettings.config.app_id, OS_ClientVersion.instance.ClientVersion + get_api_tail(), 
                             RemoteLevelLoadManager.instance.IxvovanApiServer, RemoteLevelLoadManager.instance.dataVer, BRANELORSysUtil.getISOSysLang(), 
                             category.ToString(),
                             category==UI_RankingCategoryTab.RANKING_CATEGORY.friends? LanteZoTools.friends_qry(DorroRix.MonoSingletonBase<BRANELORFacebookManager>.instance.app_friends) : string.Empty );
    }

    public string getURL_pvp_ranking(UI_RankingCategoryTab.RANKING_CATEGORY category) {
        // Same category rule; only the PHP path differs.
        return string.Format("http://{0}/get_pvp_ranking.php?uid={1}&app_id={2}&ver={3}&server_hash={4}&d_ver={5}&lang={6}&category={7}{8}", 
                             _login_server, uid, DorroRixSettings.config.app_id, OS_ClientVersion.instance.ClientVersion + get_api_tail(), 
                             RemoteLevelLoadManager.instance.IxvovanApiServer, RemoteLevelLoadManager.instance.dataVer, BRANELORSysUtil.getISOSysLang(),
                             category.ToString(), 
                             category==UI_RankingCategoryTab.RANKING_CATEGORY.friends ? LanteZoTools.friends_qry(DorroRix.MonoSingletonBase<BRANELORFacebookManager>.instance.app_friends) : string.Empty );
    }

    public string getURL_run_ranking(UI_RankingCategoryTab.RANKING_CATEGORY category) {
        // Same category rule for the run mode ranking.
        return string.Format("http://{0}/get_run_ranking.php?uid={1}&app_id={2}&ver={3}&server_hash={4}&d_ver={5}&lang={6}&category={7}{8}",
                             _login_server, uid, DorroRixSettings.config.app_id, OS_ClientVersion.instance.ClientVersion + get_api_tail(), 
                             RemoteLevelLoadManager.instance.IxvovanApiServer, RemoteLevelLoadManager.instance.dataVer, BRANELORSysUtil.getISOSysLang(),
                             category.ToString(),
                             category==UI_RankingCategoryTab.RANKING_CATEGORY.friends? LanteZoTools.friends_qry(DorroRix.MonoSingletonBase<BRANELORFacebookManager>.instance.app_friends) : string.Empty );
    }

    public string getURL_help_log() {
        // Plain read with the base parameters only.
        return string.Format("http://{0}/get_help_log.php?uid={1}&app_id={2}&ver={3}&server_hash={4}&d_ver={5}&lang={6}", 
            _login_server, uid, DorroRixSettings.config.app_id, OS_ClientVersion.instance.ClientVersion + get_api_tail(), RemoteLevelLoadManager.instance.IxvovanApiServer, RemoteLevelLoadManager.instance.dataVer, BRANELORSysUtil.getISOSysLang()
        );

    }

    public string getURL_app_friends() {
        // friends_qry is always appended here, called with false as its second argument, unlike
        // the ranking builders.
        return string.Format("http://{0}/get_app_friends.php?uid={1}&app_id={2}&ver={3}&server_hash={4}&d_ver={5}&lang={6}{7}", 
            _login_server, uid, DorroRixSettings.config.app_id, OS_ClientVersion.instance.ClientVersion + get_api_tail(), RemoteLevelLoadManager.instance.IxvovanApiServer, RemoteLevelLoadManager.instance.dataVer, BRANELORSysUtil.getISOSysLang(),
            LanteZoTools.friends_qry(DorroRix.MonoSingletonBase<BRANELORFacebookManager>.instance.app_friends, false)
        );
    }


    public string getURL_select_commander(string commander_id) {
        // commander_id is appended unescaped; no checksum is attached.
        return string.Format("http://{0}/select_commander.php?uid={1}&app_id={2}&ver={3}&server_hash={4}&d_ver={5}&lang={6}&commander_id={7}", 
                             _login_server, uid, DorroRixSettings.config.app_id, OS_ClientVersion.instance.ClientVersion + get_api_tail(), 
                             RemoteLevelLoadManager.instance.IxvovanApiServer, RemoteLevelLoadManager.instance.dataVer, BRANELORSysUtil.getISOSysLang(), 
                             commander_id);
    }

    public string getURL_retrieve_vs_opponent(string target_uid) {
        // target_uid is appended unescaped; no checksum is attached.
        return string.Format("http://{0}/retrieve_vs_opponent.php?uid={1}&app_id={2}&ver={3}&server_hash={4}&d_ver={5}&lang={6}&target_uid={7}", 
                             _login_server, uid, DorroRixSettings.config.app_id, OS_ClientVersion.instance.ClientVersion + get_api_tail(), 
                             RemoteLevelLoadManager.instance.IxvovanApiServer, RemoteLevelLoadManager.instance.dataVer, BRANELORSysUtil.getISOSysLang(), 
                             target_uid);
    }

    public string getURL_checkReward_crossshock(string cross_shock_userkey, string cross_shock_app_key) {


        // The seed is uid|crossshock|user key|app key, and both keys go into the query unescaped.
        string seed = uid + "|crossshock|" + cross_shock_userkey + "|" + cross_shock_app_key;
        string chk = BRANELORSysUtil.genHash(seed);

        return string.Format("http://{0}/check_crossshock_reward.php?uid={1}&app_id={2}&ver={3}&server_hash={4}&d_ver={5}&lang={6}&user_key={7}&app_key={8}&chk={9}",
            _login_server, uid, DorroRixSettings.config.app_id, OS_ClientVersion.instance.ClientVersion + get_api_tail(), RemoteLevelLoadManager.instance.IxvovanApiServer,
            RemoteLevelLoadManager.instance.dataVer, BRANELORSysUtil.getISOSysLang(), cross_shock_userkey, cross_shock_app_key, chk);
    }

    // URL for check peek
    public string getURL_peek_vs_opponent(string pr_id, bool charge){
        // The charge flag is converted once, so the seed and the query carry the same "1" or "0".
        string charge_str = charge ? "1" : "0";
        // The seed covers only uid and the charge flag; pr_id is sent without being hashed.
        string seed = uid + "|pick|" + charge_str;
        string chk = BRANELORSysUtil.genHash(seed);
         return string.Format("http://{0}/pick_vs_opponent.php?uid={1}&app_id={2}&ver={3}&server_hash={4}&d_ver={5}&lang={6}&pr_id={7}&charge={8}&chk={9}",
                              _login_server, uid, DorroRixSettings.config.app_id, OS_ClientVersion.instance.ClientVersion + get_api_tail(),
                              RemoteLevelLoadManager.instance.IxvovanApiServer, RemoteLevelLoadManager.instance.dataVer, BRANELORSysUtil.getISOSysLang(), pr_id, charge_str,
                              chk);
    }

    public string getURL_get_guest_id() {
        // The uid slot is always filled with an empty string, whatever the current uid holds.
        return string.Format("http://{0}/get_guest_id.php?uid={1}&app_id={2}&ver={3}&server_hash={4}&d_ver={5}&lang={6}",
                             _login_server, string.Empty, DorroRixSettings.config.app_id, OS_ClientVersion.instance.ClientVersion + get_api_tail(), RemoteLevelLoadManager.instance.IxvovanApiServer,
                             RemoteLevelLoadManager.instance.dataVer, BRANELORSysUtil.getISOSysLang()  );
    }

    public int getThunderStrikeEquipCount() {
        int ownedCnt = GameStatManager.get_item_inStockCount( EquipTag.ITEM_TAG.thunder_strike.ToString() );
        // Caps the equip count at 9, for example 12 owned gives 9 and 4 owned gives 4.
        int ret = Mathf.Min(ownedCnt, 9);
        return ret;
    }

    public string getPlayerPropCode(GameProgressManager.PLAYER_PROP prop, int index, int level ) {
        // The lookup key is the enum member name plus "_price". The code is the pr_id of the entry
        // at index, and the result is code_level, such as "abc_3" for code "abc" and level 3.
        ArrayList price_array = GameProgressManager.GetInstance().player_prop_prices[prop +"_price"] as System.Collections.ArrayList;
        string code = (string) (price_array[index] as System.Collections.Hashtable)["pr_id"];
        return string.Format("{0}_{1}", code, level.ToString());
    }
    public string getItemCode(int index) {
        // Returns the pr_id of the item_price entry at index; index must be in range for that
        // list.
        System.Collections.Hashtable price_dic =GameProgressManager.GetInstance().item_price[index] as System.Collections.Hashtable;
        string code = price_dic["pr_id"] as string;
        return code;
    }
    public string getSkillCode(int index) {
        // Same lookup as getItemCode, against skills_upgrade_price.
        System.Collections.Hashtable price_dic =GameProgressManager.GetInstance().skills_upgrade_price[index] as System.Collections.Hashtable;
        string code = price_dic["pr_id"] as string;
        return code;
    }


    /// <summary>
    /// Convenience overload that sends with zero delay.
    /// </summary>
    public IEnumerator coRequestWWW(MCSWWW www) {
        yield return StartCoroutine(coRequestWWW(www, 0.0f));
    }

    public IEnumerator coAlertServerError(string title, string body){

        // Loads and instantiates a new message box prefab from Resources on every call.
        UIMCSMessageBox box = Instantiate((GameObject)Resources.Load("UI/panel message box")).GetComponent<UIMCSMessageBox>();
        
        // Server text may use "<br>" for line breaks, so both strings are converted to newlines.
        // The second button label is empty.
        box.setText(title.Replace( "<br>", "\n" ), body.Replace( "<br>", "\n" ), TextManager.GetText("OK"), string.Empty );
        // Waits for the box's show coroutine to finish, then closes it.
        yield return StartCoroutine(box.show());
        box.close();
        
    }

    public IEnumerator coRequestWWW(MCSWWW www, float delay) {
        // The status becomes requesting before the delay, so pollers see the request as in flight
        // during the wait too.
        www.wwwStatus = MCSWWW.WWW_STATUS.requesting;
        yield return new WaitForSeconds(delay);
        // Yielding the WWW suspends until the download finishes or fails.
        yield return www.www;
        if (www.www.error != null)
        {
            print(www.www.error);
            www.wwwStatus = MCSWWW.WWW_STATUS.error;
            
            // A transport error retries while RetryCnt is below 5, each retry waiting 2 seconds;
            // after that the internet error flow runs.
            if (www.RetryCnt < 5)
            {
                // Each failed attempt's error text is appended in parentheses, so err accumulates
                // the whole history that onInternetError can put into its report mail.
                www.err += "(" + www.www.error.ToString() + ")";
                www.setRetryCntIncrease();
                // A new WWW is built from the failed one's URL for the next attempt. The recursive
                // call then owns the final status.
                www.www = new WWW(www.www.url);
                yield return StartCoroutine(coRequestWWW(www, 2.0f));
            }
            else
            {
                yield return StartCoroutine(onInternetError(www));
            }
            // Stops here so this level never parses a failed response.
            yield break;
        }

        // The response body is JSON-decoded into a Hashtable; a null result is handled below as a
        // server error.
        Hashtable ret = (Hashtable)DorroRix.MiniJSON.jsonDecode(www.www.text);

        string err_code = null;
        // err_code stays null when ret is null or holds no string under err_code.
        if (ret != null) err_code = ret["err_code"] as string;
        www.err_code = err_code;
        string err_msg = null;
        if (ret != null && ret.ContainsKey("err_msg")) {
            err_msg = ret["err_msg"] as string;
        }

        // Any one of these triggers the error path: debug mode, an undecodable response, or an
        // err_code present in the reply.
        if (debugTestForError || ret == null || err_code != null)
        { // server error
            www.wwwStatus = MCSWWW.WWW_STATUS.error;
            // Code 402 shows its own title and body (or the server's err_msg), marks the game for
            // reset and returns to the splash scene.
            if (err_code != null && err_code.Equals("402"))
            { // need reset
                yield return StartCoroutine(coAlertServerError(TextManager.GetText("SERVER_ERROR_TITLE_402").Replace("###", err_code != null ? err_code : "-99"), (err_msg != null && !err_msg.Equals(string.Empty)) ? err_msg : TextManager.GetText("SERVER_ERROR_BODY_402")));
                GameProgressManager.GetInstance().NeedResetGame = true;
                LoadSceneManager.LoadLevel(GameUtil.getSplashSceneName());
            }
            else if (err_code != null && err_code.Equals("102")) { // -102, Neet to unregister Facebook, ex, withdrow.
                // Code 102 additionally unregisters through BRANELORFacebookManager before the
                // reset and the splash load.
                yield return StartCoroutine(coAlertServerError(TextManager.GetText("SERVER_ERROR_TITLE_" + err_code).Replace("###", err_code != null ? err_code : "-99"), (err_msg != null && !err_msg.Equals(string.Empty)) ? err_msg : TextManager.GetText("SERVER_ERROR_BODY_" + err_code)));
                DorroRix.MonoSingletonBase<BRANELORFacebookManager>.instance.unregister();
                GameProgressManager.GetInstance().NeedResetGame = true;
                LoadSceneManager.LoadLevel(GameUtil.getSplashSceneName());
            }
            else if (err_code != null && err_code.Equals("203")) { // -203, store_url
                // Code 203 opens a store page. It prefers the store_urls table keyed by
                // BRANELORSysUtil.getOS() and otherwise falls back to GameUtil.openAppStore; ret
                // is non-null here because err_code came from it.
                yield return StartCoroutine(coAlertServerError(TextManager.GetText("SERVER_ERROR_TITLE_" + err_code).Replace("###", err_code != null ? err_code : "-99"), (err_msg != null && !err_msg.Equals(string.Empty)) ? err_msg : TextManager.GetText("SERVER_ERROR_BODY_" + err_code)));
                if (ret.ContainsKey("store_urls")) {
                    print ("open override url");
                    Application.OpenURL( ret.getHashtable("store_urls").getString( BRANELORSysUtil.getOS() ) );
                }
                else {
                    print ("open built-in url");
                    GameUtil.openAppStore();
                }
                GameProgressManager.GetInstance().NeedResetGame = true;
                LoadSceneManager.LoadLevel(GameUtil.getSplashSceneName());
            }
            else if (err_code != null && err_code.Equals("204")){ // -204, server expired by some reason
               // Code 204 alerts, then resets and reloads the splash scene exactly like 402.
               yield return StartCoroutine(coAlertServerError(TextManager.GetText("SERVER_ERROR_TITLE_" + err_code).Replace("###", err_code != null ? err_code : "-99"), (err_msg != null && !err_msg.Equals(string.Empty)) ? err_msg : TextManager.GetText("SERVER_ERROR_BODY_" + err_code)));
                GameProgressManager.GetInstance().NeedResetGame = true;
                LoadSceneManager.LoadLevel(GameUtil.getSplashSceneName());
            }

            else if (err_code != null && (err_code.Equals("311") || err_code.Equals("331") || err_code.Equals("320"))) {
                // Codes 311, 331 and 320 only show their dialog. There is no reset, and the caller
                // sees the error status.
                yield return StartCoroutine(coAlertServerError(TextManager.GetText("SERVER_ERROR_TITLE_" + err_code).Replace("###", err_code != null ? err_code : "-99"), (err_msg != null && !err_msg.Equals(string.Empty)) ? err_msg : TextManager.GetText("SERVER_ERROR_BODY_" + err_code)));
            }
            else
            {
                // Any other failure uses the generic title, with "###" replaced by the code, or by
                // "-99" when there is none (undecodable reply or debug mode).
                if (err_msg != null && !err_msg.Equals(string.Empty))
                    yield return StartCoroutine(coAlertServerError(TextManager.GetText("SERVER_ERROR_TITLE").Replace("###", err_code != null ? err_code : "-99"), err_msg));
                else
                    yield return StartCoroutine(coAlertServerError(TextManager.GetText("SERVER_ERROR_TITLE").Replace("###", err_code != null ? err_code : "-99"), TextManager.GetText("SERVER_ERROR_BODY")));
            }
        }
        else
        { // success
            // On success, a reply carrying a world block is checked against the local data
            // version. The check only happens when the local dataVer is non-empty.
            if (ret["world"] != null && !RemoteLevelLoadManager.instance.dataVer.Equals(string.Empty))
            {
                string serverDataVer = (ret["world"] as Hashtable)["data_ver"].ToString();
                // The comparison is ordinal and character by character, so equal-length versions
                // compare as expected. For example, local "003" against server "004" gives a
                // negative result and triggers a reload.
                int g = string.CompareOrdinal(RemoteLevelLoadManager.instance.dataVer, serverDataVer);

                if (g < 0)
                {
                    print("need load data again for :" + serverDataVer);
                    // The remote level data reloads before the status turns ok, so a caller sees
                    // ok only after the fresh data is in place.
                    yield return StartCoroutine(RemoteLevelLoadManager.instance.coIXVOVAN_getRemoteLevel(serverDataVer));
                }
            }
            www.wwwStatus = MCSWWW.WWW_STATUS.ok;
        }

    }


    /// <summary>
    /// Runs after the retries are used up. It marks the game for reset but, unlike onServerError,
    /// does not load the splash scene.
    /// </summary>
    public IEnumerator onInternetError(MCSWWW www)
    {
        yield return StartCoroutine(coAlertServerError(TextManager.GetText("NO_INTERNET_TITLE"), TextManager.GetText("NO_INTERNET_BODY")));
        GameProgressManager.GetInstance().NeedResetGame = true;

        // For requests flagged reportCriticalByEmail, a second dialog is shown and then an email
        // composer opens, addressed to the configured support email.
        if (www.reportCriticalByEmail) {
            yield return StartCoroutine(coAlertServerError(TextManager.GetText("VERIFY_PURCHASE_FAIL_CONFIRM_TITLE"), TextManager.GetText("VERIFY_PURCHASE_FAIL_CONFIRM_BODY")));

            EtceteraAndroid.showEmailComposer(DorroRix.BRANELORServerGameSettingConfigManager.cfg().csEmail, 
                                              "[C/S]CRITICAL SERVER ERROR REPORT: " + OS_LoginManager.instance.activeSession.uid, 
                                              TextManager.GetText("VERIFY_PURCHASE_FAIL_MAIL_FORM")
                                              .Replace("#UID#", OS_LoginManager.instance.activeSession.uid)
                                              .Replace("#URL#", www.www.url.Replace(DorroRixSettings.loginServer, string.Empty).Replace(".php", string.Empty).Replace("http://", string.Empty))
                                              .Replace("#ERROR#", www.err)
                                              , false);
        }

        yield return null;
    }

    public IEnumerator onServerError(string err_code){
        // Generic server error flow for callers holding only a code: alert, flag a reset, return
        // to splash. A null code shows as "-99".
        yield return StartCoroutine(coAlertServerError(TextManager.GetText("SERVER_ERROR_TITLE").Replace("###", err_code != null ? err_code : "-99"), TextManager.GetText("SERVER_ERROR_BODY")));
        GameProgressManager.GetInstance().NeedResetGame = true;
        LoadSceneManager.LoadLevel(GameUtil.getSplashSceneName());
    }

    public IEnumerator onNeedTerminate(){
        // Shows the terminate dialog only; it changes no game state and loads no scene.
        yield return StartCoroutine(coAlertServerError(TextManager.GetText("NEED_TERMINATE_TITLE"), TextManager.GetText("NEED_TERMINATE_BODY")));
    }

    public IEnumerator alert(string title, string body){
        // Thin wrapper so other classes can show a message box through this instance's coroutines.
        yield return StartCoroutine(coAlertServerError(title, body));

    }

    public IEnumerator showExitConfirm()
    {
        // After a confirmed exit, further calls return immediately.
        if (isExiting) yield break;

        // Read before the branch below; it matters only when no cross promotion is due.
        bool needOpenCaulySquareCloseAd = GameProgressManager.GetInstance().IsCaulySquareCloseAdEnabled;

        // When no cross promotion is needed on exit, no in-game dialog appears. Either the square
        // close ad opens or the native exit confirmation runs.
        if ( ! GameProgressManager.GetInstance().needOpenCrossPromotionOnGameExit() ) {
            if ( needOpenCaulySquareCloseAd ) {
                Kakao_Android.openCaulySquareCloseAd();
            }
            else {
                BRANELOREventNotifierBinding.confirmExitNative();
            }
            yield break;
        }
        
        // If a NoticePanelController exists in the scene, the native confirmation runs in place of
        // the in-game box.
        if ( FindObjectsOfType( typeof( NoticePanelController ) ).Length > 0 ) {
            BRANELOREventNotifierBinding.confirmExitNative();
            yield break;
        }

        // The in-game box toggles: a call while it is hidden shows it, and a call while it is
        // visible cancels it.
        if (!exitConfirmMessagebox.gameObject.activeInHierarchy)
        {
            exitConfirmMessagebox.gameObject.SetActive(true);


            exitConfirmMessagebox.setText(TextManager.GetText("GAME_EXIT_TITLE"), string.Empty, TextManager.GetText("GAME_EXIT_POSITIVE"), TextManager.GetText("CLOSE"));
            yield return StartCoroutine(exitConfirmMessagebox.show());
            // Only the positive button counts as confirming; any other result hides the box again.
            bool needExit = exitConfirmMessagebox.dialogResult == UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT.positive;

            if( needExit ) {
                isExiting = true;
                // Hides only the inner panel, leaving the GameObject active, so a call during the
                // wait still sees it active. The quit then follows after 0.6 seconds.
                exitConfirmMessagebox.GetComponent<UIMCSMessageBox>().pnlMessageBox.gameObject.SetActive( false );
                yield return new WaitForSeconds(0.6f);
                BRANELOREventNotifierBinding.quitApplicationNative();
            }
            else {
                exitConfirmMessagebox.gameObject.SetActive(false);
            }

        }
        else
        {
            exitConfirmMessagebox.cancelDialog();
        }
    }


    public void onClickOtherGame01() {
        string caulyDeploymentUrl = "kakaoYOUR_KAKAO_APP_ID_1://exec";
        string googlePlay = "market://details?id=com.example.othergame01";

        // Hands a custom app scheme and a store details link to the native binding, which is given
        // both the scheme and the store link.
        BRANELOREventNotifierBinding.openCustomScheme(caulyDeploymentUrl, googlePlay);
    }
    public void onClickOtherGame02() {
        string caulyDeploymentUrl = "kakaoYOUR_KAKAO_APP_ID_2://exec";
        string googlePlay = "market://details?id=com.example.othergame02";
        
        BRANELOREventNotifierBinding.openCustomScheme(caulyDeploymentUrl, googlePlay);
    }
    public void openCrossPromoGame() {
        print("openCrossPromoGame");
        string caulyDeploymentUrl = "kakaoYOUR_KAKAO_APP_ID_3://exec";
        string googlePlay = "market://details?id=com.example.crosspromogame";

        googlePlay = "market://details?id=com.example.crosspromogame";

        // Same native call as the two other-game handlers, with the cross promotion scheme and
        // store link.
        BRANELOREventNotifierBinding.openCustomScheme(caulyDeploymentUrl, googlePlay);
    }

    /// <summary>
    /// Fire-and-forget wrapper: values are name and value pairs for OSURL, and one of the two
    /// callbacks runs when the request finishes.
    /// </summary>
    public void sendClick(System.Action onSuccess, System.Action onFail, params object[] values){
        StartCoroutine (coSendClick(onSuccess, onFail, values));
    }

    private IEnumerator coSendClick(System.Action onSuccess, System.Action onFail, params object[] values){
        string url = OSURL.addInfo(values).getURL("click");
        MCSWWW www = new MCSWWW(url);
        // Goes through the shared retry and error handling, so a failure may already have shown a
        // dialog before onFail runs.
        yield return StartCoroutine(instance.coRequestWWW(www));
        if(www.wwwStatus == MCSWWW.WWW_STATUS.ok){
            // The response is decoded again here and passed to GameProgressManager.syncResult
            // before onSuccess, so the callback sees state that is already synced.
            Hashtable r = (Hashtable)DorroRix.MiniJSON.jsonDecode(www.www.text);
            GameProgressManager.GetInstance().syncResult(r);
            onSuccess();
        }
        else{
            onFail();
        }
    }
}
