/*
 * Counts recording shares and asks the server for a share reward when one is due. Each
 * upload-complete event bumps the persisted total. If the current UTC time has reached the
 * server-given next reward time, it starts a reward request, and the response is synced into game
 * progress and back into that time.
 */
using UnityEngine;
using System.Collections;
using System;

public class BRANELORServerRewardRequestManager : DorroRix.MonoSingletonBase<BRANELORServerRewardRequestManager> {
    public static event Action OnRecordingShareStatusUpdated;
    public BRANELORDailyPersistentInt todayShareCnt;
    public BRANELORPersistentInt totalShareCnt;
    private double nextRewardAvailableTime;
    
    /// <summary>
    /// The server response key that holds the next reward time; it also names the reward in the
    /// request URL.
    /// </summary>
    string key = "recordingshare";
    public void syncData (Hashtable r){
        if(r.ContainsKey(key)){
            nextRewardAvailableTime = r.getDouble(key);
        }
    }
	void OnEnable()
	{
		Everyplay.UploadDidComplete += Everyplay_UploadDidComplete;
	}

    public void Everyplay_UploadDidComplete(int videoId)
    {
		totalShareCnt.val++;
		if (canReceiveReward())
			StartCoroutine(coRequestShareReward());
    }

	IEnumerator coRequestShareReward()
	{
		MCSWWW www = new MCSWWW(BRANELORServerUtil.instance.getURL_receive_reward(key));
		yield return StartCoroutine(BRANELORServerUtil.instance.coRequestWWW(www));
		if (www.wwwStatus == MCSWWW.WWW_STATUS.ok)
		{
			Hashtable r = (Hashtable)DorroRix.MiniJSON.jsonDecode(www.www.text);
			GameProgressManager.GetInstance().syncResult(r);
			syncData(r);
		}
	}

	void OnDisable()
	{
		Everyplay.UploadDidComplete -= Everyplay_UploadDidComplete;
	}

	public bool hasShareHistory(){
		return totalShareCnt.val>0;
	}
	public bool canReceiveReward(){
        // Until syncData has stored a value, this field is 0.
        DateTime nextAvailableTime = BRANELORSysUtil.UnixTimeStampToDateTime(nextRewardAvailableTime);
        print("nextAvailableTime:" + nextAvailableTime);
        if (DorroRix.MonoSingletonBase<OSTimeManager>.instance.UTCNow >= nextAvailableTime){
            return true;
        }
        return false;
	}
}
