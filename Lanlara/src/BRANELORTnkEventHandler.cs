/*
 * Receives Tnk SDK callbacks and rebroadcasts them as static events tagged with a placement. A
 * placement first calls request to prepare an ad, then show to display it. Two flags allow only
 * one prepare at a time: request clears isRequestSendReady, onLoad sets isReady, and show or
 * onFailure reset both so a new prepare can go out. Update retries the last requester every ten
 * seconds. Because the events are static, every subscriber hears every handler and must compare
 * the placement argument with itself.
 */
using UnityEngine;
using System;
using TnkAd;
using Lanlara.Util;
using DorroRix;


public class BRANELORTnkEventHandler : TnkAd.EventHandler {
    /// <summary>
    /// Seconds between automatic retries run from Update.
    /// </summary>
    const float requestRefreshInterval = 10f;
    public BRANELORTnkPlacementObject.ADS_TYPE adsType;

    /// <summary>
    /// Static, so they are shared by all handler instances; the placement argument says which
    /// placement the event concerns.
    /// </summary>
    public static event System.Action<int,PlacementBase> OnClose;
    public static event System.Action<int,PlacementBase> OnFail;
    public static event System.Action<PlacementBase> OnShow;
    public static event System.Action<bool,PlacementBase> OnVideoCompleted;
	public static event System.Action<int,PlacementBase> OnReturnQueryPoint;
    public static event System.Action<long,long,PlacementBase> OnReturnPurchaseItem;
    public static event System.Action<int,PlacementBase> OnReturnQueryPublishState;

    /// <summary>
    /// Seconds accumulated since the last automatic retry.
    /// </summary>
    float elapsed;

    /// <summary>
    /// True from onLoad until show or onFailure; show does nothing while it is false.
    /// </summary>
    public bool isReady = false;
    /// <summary>
    /// False while a prepare call is outstanding; request and requestAuto send nothing until
    /// onLoad, onFailure or show sets it back.
    /// </summary>
    bool isRequestSendReady = true;
    /// <summary>
    /// The placement that last triggered a prepare; requestAuto reuses it and onFailure reports it.
    /// </summary>
    BRANELORTnkPlacementObject requester;
	
    /// <summary>
    /// Counts request calls that were not stopped by the inhouse_interstitial early return.
    /// </summary>
    int requestedCnt = 0;
    #region implemented abstract members of EventHandler

    #region implemented abstract members of EventHandler

    /// <summary>
    /// After forwarding, it clears caller and the pending action, so any later event reports a null
    /// caller until show is called again.
    /// </summary>
    public override void onClose (int type)
    {
        print ("onClose:"+gameObject.gameObject.name);
        print("this.caller:"+caller);
        print ("tnkeventhandler onClose: type"+type);
        if(OnClose != null){
                OnClose(type,caller);
        } 
        pendingSuccessAction = null;
        caller = null;
    }

    /// <summary>
    /// Resets both flags so the next request or the ten-second retry can prepare again. It reports
    /// requester, not caller.
    /// </summary>
    public override void onFailure (int errCode)
    {
        print ("tnkeventhandler onFailure:"+errCode+gameObject.gameObject.name);
        isReady = false;
        isRequestSendReady = true;
        if(OnFail != null){
            OnFail(errCode,requester);
        } 
    }
    #endregion
		

    /// <summary>
    /// At 60 frames per second, elapsed passes 10 after about 601 frames. It is then reset to 0,
    /// not reduced by 10, so the leftover fraction is dropped.
    /// </summary>
    void Update ()
    {
        elapsed += Time.deltaTime;
        if (elapsed > requestRefreshInterval) {
            elapsed = 0;
            requestAuto();
        }
    }

    public override void onLoad ()
    {
        print ("tnkeventhandler onLoad: "+gameObject.gameObject.name +","+adsType);
        isReady = true;
        isRequestSendReady = true;
    }

    /// <summary>
    /// Set by show and cleared by onClose; the show, close, video and query events are tagged with
    /// it.
    /// </summary>
    BRANELORTnkPlacementObject caller ;
    public override void onShow ()
    {
        print ("tnkeventhandler onSHow :"+gameObject.gameObject.name+" , "+adsType + " caller:"+caller );
        if(OnShow != null){
            OnShow(caller);
        }
    }

    /// <summary>
    /// The success callback passed to show. It runs at most once, and only on an unskipped video
    /// completion.
    /// </summary>
    System.Action pendingSuccessAction;
    public override void onVideoCompleted (bool skipped)
    {
        print ("tnkeventhandler onVideoCompleted:");
        print ("tnkeventhandler skipped:"+skipped);
        print("tnkeventHandler pendingSuccessAction:"+pendingSuccessAction);
        if(!skipped && pendingSuccessAction != null){
            print("call pendingSuccessAction");
            pendingSuccessAction.Invoke();
        }
        // Cleared whether or not it ran, so a later completion cannot call it again.
        pendingSuccessAction = null;

        // Raised after the success action, and also when the video was skipped.
        if(OnVideoCompleted != null){
                OnVideoCompleted(skipped,caller);
        } 
    }

    public override void onReturnQueryPoint (int point)
    {
		if(OnReturnQueryPoint != null){
			OnReturnQueryPoint(point,caller);
		} 
    }

    public override void onReturnPurchaseItem (long curPoint, long seqId)
    {
		if(OnReturnPurchaseItem != null){
			OnReturnPurchaseItem(curPoint,seqId,caller);
		} 
    }

    public override void onReturnQueryPublishState (int state)
    {
		if(OnReturnQueryPublishState != null){
			OnReturnQueryPublishState(state,caller);
		} 
    }
    #endregion



    /// <summary>
    /// DontDestroyOnLoad keeps this handler, its flags and its requester across scene loads.
    /// </summary>
    void Awake(){
        isReady = false;
        isRequestSendReady = true;
        DontDestroyOnLoad (this);
    }

    /// <summary>
    /// Dispatches on the requester's adsType, not on this handler's own. The offerwall branch sends
    /// nothing. An inhouse_interstitial request returns early while requestedCnt is 0, so only
    /// other types can raise the count. Once the count is 1 or more, inhouse requests send nothing
    /// but still count.
    /// </summary>
    public void request(BRANELORTnkPlacementObject requester){
        if(requester.adsType == BRANELORTnkPlacementObject.ADS_TYPE.offewall){

        }else if(requester.adsType == BRANELORTnkPlacementObject.ADS_TYPE.video){
            if (!isReady && isRequestSendReady && !BRANELORSysUtil.isEditor ()) {
                print("tnk request video: "+requester.tnk_logic_name);
                this.requester = requester;
                TnkAd.Plugin.Instance.prepareVideoAd(requester.tnk_logic_name,gameObject.name);
                // Blocks further prepares until onLoad, onFailure or show reopens sending.
                isRequestSendReady = false;
            }
        }else if(requester.adsType == BRANELORTnkPlacementObject.ADS_TYPE.interstial){
            if (!isReady && isRequestSendReady && !BRANELORSysUtil.isEditor ()) {
                print("tnk request interstial: "+requester.tnk_logic_name);
                this.requester = requester;
                TnkAd.Plugin.Instance.prepareInterstitialAd (requester.tnk_logic_name, gameObject.name);
                isRequestSendReady = false;
            }
        }else if(requestedCnt < 1 && requester.adsType ==  BRANELORTnkPlacementObject.ADS_TYPE.inhouse_interstitial){
            return;
        }
	
        requestedCnt++;
    }

    /// <summary>
    /// Never retries when this handler's own type is inhouse_interstitial. It leaves
    /// isRequestSendReady unchanged, so after an onFailure it re-prepares every interval until
    /// onLoad arrives. The inhouse branch below runs only when the requester's type differs from
    /// the handler's.
    /// </summary>
    void requestAuto(){
        if(adsType == BRANELORTnkPlacementObject.ADS_TYPE.inhouse_interstitial){
            return;
        }
        if (requester != null && requester.adsType == BRANELORTnkPlacementObject.ADS_TYPE.video) {
            if (!isReady && isRequestSendReady && requester != null && !BRANELORSysUtil.isEditor ()) {
                print ("tnk request video:" + requester.tnk_logic_name);
                TnkAd.Plugin.Instance.prepareVideoAd (requester.tnk_logic_name, gameObject.name);
            }
        } else if (requester != null && requester.adsType == BRANELORTnkPlacementObject.ADS_TYPE.interstial) {
            if (!isReady && isRequestSendReady && requester != null && !BRANELORSysUtil.isEditor ()) {
                print ("tnk request interstial:" + requester.tnk_logic_name);
                TnkAd.Plugin.Instance.prepareInterstitialAd (requester.tnk_logic_name, gameObject.name);
            }

        } else if (requester != null && requester.adsType == BRANELORTnkPlacementObject.ADS_TYPE.inhouse_interstitial) {
            if (!isReady && isRequestSendReady && requester != null && !BRANELORSysUtil.isEditor ()) {
                print ("tnk request interstial inhouse:" + requester.tnk_logic_name);
                TnkAd.Plugin.Instance.prepareInterstitialAd (requester.tnk_logic_name, gameObject.name);
            }
        }

    }
   

    /// <summary>
    /// Records caller even when not ready, so later events are tagged with it. The branch uses this
    /// handler's adsType. With an offerwall type and isReady true, no ad is shown but the flags are
    /// still reset.
    /// </summary>
    public void show(BRANELORTnkPlacementObject caller, System.Action onSuccess){
        print(" tnk show: "+gameObject.name+" , "+caller.gameObject.name);
        this.caller = caller;
        print("this.caller:"+this.caller);
        if (isReady) {
            if(adsType == BRANELORTnkPlacementObject.ADS_TYPE.video){
                print ("BRANELOR_Ads : tnk : showVideoAd : " + caller.tnk_logic_name);
                pendingSuccessAction = onSuccess;
                    
                TnkAd.Plugin.Instance.showVideoAd (caller.tnk_logic_name);
                
            }else if(adsType == BRANELORTnkPlacementObject.ADS_TYPE.interstial){
                print ("BRANELOR_Ads : tnk : showInterstitialAd : " + caller.tnk_logic_name);
                pendingSuccessAction = onSuccess;
                TnkAd.Plugin.Instance.showInterstitialAd (caller.tnk_logic_name);
            }else if(adsType == BRANELORTnkPlacementObject.ADS_TYPE.inhouse_interstitial){
                print ("BRANELOR_Ads : tnk : showInterstitialAd : " + caller.tnk_logic_name);
                pendingSuccessAction = onSuccess;
                TnkAd.Plugin.Instance.showInterstitialAd (caller.tnk_logic_name);
            }
            
            // Marks the loaded ad as used and reopens sending, so the next request can prepare
            // again.
            isReady = false;
            isRequestSendReady = true;
        } else {
            print("BRANELOR_Ads : TNKEventHandler : not ready:"+caller.tnk_logic_name);
        }
    }
}
