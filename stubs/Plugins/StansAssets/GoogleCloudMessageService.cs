// Stand-in for Stan's Assets' GoogleCloudMessageService: registration succeeds one frame later with a registration id of this device (its data folder); no message arrives.
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class GoogleCloudMessageService : SA.Common.Pattern.Singleton<GoogleCloudMessageService>
{
    public static event Action<GP_GCM_RegistrationResult> ActionCMDRegistrationResult;

    public static event Action<string> ActionCouldMessageLoaded;

    string m_RegistrationId;

    // The push registration id, once the device has registered.
    public string registrationId
    {
        get { return m_RegistrationId; }
    }

    public void RgisterDevice()
    {
        Console.WriteLine("[GCM] RgisterDevice()");
        StandInUpdater.NextFrame(() =>
        {
            using (SHA256 sha = SHA256.Create())
                m_RegistrationId = "gcm-" + Convert.ToHexString(sha.ComputeHash(Encoding.UTF8.GetBytes(Application.persistentDataPath))).Substring(0, 24).ToLowerInvariant();
            Console.WriteLine("[GCM] registered: " + m_RegistrationId);
            if (ActionCMDRegistrationResult != null)
                ActionCMDRegistrationResult(new GP_GCM_RegistrationResult(true));
        });
    }
}
