// Stand-in for Stan's Assets' GoogleCloudMessageService: there is no device to register for push, so registration reports failure one frame later and no message arrives.
using System;

public class GoogleCloudMessageService : SA.Common.Pattern.Singleton<GoogleCloudMessageService>
{
    public static event Action<GP_GCM_RegistrationResult> ActionCMDRegistrationResult;

    public static event Action<string> ActionCouldMessageLoaded;

    // The push registration id; none here.
    public string registrationId
    {
        get { return null; }
    }

    public void RgisterDevice()
    {
        Console.WriteLine("[GCM] RgisterDevice(): no device to register");
        StandInUpdater.NextFrame(() =>
        {
            if (ActionCMDRegistrationResult != null)
                ActionCMDRegistrationResult(new GP_GCM_RegistrationResult(false));
        });
    }
}
