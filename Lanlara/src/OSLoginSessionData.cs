/*
 * Holds login state in three serializable classes: the user a native game service signed in, a
 * login session, and an account migration in progress. The session and the migration can be
 * written to SecuredPlayerPrefs and read back, each under its own fixed keys, so storing one never
 * touches the other. Every write path ends with SecuredPlayerPrefs.Save, which flushes the values
 * to storage. Every read path falls back to empty strings and to 0 cast to LOGIN_TYPE when a key
 * has never been stored.
 */
using UnityEngine;
using System;

[System.Serializable]
public class OSNativeGameServiceUser
{        
    public string uid;          // for authenticate.
    public string name;         // name.
    public string profile_url;  // profile picture link.
    public OS_LoginManager.LOGIN_TYPE loginType;

    /// <summary>
    /// Starting from clear() means a freshly built user reports isSignedIn as false until a login
    /// type is assigned.
    /// </summary>
    public OSNativeGameServiceUser()
    {
        clear();
    }

    // important method to check whether it is signed in or not.
    public bool isSignedIn { get { return loginType != OS_LoginManager.LOGIN_TYPE.undefined; }}

    /// <summary>
    /// Resets every field, and setting loginType to undefined is what makes isSignedIn return false
    /// afterwards.
    /// </summary>
    public void clear()
    {
        this.uid = string.Empty;
        this.name = string.Empty;
        this.profile_url = string.Empty;
        this.loginType = OS_LoginManager.LOGIN_TYPE.undefined;
    }

    /// <summary>
    /// For a gamecenter login the stored id is converted through GameUtil.getGameCenterIdToUID, and
    /// the conversion runs once for the log line and again for the return value. Every other login
    /// type returns uid unchanged.
    /// </summary>
    public string UID {
        get {
            if (this.loginType == OS_LoginManager.LOGIN_TYPE.gamecenter) {
                BRANELORSysUtil.p("uid:" + this.uid + " >> " + GameUtil.getGameCenterIdToUID(this.uid));
                return GameUtil.getGameCenterIdToUID(this.uid);
            }
            return this.uid;
        }
    }

}

[System.Serializable]
public class OSLoginSession
{
    public string uid;          // for authenticate.
    public string name;         // name.
    public string profileUrl;   // profile picture link.
    public OS_LoginManager.LOGIN_TYPE loginType;

    /// <summary>
    /// Despite the GUEST prefix, these keys hold the session of any login type that setSession
    /// saves.
    /// </summary>
    private static string K_LOGIN_SESSION_LOGIN_TYPE = "OS_LOGIN_SESSION_LOGIN_TYPE";
    private static string K_GUEST_UID_KEY = "OS_GUEST_UID";
    private static string K_GUEST_UID_NAME = "OS_GUEST_NAME";
    private static string K_GUEST_UID_PROFILE_URL = "OS_GUEST_PROFILE_URL";

    public OSLoginSession()
    {}

    // set session params with save option.(SecurePlayerPrefs)
    public void setSession(string uid, string name, string profileUrl, OS_LoginManager.LOGIN_TYPE loginType, bool save = false)
    {
        this.uid = uid;
        this.name = name;
        this.profileUrl = profileUrl;
        this.loginType = loginType; // once you get login info, you just save login data to the device until you migrate.

        // Without save the change lives only in memory, and a later restoreSession brings back
        // whatever was last stored.
        if (save) {
            SecuredPlayerPrefs.SetString(K_GUEST_UID_KEY, this.uid);
            SecuredPlayerPrefs.SetString(K_GUEST_UID_NAME, this.name);
            SecuredPlayerPrefs.SetString(K_GUEST_UID_PROFILE_URL, this.profileUrl);
            SecuredPlayerPrefs.SetInt(K_LOGIN_SESSION_LOGIN_TYPE, (int)this.loginType);     
            SecuredPlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Overwrites all four fields from storage, so any values set in memory without saving are
    /// lost.
    /// </summary>
    public void restoreSession()
    {
        this.uid = SecuredPlayerPrefs.GetString(K_GUEST_UID_KEY, string.Empty);
        this.name = SecuredPlayerPrefs.GetString(K_GUEST_UID_NAME, string.Empty);
        this.profileUrl = SecuredPlayerPrefs.GetString(K_GUEST_UID_PROFILE_URL, string.Empty);
        this.loginType = (OS_LoginManager.LOGIN_TYPE)SecuredPlayerPrefs.GetInt(K_LOGIN_SESSION_LOGIN_TYPE, 0);
    }

    public void clearSession()
    {
        // Passes save as true, so the stored copy is wiped as well as the fields in memory.
        setSession(string.Empty, string.Empty, string.Empty, OS_LoginManager.LOGIN_TYPE.undefined, true);
    }
}

[System.Serializable]
public class OSMigrationInfo
{
    public OS_LoginManager.LOGIN_TYPE migrationTo;
    public string   guest_id;
    public OSMigrationInfo()
    {}

    // for migration params.
    private static string K_GUEST_IN_MIGRATION      = "OS_GUEST_PROFILE_IN_MIGRATION";
    private static string K_GUEST_UID_MIGRATION     = "OS_GUEST_UID_PROFILE_IN_MIGRATION";

    /// <summary>
    /// Besides recording the target login type and guest id, this clears the local user held by the
    /// Facebook manager singleton before persisting.
    /// </summary>
    public void setMigrationTo(OS_LoginManager.LOGIN_TYPE migrationTo, string guest_id)
    {
        this.migrationTo = migrationTo;
        this.guest_id = guest_id;

        // clear out if you detected user get login info.
        DorroRix.MonoSingletonBase<BRANELORFacebookManager>.instance.clearLocaluser();

        // The migration target is stored as its integer enum value, and restore casts it back the
        // same way.
        SecuredPlayerPrefs.SetInt(K_GUEST_IN_MIGRATION, (int)this.migrationTo);
        SecuredPlayerPrefs.SetString(K_GUEST_UID_MIGRATION, this.guest_id);
        SecuredPlayerPrefs.Save();
    }

    /// <summary>
    /// Mirrors setMigrationTo with undefined and an empty id, and it does not touch the Facebook
    /// manager.
    /// </summary>
    public void clearMigration()
    {
        this.migrationTo = OS_LoginManager.LOGIN_TYPE.undefined;
        this.guest_id = string.Empty;
        SecuredPlayerPrefs.SetInt(K_GUEST_IN_MIGRATION, (int)this.migrationTo);
        SecuredPlayerPrefs.SetString(K_GUEST_UID_MIGRATION, string.Empty);             
        SecuredPlayerPrefs.Save();
    }

    /// <summary>
    /// Fields stay at undefined-or-0 and empty when nothing was ever stored.
    /// </summary>
    public void restore()
    {
        this.migrationTo= (OS_LoginManager.LOGIN_TYPE)SecuredPlayerPrefs.GetInt(K_GUEST_IN_MIGRATION, 0);
        this.guest_id = SecuredPlayerPrefs.GetString(K_GUEST_UID_MIGRATION, string.Empty);
    }
}
