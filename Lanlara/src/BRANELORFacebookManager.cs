/*
 * Wraps the Facebook SDK and related messaging in a singleton that survives scene loads. Start
 * runs FB.Init, and login results from FB.Login or the Prime31 FacebookManager events are passed
 * on to static C# events. The local user's profile is kept in the localuser Hashtable and copied
 * into OS_Player, and friends are gathered into dictionaries keyed by user id. Messages go either
 * through Kakao_Android or through a server push request, chosen by whether the recipient is a
 * known friend. Awake must allocate the friend collections before any other call, and localuser
 * must be loaded before the name, image, invitation and unregister paths read it. The public
 * one-string-argument on* methods mostly log and raise the matching event, and in the editor the
 * profile and friends come from fixed test data.
 */
using Facebook;
using DorroRix;
using Prime31;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;


using HashTable = System.Collections.Hashtable;

public partial class BRANELORFacebookManager : MonoSingletonBase<BRANELORFacebookManager>
{
    /// <summary>
    /// getFriendsFilter turns app_users and app_non_users into a one-element list holding that
    /// member's own name; none yields null.
    /// </summary>
    public enum FRIENDS_FILTER
    {
        none,
        app_users,
        app_non_users
    }

    public string client_id;
    public string display_name;

    /// <summary>
    /// Keyed by user id, and each value holds user_id, nickname, profile_image_url and
    /// message_blocked. Every onReceiveAppFriend overload adds only when the id is absent, so the
    /// first entry for an id wins and later ones are dropped.
    /// </summary>
    public Dictionary<string, Hashtable> app_friends;
    /// <summary>
    /// Filled only by onReceiveFriend through Dictionary.Add, so a repeated user id throws
    /// ArgumentException before the id reaches all_firends_uids, which keeps the two collections
    /// matched.
    /// </summary>
    public Dictionary<string, Hashtable> all_friends;
    /// <summary>
    /// Holds the same ids as all_friends' keys, in arrival order, so getAllFirendsUidByIndex can
    /// address friends by position.
    /// </summary>
    public List<string> all_firends_uids;

    /// <summary>
    /// Holds ids from onReceiveFriend whose supported_device is true. onWillSendInvitation removes
    /// an id once it is invited, so KKUserInvitationCanditate stops offering it.
    /// </summary>
    public List<string> random_invitation_candidates;
    /// <summary>
    /// Set for the length of coPostStory, so a second run started meanwhile exits at once.
    /// </summary>
    private bool capturing;
    /// <summary>
    /// Stays null until coRetrieveAppFriends first runs; from then on it is cleared and refilled in
    /// place.
    /// </summary>
    public Dictionary<string, BRANELORSocialUser> app_friends_users;
    public List<string> app_friends_uids;

    /// <summary>
    /// Null before a profile loads and after logout or unregister; the lookup methods index it
    /// without a null check.
    /// </summary>
    public Hashtable localuser;
    /// <summary>
    /// Keys under which onReceiveRefreshToken and onReceiveAccessToken store tokens, overwriting
    /// any earlier value; the getters return an empty string when nothing is stored.
    /// </summary>
    private static string kRefTokenKey = "DEF_FB_REFRESH_TOKEN";
    private static string kAccTokenKey = "DEF_FB_ACCESS_TOKEN";

    //--------------------------------------
    public bool isReady;

    //---------------------------------------------------------------
    // event
    public static event Action OnLogin, OnLoginFailed;
    public static event Action OnLoadLocalUser, OnLoadLocalUserFailed;
    public static event Action OnRefreshLocalUser, OnRefreshLocalUserFailed;
    public static event Action OnLoadAppFrends;
    public static event Action OnLoadFriends, OnLoadFriendsFailed;

    public static event Action OnLogout, OnLogoutFailed;
    public static event Action OnUnregister, OnUnregisterFailed;

    public static event Action OnSentTicket;
    /// <summary>
    /// The two-string failure events receive the parts before and after the first '|' of the error
    /// text passed to the matching on*Failed method.
    /// </summary>
    public static event Action<string, string> OnSentTicketFailed;
    public static event Action<string> OnSentInvitation;
    public static event Action<string, string> OnSentInvitationFailed;
    public static event Action OnSentMessage;
    public static event Action<string, string> OnSentMessageFailed;
    public static event Action OnPostStoryComplete;
    public static event Action<string> OnPostStoryFailed;
    public static event Action OnCaulySquareClosed;

    public static event Action OnRetrieveAppFriendsInfo;

    //---------------------------------------------------------------
    private void OnEnable()
    {
        // Handlers are added here and removed in OnDisable, so a disabled instance gets no Prime31
        // callbacks and re-enabling does not add them twice.
        FacebookManager.sessionOpenedEvent += sessionOpenedEvent;
        FacebookManager.loginFailedEvent += HandleloginFailedEvent;
    }

    private void OnDisable()
    {
        FacebookManager.sessionOpenedEvent -= sessionOpenedEvent;
        FacebookManager.loginFailedEvent -= HandleloginFailedEvent;
    }

    private string getAccessToken()
    {
        return SecuredPlayerPrefs.GetString(kAccTokenKey, string.Empty);
    }

    private string getRefreshToken()
    {
        return SecuredPlayerPrefs.GetString(kRefTokenKey, string.Empty);
    }

    /// <summary>
    /// Allocates the friend collections before Start or any caller can use them; app_friends_users
    /// is left null for coRetrieveAppFriends to create. DontDestroyOnLoad keeps the object across
    /// scene loads before the base class's Awake runs.
    /// </summary>
    private void Awake()
    {
        isReady = false;
        app_friends = new Dictionary<string, Hashtable>();
        all_friends = new Dictionary<string, Hashtable>();
        all_firends_uids = new List<string>();
        random_invitation_candidates = new List<string>();
        DontDestroyOnLoad(this);
        base.Awake();
    }

    private void Start()
    {
        init();
    }

    void init()
    {
        BRANELORSysUtil.p("initFB: ");
        // isReady only becomes true when FB.Init calls back OnInitComplete, not when this call
        // returns.
        FB.Init(this.OnInitComplete, this.OnHideUnity);
    }

    private void OnInitComplete()
    {
        // logout sets this back to false, and init is only called from Start, so it stays false
        // for the rest of this object's life.
        isReady = true;
        Debug.Log("FB.Init completed: Is user logged in? " + FB.IsLoggedIn);
    }

    private void OnHideUnity(bool isGameShown)
    {
        Debug.Log("Is game showing? " + isGameShown);
    }

    //===============================================================
    // KK API
    //===============================================================
    public bool isAuthenticated()
    {
        BRANELORSysUtil.p("isAuthenticated");

        return FB.IsLoggedIn;
    }

    public void login()
    {
        BRANELORSysUtil.p("login");

        // The requested permissions are passed as one comma-separated string.
        FB.Login("email,user_likes, user_friends,public_profile", LoginCallback);
    }

    /// <summary>
    /// Handles three outcomes: an error and a missing login (treated as a player cancel) both go to
    /// the failure path with no error object, and success raises the login events and then copies
    /// the SDK's access token into Prime31.Facebook.
    /// </summary>
    void LoginCallback(FBResult result)
    {
        if (result.Error != null)
        {
            print("Error Response:\n" + result.Error);
            HandleloginFailedEvent(null);
        }
        else if (!FB.IsLoggedIn)
        {
            BRANELORSysUtil.p("Login cancelled by Player");
            HandleloginFailedEvent(null);
        }
        else
        {
            // OnLogin listeners run before the token copy below.
            sessionOpenedEvent();
            BRANELORSysUtil.p("Login was successful!");
            Prime31.Facebook.instance.accessToken = FB.AccessToken;
        }
    }

    public void loginGuest()
    {
        BRANELORSysUtil.p("Guest login");
    }

    public static string getProfileUrl(string fid)
    {
        return "http://graph.facebook.com/" + fid + "/picture?type=large";
    }

    /// <summary>
    /// The editor branch builds the profile from the test user and raises OnLoadLocalUser before
    /// returning. On a device a Graph "me" request is made, and the event is raised later from its
    /// callback.
    /// </summary>
    public void localUser()
    {
        print("localUser");

        if (BRANELORSysUtil.isEditor())
        {
            localuser = new Hashtable();
            localuser.Add("user_id", OS_LoginManager.instance.testFacebookUser.uid);
            localuser.Add("nickname", OS_LoginManager.instance.testFacebookUser.name);
            localuser.Add("message_blocked", false);
            localuser.Add("profile_image_url", getProfileUrl(OS_LoginManager.instance.testFacebookUser.uid));

            OS_LoginManager.instance.setActiveSession(OS_LoginManager.LOGIN_TYPE.facebook, localuser.getString("user_id"), localuser.getString("nickname"), localuser.getString("profile_image_url"));


            OS_Player.instance.uid = localuser["user_id"].ToString();
            OS_Player.instance.name = localuser["nickname"].ToString();
            OS_Player.instance.profile_url = localuser["profile_image_url"].ToString();

            if (OnLoadLocalUser != null) OnLoadLocalUser();
        }
        else
        {
            // The callback branches in order: an error calls onLocalUserFailed, a text body is
            // parsed as the profile, a texture body is only logged and raises no event at all, and
            // anything else calls onLocalUserFailed.
            FB.API("me", Facebook.HttpMethod.GET, delegate (FBResult result)
            {
                if (!string.IsNullOrEmpty(result.Error))
                {
                    BRANELORSysUtil.p("Error Response:\n" + result.Error);
                    onLocalUserFailed(null);
                }
                else if (!string.IsNullOrEmpty(result.Text))
                {
                    BRANELORSysUtil.p("Success Response:\n" + result.Text);

                    // The body is decoded to generic JSON and then mapped onto FacebookMeResult;
                    // only its id and name are used below.
                    FacebookMeResult parsedResult = Json.decodeObject<FacebookMeResult>(Json.jsonDecode(result.Text));

                    localuser = new Hashtable();
                    localuser.Add("user_id", parsedResult.id);
                    localuser.Add("nickname", parsedResult.name);
                    localuser.Add("message_blocked", false);
                    localuser.Add("profile_image_url", getProfileUrl(parsedResult.id));

                    OS_Player.instance.uid = localuser["user_id"].ToString();
                    OS_Player.instance.name = localuser["nickname"].ToString();
                    OS_Player.instance.profile_url = localuser["profile_image_url"].ToString();

                    // The session is opened from the OS_Player values just set, which is the
                    // reverse of the editor branch, where the session is set first from localuser.
                    OS_LoginManager.instance.setActiveSession(OS_LoginManager.LOGIN_TYPE.facebook, OS_Player.instance.uid, OS_Player.instance.name, OS_Player.instance.profile_url);

                    Debug.Log("me Graph Request finished: ");
                    Debug.Log(result);


                    if (OnLoadLocalUser != null) OnLoadLocalUser();
                }
                else if (result.Texture != null)
                {
                    BRANELORSysUtil.p("Success Response: texture\n");
                }
                else
                {
                    BRANELORSysUtil.p("Empty Response\n");
                    onLocalUserFailed(null);
                }
            });
        }
    }

    /// <summary>
    /// Rebuilds localuser and OS_Player from the already active session without any network request
    /// and without raising an event.
    /// </summary>
    public void setLocalUser()
    {
        localuser = new Hashtable();
        localuser.Add("user_id", OS_LoginManager.instance.activeSession.uid);
        localuser.Add("nickname", OS_LoginManager.instance.activeSession.name);
        localuser.Add("message_blocked", false);
        localuser.Add("profile_image_url", OS_LoginManager.instance.activeSession.profileUrl);

        OS_Player.instance.uid = localuser["user_id"].ToString();
        OS_Player.instance.name = localuser["nickname"].ToString();
        OS_Player.instance.profile_url = localuser["profile_image_url"].ToString();
    }

    /// <summary>
    /// Any later lookup that indexes localuser throws NullReferenceException until a profile is
    /// loaded again.
    /// </summary>
    public void clearLocaluser()
    {
        localuser = null;
        OS_Player.instance.uid =  string.Empty;
        OS_Player.instance.name = string.Empty;
        OS_Player.instance.profile_url = string.Empty;
    }

    /// <summary>
    /// Raises OnRefreshLocalUser straight away; no data is fetched and localuser is unchanged.
    /// </summary>
    public void refreshLocalUser()
    {
        BRANELORSysUtil.p("refreshLocalUser");
        if (OnRefreshLocalUser != null) OnRefreshLocalUser();
    }

    /// <summary>
    /// all_friends and all_firends_uids are cleared, but each friend is added to app_friends, which
    /// is not cleared, so ids already there are skipped. On each shown path callbck runs once: at
    /// the end in the editor, on error or an empty body, or from coProcessingPaging when paging
    /// ends or a page fails.
    /// </summary>
    public void getFriends(Action callbck)
    {
        all_friends.Clear();
        all_firends_uids.Clear();

        BRANELORSysUtil.p("getFriends");
        if (BRANELORSysUtil.isEditor())
        {
            print("performing fb me/friends result");

            // Fixed sample with one friend; only its data array is read, so the paging link is
            // never followed in the editor.
            string str = "{\"data\":[{\"name\":\"SampleFriend\",\"id\":\"100000000000001\"}],\"paging\":{\"next\":\"https://graph.facebook.com/v2.1/100000000000001/friends?access_token=ACCESS_TOKEN_PLACEHOLDER&limit=5000&offset=5000&__after_id=AFTER_ID_PLACEHOLDER\"},\"summary\":{\"total_count\":2}}";
            FacebookFriendsResult fr = Json.decodeObject<FacebookFriendsResult>(Json.decode(str));
            foreach (var fr1 in fr.data)
            {
                onReceiveAppFriend(fr1);
            }
            callbck();
        }
        else
        {
            FB.API("me/friends", Facebook.HttpMethod.GET, (FBResult result)=>
                {
                    if (!string.IsNullOrEmpty(result.Error))
                    {
                        BRANELORSysUtil.p("Error Response:\n" + result.Error);
                        callbck();
                    }
                    else if (!string.IsNullOrEmpty(result.Text))
                    {
                        BRANELORSysUtil.p("Success Response:\n" + result.Text);

                        FacebookFriendsResult friends = Json.decodeObject<FacebookFriendsResult>(Json.decode(result.Text));
                        

                        // Later pages are fetched with WWW, so paging runs in a coroutine and the
                        // callback waits for the last page.
                        StartCoroutine(coProcessingPaging(friends, callbck));
                    }
                    else
                    {
                        BRANELORSysUtil.p("Empty Response\n");
                        callbck();
                    }
                });
        }

    }


    /// <summary>
    /// Adds the friends of this page, then, if paging.next is set, downloads that page and waits on
    /// a nested run for it. callback fires once, either when a page has no next link or when a
    /// download fails. For example, with three pages it fires after the third page is added.
    /// Friends from pages read before a failure stay in app_friends.
    /// </summary>
    IEnumerator coProcessingPaging(FacebookFriendsResult friends, Action callback)
    {
        foreach (var frs in friends.data)
        {
            BRANELORSysUtil.p(BRANELORSysUtil.prettyString(frs));
            onReceiveAppFriend(frs);
        }

        if (friends.paging != null && !string.IsNullOrEmpty(friends.paging.next))
        {
            // The using block stays open until the nested run ends, so each WWW is disposed only
            // after all later pages are done.
            using (UnityEngine.WWW next = new WWW(friends.paging.next))
            {
                BRANELORSysUtil.p("next:" + friends.paging.next);
                yield return next;
                if (!string.IsNullOrEmpty(next.error))
                {
                    BRANELORSysUtil.p("Error Response:\n" + next.error);
                    callback();
                    yield break;
                }
                FacebookFriendsResult nextPaing = Json.decodeObject<FacebookFriendsResult>(Json.decode(next.text));
                yield return StartCoroutine(coProcessingPaging(nextPaing, callback));
            }
        }
        else
        {
            callback();
        }

       
    }

    /// <summary>
    /// If the recipient is in app_friends or all_friends, the message goes through Kakao_Android
    /// with the type cast to its int value. Otherwise a server push is sent, but only when both
    /// title and body are non-empty, and with show_feedback false so no sent or failed event
    /// follows. sendInviteMsg passes an empty title, so an invite to an unknown id sends nothing.
    /// </summary>
    public void sendMsg(string id, string titleForPush, string msg, LanteZoManager.KK_MESSAGE_TYPE type, string templateId, string excuteURL, string image, string senderNick, string score)
    {
        BRANELORSysUtil.p("sendMsg");
        if (canSendKakaoMessage(id))
        {
            print("send using kk: template:"+templateId);
            Kakao_Android.sendMsg(id, msg, (int)type, templateId, excuteURL, image, senderNick, score);
        }
        else
        {
            print("send push:"+id);
            if (!titleForPush.Equals(string.Empty) && !msg.Equals(string.Empty) ) 
                StartCoroutine(sendPush(type, id, titleForPush, msg, false, false));
        }
    }

    /// <summary>
    /// Sends the push without raising any event; the result is not used.
    /// </summary>
    public void sendPushMsg(string to, string title, string msg, bool show_only_offline)
    {
        StartCoroutine(coSendPush(to, title, msg, show_only_offline));
    }

    IEnumerator coSendPush(string to, string title, string msg, bool show_only_offline)
    {
        MCSWWW www;
        string url_str = "";

        url_str = BRANELORServerUtil.instance.getURL_send_push(to, title, msg, show_only_offline);

        // www is assigned inside the argument so its status can be read once the request coroutine
        // has finished.
        yield return StartCoroutine(BRANELORServerUtil.instance.coRequestWWW(www = new MCSWWW(url_str)));

        if (www.wwwStatus == MCSWWW.WWW_STATUS.ok)
        {

        }
    }


    
    /// <summary>
    /// Events are raised only when show_feedback is true: likes maps to the ticket handlers and
    /// message to the message handlers, and any other type raises nothing. Each handler is passed
    /// an empty string.
    /// </summary>
    IEnumerator sendPush(LanteZoManager.KK_MESSAGE_TYPE mType, string to, string title, string msg, bool show_only_offline, bool show_feedback)
    {
        MCSWWW www;
        string url_str = "";

        url_str = BRANELORServerUtil.instance.getURL_send_push(to, title, msg, show_only_offline);
        yield return StartCoroutine(BRANELORServerUtil.instance.coRequestWWW(www = new MCSWWW(url_str)));

        if (www.wwwStatus == MCSWWW.WWW_STATUS.ok)
        {
            if (show_feedback)
            {
                if (mType==LanteZoManager.KK_MESSAGE_TYPE.likes)
                {
                    onSentTicket(string.Empty);
                }
                else if (mType == LanteZoManager.KK_MESSAGE_TYPE.message)
                {
                    onSentMessage(string.Empty);
                }
            }
        }
        else
        {
            if (show_feedback)
            {
                if (mType == LanteZoManager.KK_MESSAGE_TYPE.likes)
                {
                    onSentTicketFailed(string.Empty);
                }
                else if (mType == LanteZoManager.KK_MESSAGE_TYPE.message)
                {
                    onSentMessageFailed(string.Empty);
                }
            }
        }
    }

    /// <summary>
    /// Clears the profile and OS_Player, calls FB.Logout only off the editor, marks the manager not
    /// ready, and then runs onLogout at once, which clears the friend caches and the leaderboard
    /// and raises OnLogout.
    /// </summary>
    public void logout()
    {
        BRANELORSysUtil.p("logout");
        clearLocaluser();
        if (!BRANELORSysUtil.isEditor()) {
            FB.Logout();
        }

        isReady = false;

        onLogout(null);

    }

    /// <summary>
    /// No request is made; onUnregister runs at once and reads localuser["user_id"], so a profile
    /// must be loaded first.
    /// </summary>
    public void unregister()
    {
        print("unregister");
        onUnregister(null);
    }

    public void clearRegistration()
    {
        BRANELORSysUtil.p("clearRegistration");
    }

    public void sendPaymentInfo(string price)
    {
        BRANELORSysUtil.p(" ********      sendPaymentInfo" + price);
    }

    public void postStory()
    {
        BRANELORSysUtil.p(" ********      postStory");
    }

    IEnumerator coPostStory()
    {
        // capturing makes overlapping runs exit here; it is cleared only after postStory is called
        // at the end.
        if (capturing) yield break;

        capturing = true;

        yield return StartCoroutine(BRANELORSysUtil.saveScreenshotToDoccuments());
        yield return null;
        // The path is built under persistentDataPath with the file name app_screenshot.png and
        // passed on as is.
        string path = Path.Combine(Application.persistentDataPath, "app_screenshot.png");

        string imagePath = path;

        yield return null;

        Kakao_Android.postStory(imagePath, TextManager.GetText("POST_KAKAOSTORY_DEFAULT_BODY"));

        capturing = false;
    }

    public void onPostStoryComplete(string dummy)
    {
        if (OnPostStoryComplete != null) OnPostStoryComplete();
    }

    public void onPostStoryFailed(string err)
    {
        if (OnPostStoryFailed != null) OnPostStoryFailed(err);
    }

    public void onSendPaymentInfoComplete(string dummy)
    {
        BRANELORSysUtil.p("onSendPaymentInfoComplete:" + dummy);
    }

    public void onSendPaymentInfoFailed(string err)
    {
        BRANELORSysUtil.p("onSendPaymentInfoFailed:" + err);
    }

    /// <summary>
    /// error must contain at least one '|': the parts before and after the first '|' go to the
    /// event, and with no '|' errorInfo[1] throws IndexOutOfRangeException. A string such as "x|42"
    /// gives "x" and "42".
    /// </summary>
    public void onSentMessageFailed(string error)
    {
        string[] errorInfo = error.Split('|');
        BRANELORSysUtil.p("onSentMessageFailed:" + error);
        if (OnSentMessageFailed != null) OnSentMessageFailed(errorInfo[0], errorInfo[1]);
    }

    public void onSentMessage(string dummy)
    {
        BRANELORSysUtil.p("onSentMessage");
        if (OnSentMessage != null) OnSentMessage();
    }

    public void onSentTicketFailed(string error)
    {
        string[] errorInfo = error.Split('|');
        BRANELORSysUtil.p("onSentMessageFailed:" + error);
        if (OnSentTicketFailed != null) OnSentTicketFailed(errorInfo[0], errorInfo[1]);
    }

    public void onSentTicket(string dummy)
    {
        BRANELORSysUtil.p("onSentMessage");
        if (OnSentTicket != null) OnSentTicket();
    }

    /// <summary>
    /// Raises the event, then shows an alert whose title ends with the second part in brackets. For
    /// "x|42" the title ends in "(42)", and the message looked up for "42" is appended on a new
    /// line only if it is non-empty.
    /// </summary>
    public void onSentInvitationFailed(string error)
    {
        string[] errorInfo = error.Split('|');
        BRANELORSysUtil.p("onSentMessageFailed:" + error);
        if (OnSentInvitationFailed != null) OnSentInvitationFailed(errorInfo[0], errorInfo[1]);

        string codeMsg = LanteZoManager.instance.getKakaoErrorMessage(errorInfo[1]);
        string finalMsg = codeMsg.Equals(string.Empty) ? string.Empty : "\n" + codeMsg;

        LanteZoManager.instance.alert(TextManager.GetText("INVITATION_SENT_FAIL_TITLE") + "(" + errorInfo[1] + ")",
                                     TextManager.GetText("INVITATION_SENT_FAIL_BODY") + finalMsg);

    }
    public void onSentInvitation(string id)
    {
        BRANELORSysUtil.p("onSentInvitation:" + id);
        if (OnSentInvitation != null) OnSentInvitation(id);
    }
    //token
    public void onReceiveRefreshToken(string token)
    {
        BRANELORSysUtil.p("onReceiveRefreshToken");
        // Overwrites any earlier refresh token; getRefreshToken reads it back.
        SecuredPlayerPrefs.SetString(kRefTokenKey, token);
        SecuredPlayerPrefs.Save();
    }

    public void onReceiveAccessToken(string token)
    {
        BRANELORSysUtil.p("onReceiveAccessToken");
        SecuredPlayerPrefs.SetString(kAccTokenKey, token);
        SecuredPlayerPrefs.Save();
    }
    //getCurrentUserProfileCompleteEvent
    public void onLoadLocalUser(string data)
    { // id, nickname, message_blocked, profile_image_url
        // data must be a JSON object with user_id, nickname and profile_image_url, or the cast or
        // the ToString calls throw. Unlike localUser, this does not open an active session.
        BRANELORSysUtil.p(" **** onLoadLocalUser:" + data);

        localuser = (HashTable)MiniJSON.jsonDecode(data);

        OS_Player.instance.uid = localuser["user_id"].ToString();
        OS_Player.instance.name = localuser["nickname"].ToString();
        OS_Player.instance.profile_url = localuser["profile_image_url"].ToString();
        ResultLogger.logObject(localuser);

        if (OnLoadLocalUser != null) OnLoadLocalUser();
    }

    public void onLocalUserFailed(string dummy)
    {
        BRANELORSysUtil.p("onLocalUserFailed");
        if (OnLoadLocalUserFailed != null) OnLoadLocalUserFailed();
    }

    public void onRefreshLocalUser(string data)
    {// id, nickname, message_blocked, profile_image_url

        BRANELORSysUtil.p(" **** onLoadLocalUser:" + data);
        // Replaces localuser only; OS_Player keeps the values from the earlier load.
        localuser = (HashTable)MiniJSON.jsonDecode(data);
        if (OnRefreshLocalUser != null) OnRefreshLocalUser();
    }

    public void onRefreshLocalUserFailed(string dummy)
    {
        if (OnRefreshLocalUserFailed != null) OnRefreshLocalUserFailed();
    }

    public void onGetFriendsFailed(string dummy)
    {
        BRANELORSysUtil.p("onGetFriendsFailed");
        //getFriendsFailedEvent
        if (OnLoadFriends != null) OnLoadFriends();
    }

    public void onLoadFriends(string dummy)
    {
        BRANELORSysUtil.p("onLoadFriends:");
        //getFriendCompletedEvent
        if (OnLoadFriends != null) OnLoadFriends();
    }

    public void onLoadAppFriends(string dummy)
    {
        BRANELORSysUtil.p("onLoadAppFriends:");

        if (OnLoadAppFrends != null) OnLoadAppFrends();
    }

    /// <summary>
    /// Clears the four friend collections; app_friends_users and app_friends_uids are left
    /// untouched.
    /// </summary>
    private void clearFriendsCache()
    {
        all_friends.Clear();
        all_firends_uids.Clear();
        app_friends.Clear();
        random_invitation_candidates.Clear();
    }

    /// <summary>
    /// The path joins the cache directory and the file name with no separator added here. A failed
    /// delete is swallowed, so onUnregister carries on.
    /// </summary>
    public void deleteProfileImag(string uid)
    {
        string path = KakaoLBManager.getFBCacheDir() + KakaoLBManager.fbImgFileNm(uid);
        BRANELORSysUtil.p(" ****  deleteProfileImag:" + uid +" ;"+ path);

        if (File.Exists(path))
        {
            try
            {
                BRANELORSysUtil.p(" Delete;" + path);
                File.Delete(path);
            }
            catch (Exception) { }
        }
    }

    //unregisterCompleteEvent
    public void onUnregister(string dummy)
    {
        BRANELORSysUtil.p("onUnregister");
        // Reads localuser before it is set to null below, so a profile must be loaded when
        // unregister runs.
        deleteProfileImag(localuser["user_id"].ToString());
        clearFriendsCache();
        localuser = null;
        BRANELORLeaderboard.instance.clear();

        if (OnUnregister != null) OnUnregister();
    }

    //unregisterFailedEvent
    public void onUnregisterFailed(string dummy)
    {
        BRANELORSysUtil.p("onUnregisterFailed");
        if (OnUnregisterFailed != null) OnUnregisterFailed();
    }

    //logoutCompleteEvent
    public void onLogout(string dummy)
    {

        BRANELORSysUtil.p("onLogout");
        clearFriendsCache();
        localuser = null;
        BRANELORLeaderboard.instance.clear();

        if (OnLogout != null) OnLogout();
    }
    //logoutFailedEvent
    public void onLogoutFailed(string dummy)
    {
        BRANELORSysUtil.p("onLogoutFailed");
        if (OnLogoutFailed != null) OnLogoutFailed();
    }

    /// <summary>
    /// Shared entry for the Prime31 session event and the success branch of LoginCallback.
    /// </summary>
    private void sessionOpenedEvent()
    {
        onLogin(null);
    }
    //loginSucceededEvent
    public void onLogin(string dummy)
    {

        BRANELORSysUtil.p("onLogin");
        if (OnLogin != null) OnLogin();
    }
    /// <summary>
    /// The Prime31 error object is ignored; listeners only learn that login failed.
    /// </summary>
    private void HandleloginFailedEvent(P31Error obj)
    {
        onLoginFailed(null);
    }

    //loginFailedEvent
    public void onLoginFailed(string dummy)
    {
        print("onLoginFailed");
        if (OnLoginFailed != null) OnLoginFailed();
    }
    //getAppFriendsCompletedEvent

    //app friends 요청완료 이벤트 - 한명마다 여기 들어옴.
    public void onReceiveAppFriend(string friend)
    {
        BRANELORSysUtil.p(" **** onReceiveAppFriend:" + friend);

        // The decoded object's user_id, turned into text, is the key; a repeated id is ignored.
        HashTable htFriend = (HashTable)MiniJSON.jsonDecode(friend);
        if (!app_friends.ContainsKey(htFriend["user_id"].ToString()))
            app_friends.Add(htFriend["user_id"].ToString(), htFriend);
    }

    /// <summary>
    /// Builds the same four keys used elsewhere: message_blocked is always false, and the image URL
    /// comes from getProfileUrl.
    /// </summary>
    public void onReceiveAppFriend(FacebookFriend friend)
    {
        BRANELORSysUtil.p(" **** onReceive Facebook AppFriend:" + friend);
        HashTable htFriend = new HashTable();
        htFriend.Add("user_id", friend.id);
        htFriend.Add("nickname", friend.name);
        htFriend.Add("profile_image_url", getProfileUrl(friend.id));
        htFriend.Add("message_blocked", false);
        if (!app_friends.ContainsKey(htFriend["user_id"].ToString()))
            app_friends.Add(htFriend["user_id"].ToString(), htFriend);

    }

    /// <summary>
    /// Uses the Google player id as the key and keeps its icon URL as the profile image.
    /// </summary>
    public void onReceiveAppFriend(GooglePlayerTemplate friend)
    {
        HashTable htFriend = new HashTable();
        BRANELORSysUtil.p("adding app friend:"+friend.playerId);
        htFriend.Add("user_id", friend.playerId);
        htFriend.Add("nickname", friend.name);
        htFriend.Add("profile_image_url", friend.iconImageUrl);
        htFriend.Add("message_blocked", false);
        if (!app_friends.ContainsKey(htFriend["user_id"].ToString()))
            app_friends.Add(htFriend["user_id"].ToString(), htFriend);
    }

    //getReceivedFriendCompletedEvent
    public void onReceiveFriend(string friend)
    {
        // The JSON must include user_id and supported_device, and supported_device must parse as a
        // bool. The friend becomes an invitation candidate only when it parses as true.
        BRANELORSysUtil.p("***onReceiveFriend: " + friend);
        //["user_id", "nickname", "message_blocked", "profile_image_url"]
        HashTable htFriend = (HashTable)MiniJSON.jsonDecode(friend);
        all_friends.Add(htFriend["user_id"].ToString(), htFriend);
        all_firends_uids.Add(htFriend["user_id"].ToString());
        if (Boolean.Parse(htFriend["supported_device"].ToString()))
            random_invitation_candidates.Add(htFriend["user_id"].ToString());
    }

    /// <summary>
    /// Any n at or above Count returns null; a negative n passes the check, and the list indexer
    /// throws ArgumentOutOfRangeException.
    /// </summary>
    public string getAllFirendsUidByIndex(int n)
    {
        if (all_firends_uids.Count > n)
        {
            return all_firends_uids[n];
        }
        else
        {
            return null;
        }
    }

    public void onClearRegistration(string dummy)
    {
        BRANELORSysUtil.p("onClearRegistration");
    }

    public void onClearRegistrationFailed(string dummy)
    {
        BRANELORSysUtil.p("onClearRegistrationFailed");
    }

    public void onCloseCaulySquareOfferwall(string dummy)
    {
        if (OnCaulySquareClosed != null) OnCaulySquareClosed();
    }

    public void onWillSendInvitation(string id)
    {
        // Removes the first matching id; an id that is not a candidate leaves the list unchanged.
        random_invitation_candidates.Remove(id);
    }

    /// <summary>
    /// Picks from the candidates with an exclusive upper bound, so Count 3 gives index 0, 1 or 2,
    /// and returns that friend's all_friends entry. It returns null when there are no candidates.
    /// </summary>
    public HashTable KKUserInvitationCanditate()
    {
        if (random_invitation_candidates.Count > 0)
        {
            int ri = UnityEngine.Random.Range(0, random_invitation_candidates.Count);
            string uid = random_invitation_candidates[ri];
            return all_friends[uid];
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Compares against the active session's uid rather than localuser, so the two must refer to
    /// the same user for the lookups below to match.
    /// </summary>
    public bool isLocalUser(string id)
    {
        return uid().Equals(id);
    }

    public string uid()
    {
        return OS_LoginManager.instance.activeSession.uid;
    }

    /// <summary>
    /// Looks up the local user first, then all_friends, then app_friends, and returns null when the
    /// id is in none of them. The first branch needs localuser loaded.
    /// </summary>
    public string getProfileThumbUrl(string id)
    {

        if (isLocalUser(id))
        {
            return localuser["profile_image_url"].ToString();
        }
        else if (all_friends.ContainsKey(id))
        {// 전체 유저

            return all_friends[id]["profile_image_url"].ToString();
        }
        else if (app_friends.ContainsKey(id))
        { // 앱 유저
            return app_friends[id]["profile_image_url"].ToString();
        }
        else
        {
            return null;
        }

    }

    /// <summary>
    /// Same lookup order as getProfileThumbUrl, falling back to the NO_NAME text for unknown ids.
    /// </summary>
    public string getKKNameById(string id)
    {
       
        if (isLocalUser(id))
        {
            return localuser["nickname"].ToString();
        }
        else if (all_friends.ContainsKey(id))
        {// 전체 유저

            return all_friends[id]["nickname"].ToString();
        }
        else if (app_friends.ContainsKey(id))
        { // 앱 유저
            return app_friends[id]["nickname"].ToString();
        }
        else
        {
            return TextManager.GetText("NO_NAME");
        }
    }

    /// <summary>
    /// Stored flags are parsed from their text, so the false values added here and JSON booleans
    /// both work; an entry without the key throws NullReferenceException. Unknown ids return false.
    /// </summary>
    public bool getMessageBlocked(string id)
    {
        if (isLocalUser(id))
        {
            return Boolean.Parse(localuser["message_blocked"].ToString());
        }
        else if (all_friends.ContainsKey(id))
        {// 전체 유저

            return Boolean.Parse(all_friends[id]["message_blocked"].ToString());
        }
        else if (app_friends.ContainsKey(id))
        { // 앱 유저
            return Boolean.Parse(app_friends[id]["message_blocked"].ToString());
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Returns true unless an all_friends entry says otherwise, so unknown ids and entries without
    /// supported_device count as supported.
    /// </summary>
    public bool getSupportedDevice(string id)
    {
        if (all_friends.ContainsKey(id))
        {
            if (all_friends[id].ContainsKey("supported_device"))
                return Boolean.Parse(all_friends[id]["supported_device"].ToString());
        }
        return true;
    }

    /// <summary>
    /// Draws an index from the key count and walks the keys until it reaches that position. With an
    /// empty dictionary Range(0, 0) returns 0, the loop never runs and the result is null.
    /// app_friends_users must already exist, which requires coRetrieveAppFriends to have run.
    /// </summary>
    public string pickRandomAppFriends()
    {
        int n1 = UnityEngine.Random.Range(0, app_friends_users.Count);

        int i = 0;
        foreach (string user in app_friends_users.Keys)
        {
            if (i == n1)
            {
                return user;
            }
            i++;
        }
        return null;
    }

    /// <summary>
    /// 카톡앱이 깔려있어 바로 메시지가 전송 가능상태인 경우true ( 같은 카톡 플랫폼에서만)
    /// </summary>
    public bool canSendKakaoMessage(string to)
    {
        // Any id in either dictionary counts, including Facebook friends added by getFriends;
        // sendMsg uses this to choose its route.
        if (app_friends.ContainsKey(to) || all_friends.ContainsKey(to))
        {
            return true;
        }
        return false;
    }


    //
    // 시작하자마자 앱사용자 -> stage_progress의 친구순위 정보를 받아옴.
    //
    public void retrieveAppFriends()
    {
        StartCoroutine(coRetrieveAppFriends());
    }

    /// <summary>
    /// Empties or creates both collections, then requests the server's app friend list. On an ok
    /// status it clears the leaderboard and adds one social user per entry of the app_friends
    /// array, with rank i + 1, so the third entry gets rank 3. Any other status raises no event and
    /// leaves the collections empty.
    /// </summary>
    IEnumerator coRetrieveAppFriends()
    {
        // 다 지우자.
        if (app_friends_users != null)
        {
            app_friends_users.Clear();
            app_friends_uids.Clear();
        }
        else
        {
            app_friends_users = new Dictionary<string, BRANELORSocialUser>();
            app_friends_uids = new List<string>();
        }

        MCSWWW www;
        yield return StartCoroutine(BRANELORServerUtil.instance.coRequestWWW(www = new MCSWWW(BRANELORServerUtil.instance.getURL_app_friends())));
        if (www.wwwStatus == MCSWWW.WWW_STATUS.ok)
        {
            HashTable ht = (HashTable)MiniJSON.jsonDecode(www.www.text);
            BRANELORLeaderboard.instance.clear();

            // app 친구(app.. 깐)
            ArrayList users = ht["app_friends"] as ArrayList;

            for (int i = 0; i < users.Count; i++)
            {
                var ucFrom = BRANELORLeaderboard.instance.getSocialUser(users[i] as Hashtable, i + 1);
                // The uid is read with as string, so a non-string uid becomes a null key, and
                // Dictionary.Add throws on that and on a repeated uid.
                app_friends_users.Add((users[i] as Hashtable)["uid"] as string, ucFrom);
                app_friends_uids.Add((users[i] as Hashtable)["uid"] as string);
            }
            MonoBehaviour.print("got friends:" + app_friends_users.Count);

            if (OnRetrieveAppFriendsInfo != null)
            {
                OnRetrieveAppFriendsInfo();
            }

        }
    } //retrieveAppFriends



    /// <summary>
    /// The default text key ends in 00, 01 or 02, because Range(0, 3) excludes 3. A server invite
    /// table, when present, replaces it with the entry for the current OS. ##SENDER## and
    /// ##RECEIVER## are filled from localuser and getKKNameById, and the recipient is removed from
    /// the candidates whatever the send outcome.
    /// </summary>
    public void sendInviteMsg(string to)
    {
        string __msg = TextManager.GetText("__SEND_INVITE_" + UnityEngine.Random.Range(0, 3).ToString("00"));

        HashTable messageTable = GameProgressManager.GetInstance().Messages["invite"] as HashTable;
        if (messageTable != null)
        {
            __msg = messageTable[BRANELORSysUtil.getOS()].ToString();
        }

        sendMsg(to, string.Empty, __msg.Replace("##SENDER##", localuser["nickname"].ToString()).Replace("##RECEIVER##", getKKNameById(to)),
                           LanteZoManager.KK_MESSAGE_TYPE.invitation,
                           GameProgressManager.GetInstance().KakaoMsgTemplates["invite"].ToString(),
                           string.Empty,
                           GameProgressManager.GetInstance().KakaoMsgTemplates["kInviteMsgImgUrl"].ToString(),
                           localuser["nickname"].ToString(),
                           string.Empty);

        onWillSendInvitation(to);
    }

    /// <summary>
    /// Each filter value becomes a one-element list parsed from a literal JSON array; none gives
    /// null.
    /// </summary>
    public static List<object> getFriendsFilter(FRIENDS_FILTER filter)
    {
        // [“app_non_users”]

        if (filter == FRIENDS_FILTER.app_non_users)
            return Facebook.MiniJSON.Json.Deserialize("[\"app_non_users\"]") as List<object>; ;

        if (filter == FRIENDS_FILTER.app_users)
            return Facebook.MiniJSON.Json.Deserialize("[\"app_users\"]") as List<object>; ;
        return null;
    }

    /// <summary>
    /// Feeds fixed JSON through the same handlers the native side calls: onLoadLocalUser,
    /// onReceiveFriend and onReceiveAppFriend. all_friends is not cleared first, so a second call
    /// throws on the repeated friend ids.
    /// </summary>
    public void editorTestData()
    {

        print("editorTestData");
        // OS_Player.instance.uid is spliced into user_id without quotes, while the image URL is
        // also built from it.
        onLoadLocalUser("{\"status\":0,\"nickname\":\"TestUser\",\"profile_image_url\":\"http://graph.facebook.com/" + OS_Player.instance.uid + "/picture?type=large\",\"user_id\":" + OS_Player.instance.uid + ",\"hashed_talk_user_id\":\"HASHED_ID_A\",\"message_blocked\":true}");
        int i = 0;
        // The loop runs once, with j = 0. Only the second friend has supported_device true, so it
        // is the only new invitation candidate; its nickname becomes "0_name_0".
        for (int j = 0; j <1; j++)
        {
            onReceiveFriend("{\"user_id\":-10000000000000001,\"message_blocked\":false,\"profile_image_url\":\"http://profile.example/friend_a.jpg\",\"friend_nickname\":\"\",\"hashed_talk_user_id\":\"HASHED_ID_B\",\"supported_device\":false,\"nickname\":\"TestFriend\"}");
            onReceiveFriend("{\"user_id\":10000000000000002,\"message_blocked\":false,\"profile_image_url\":\"https://profile.example/friend_b.jpg\",\"friend_nickname\":\"\",\"hashed_talk_user_id\":\"HASHED_ID_C\",\"supported_device\":true,\"nickname\":\"" + i.ToString() + "_name_" + j.ToString() + "\"}");
            i++;
        }

        onReceiveAppFriend(" {\"nickname\":\"KK123\",\"profile_image_url\":\"https://profile.example/friend_b.jpg\",\"user_id\":10000000000000003,\"message_blocked\":true,\"friend_nickname\":\"\",\"hashed_talk_user_id\":\"HASHED_ID_D\"}");

    }
}
