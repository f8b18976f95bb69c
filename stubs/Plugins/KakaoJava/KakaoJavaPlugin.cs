// Stand-in for the Java side of the game's Kakao sign-in plugin (com.dorrorix.KakaoManager): signs in the one local user from StandInSettings, posts stories for it, and answers as the device does, by messages to the "Kakao Manager" object one frame later.
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

internal sealed class KakaoJavaPlugin : JavaClassStandIn
{
    const string Receiver = "Kakao Manager";

    bool m_Authenticated;

    public override string ClassName
    {
        get { return "com.dorrorix.KakaoManager"; }
    }

    public override object Call(string methodName, object[] args)
    {
        switch (methodName)
        {
            case "getInstance":
                return this;
            case "init":
                // The access token kept from the last sign-in keeps that user signed in.
                m_Authenticated = StandInSettings.HasSignInUser && Token() == (string)args[3];
                break;
            case "isAuthenticated":
                return m_Authenticated;
            case "login":
                m_Authenticated = StandInSettings.HasSignInUser;
                if (m_Authenticated)
                {
                    Send("onReceiveAccessToken", Token());
                    Send("onLogin", "");
                }
                else
                    Send("onLoginFailed", "");
                break;
            case "localUser":
                if (m_Authenticated)
                    Send("onLoadLocalUser", JsonConvert.SerializeObject(new Dictionary<string, string> {
                        { "user_id", StandInSettings.SignInUserId }, { "nickname", StandInSettings.SignInDisplayName },
                        { "profile_image_url", "" } }));
                else
                    Send("onLocalUserFailed", "");
                break;
            case "getFriends":
                Send("onLoadFriends", "");
                break;
            case "logout":
                m_Authenticated = false;
                Send("onLogout", "");
                break;
            case "postStory":
                // The story (the image at args[0], the body args[1]) is posted.
                Send("onPostStoryComplete", "");
                break;
            case "unregister":
                m_Authenticated = false;
                Send("onUnregister", "");
                break;
        }
        return null;
    }

    static string Token()
    {
        return "kakao-token-" + StandInSettings.SignInUserId;
    }

    // As the plugin's UnitySendMessage: the named object receives the message on a later frame.
    static void Send(string methodName, string value)
    {
        StandInUpdater.NextFrame(() =>
        {
            GameObject receiver = GameObject.Find(Receiver);
            if (receiver != null)
                receiver.SendMessage(methodName, value);
        });
    }
}
