/*
 * Scene-wide holder, reached through instance set in Awake, for the requested commander, the
 * invited user and the helper user. The two serializable classes carry a user id, name and profile
 * URL.
 */
using UnityEngine;

public class OS_RequestCommander : MonoBehaviour {

	public static OS_RequestCommander instance = null;
	public OS_PD_CommanderInfo requestCommander = null;
	public OS_InviteUser inviteUser = null;
	public bool createOnGameStart = false;
	public OS_HelperUser helperUser = null;

	// Use this for initialization
	void Awake () {
		instance = this;
	}

	/// <summary>
	/// Clears only the request and the invite; helperUser and createOnGameStart keep their values.
	/// </summary>
	public void reset()
	{
		requestCommander = null;
		inviteUser = null;
	}
}

[System.Serializable]
public class OS_InviteUser
{
	public string invite_uid;
	public string invite_name;
	public string invite_profile_url;
}

[System.Serializable]
public class OS_HelperUser
{
	public string uid;
	public string name;
	public string profile_url;
}
