/*
 * Persistent singleton that requests cloud messaging registration on Awake and records the
 * outcome. Handlers are attached in OnEnable and removed in OnDisable, so results are handled only
 * while the component is enabled. ready turns true after success or failure, so callers should
 * also check deviceToken, which is not assigned on failure.
 */
using UnityEngine;
using System;

public class MCSGCMManager : DorroRix.MonoSingletonBase<MCSGCMManager>
{
    public string deviceToken;
    public bool ready;

    void Awake()
    {
		base.Awake ();
        ready = false;
        DontDestroyOnLoad(this);
        Reg();
    }

    void Reg()
    {
        SA.Common.Pattern.Singleton<GoogleCloudMessageService>.Instance.RgisterDevice();
    }
    
    #region OnExpensionDownload

    public static event System.Action OnExpensionDownloadCancelClose;  
    #endregion

    #region OnEnable/OnDisable
    void OnEnable()
    {
        GoogleCloudMessageService.ActionCMDRegistrationResult += HandleActionCMDRegistrationResult;
        GoogleCloudMessageService.ActionCouldMessageLoaded += GoogleCloudMessageService_ActionCouldMessageLoaded;
    }

    void GoogleCloudMessageService_ActionCouldMessageLoaded(string obj)
    {
    }

    void OnDisable()
    {
        GoogleCloudMessageService.ActionCMDRegistrationResult -= HandleActionCMDRegistrationResult;
        GoogleCloudMessageService.ActionCouldMessageLoaded -= GoogleCloudMessageService_ActionCouldMessageLoaded;
    }
    #endregion

    void HandleActionCMDRegistrationResult(GP_GCM_RegistrationResult res)
    {
        // On success the token is taken from the service's registrationId rather than from the
        // result object.
        if (res.isSuccess)
        {
            deviceToken = SA.Common.Pattern.Singleton<GoogleCloudMessageService>.Instance.registrationId;
            print("GCM REG ID: " + SA.Common.Pattern.Singleton<GoogleCloudMessageService>.Instance.registrationId);
            
        }
        else
        {
            print("GCM registration failed");
        }

        ready = true;
    }
}
