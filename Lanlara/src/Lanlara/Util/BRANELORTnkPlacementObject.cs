/*
 * Drives a Tnk ad placement. At Start it finds the event handler whose adsType matches and, if
 * autoStart is set, asks it to prepare an ad. show opens the offerwall directly and routes the
 * other types through the handler. For rewarded videos, the unskipped-completion callback reports
 * the reward to the server. The handler's static events reach every placement, so each one
 * compares the event's caller with itself before acting.
 */
using UnityEngine;
using TnkAd;
using Lanlara.Util;
using System;
using DorroRix;

namespace Lanlara.Util
{
    /// <summary>
    /// A placement backed by the Tnk SDK. It sends its work to the BRANELORTnkEventHandler that has the
    /// same adsType, and it reacts only to the events whose caller is this instance.
    /// </summary>
    public class BRANELORTnkPlacementObject:PlacementBase
    {

        /// <summary>
        /// Chooses both the handler getHandler picks and which SDK prepare and show calls are made.
        /// </summary>
        public enum ADS_TYPE{
            offewall,
            interstial,
            video,
            inhouse_interstitial
        }
        public ADS_TYPE adsType;
        /// <summary>
        /// When it is none, a completed video sends no reward request.
        /// </summary>
        public DorroRix.VedioRewardInfo.REWARD_TYPE rewardType;
        /// <summary>
        /// Passed to the SDK's prepare and show calls.
        /// </summary>
        public string tnk_logic_name;

        /// <summary>
        /// Filled by getHandler at Start. If no handler matches, request sends nothing, and isReady
        /// needs it for every type except offerwall.
        /// </summary>
        public BRANELORTnkEventHandler handler;
        #region implemented abstract members of PlacementBase

        public override event System.Action<PlacementBase> OnContentsShow;

        public override event System.Action<PlacementBase> OnContentsHide;

        public override event System.Action<PlacementBase> OnVideoComplete;
        void OnEnable ()
        {
            BRANELORTnkEventHandler.OnShow += BRANELORTnkEventHandler_OnShow;
            BRANELORTnkEventHandler.OnClose += BRANELORTnkEventHandler_OnClose;
            BRANELORTnkEventHandler.OnFail += BRANELORTnkEventHandler_OnFail;
            BRANELORTnkEventHandler.OnVideoCompleted += BRANELORTnkEventHandler_OnVideoCompleted;


            OS_PlayerData.OnPlayerDataUpdated += OS_Player_onPlayerUpdated;	
            base.OnEnable ();
        }

        void OnDisable ()
        {
            BRANELORTnkEventHandler.OnShow -= BRANELORTnkEventHandler_OnShow;
            BRANELORTnkEventHandler.OnClose -= BRANELORTnkEventHandler_OnClose;
            BRANELORTnkEventHandler.OnFail -= BRANELORTnkEventHandler_OnFail;
            BRANELORTnkEventHandler.OnVideoCompleted -= BRANELORTnkEventHandler_OnVideoCompleted;


            OS_PlayerData.OnPlayerDataUpdated -= OS_Player_onPlayerUpdated;
            base.OnDisable ();
        }



        void BRANELORTnkEventHandler_OnReturnPurchaseItem (long curPoint, long seqId, PlacementBase caller)
        {
        }

        void BRANELORTnkEventHandler_OnClose (int obj, PlacementBase caller)
        {
            print("BRANELORTnkEventHandler_OnClose : "+obj+" caller:"+caller.gameObject.name+" this:"+gameObject.name);
            if(this.Equals(caller)){
                print("try OnContentsHide");
                if (OnContentsHide != null) {
                    OnContentsHide (this);
                }
            }
        }

        /// <summary>
        /// After raising show, it calls request. The handler's show has already reset the flags, so
        /// the next ad is prepared while the current one is on screen.
        /// </summary>
        void BRANELORTnkEventHandler_OnShow (PlacementBase caller)
        {
            if(this.Equals(caller)){
                if (OnContentsShow != null) {
                    OnContentsShow (this);
                }
                request ();
            }
        }

        /// <summary>
        /// Raised for skipped videos too; skipped is only logged here.
        /// </summary>
        void BRANELORTnkEventHandler_OnVideoCompleted (bool skipped, PlacementBase caller)
        {
            print("BRANELORTnkPlacementObject BRANELORTnkEventHandler_OnVideoCompleted skipped:" +skipped);
            if(this.Equals(caller)){
                print("i'm caller: "+gameObject.name);
                if (OnVideoComplete != null) {
                    OnVideoComplete (this);
                }
            }
        }

        /// <summary>
        /// The handler tags failures with its requester, so this stores the code on the placement
        /// that asked for the ad.
        /// </summary>
        void BRANELORTnkEventHandler_OnFail (int obj, PlacementBase caller)
        {
            if(this.Equals(caller)){
                errCode = obj;
            }
        }
        #endregion
		
        void Start ()
        {
            getHandler ();
            if (autoStart) {
                request ();
            }
        }

        public override void run(){
            request ();
        }
        /// <summary>
        /// When several active handlers share the adsType, the last one returned by
        /// FindObjectsOfType wins.
        /// </summary>
        void getHandler(){
            var handlers = GameObject.FindObjectsOfType<BRANELORTnkEventHandler> ();
            foreach (var item in handlers) {
                if(item.adsType == adsType){
                    handler = item;
                }
            }
        }

        void OS_Player_onPlayerUpdated ()
        {
		
        }
	
        /// <summary>
        /// Needs a handler and permission from canSendRequest; onRequestSent runs after the request
        /// is handed over.
        /// </summary>
        void request(){
			
            if (handler != null && canSendRequest()) {
                handler.request(this);
                onRequestSent ();
            }
        }
		
        /// <summary>
        /// The offerwall is always treated as ready; the other types report the shared handler's
        /// flag.
        /// </summary>
        public override bool isReady ()
        {
            if (adsType == ADS_TYPE.offewall) {
                return true;
            }

            var result = handler.isReady;
            return result;
        }
		
        /// <summary>
        /// Skippable only at weight 0, whatever the readiness.
        /// </summary>
        public override bool canSkip ()
        {
            return (weight == 0);
        }
		
        /// <summary>
        /// Returns false when not ready, and otherwise returns true once the ad has been handed
        /// over.
        /// </summary>
        public override bool show ()
        {
            if (!isReady ()) {
                return false;
            }
            if (adsType == ADS_TYPE.offewall) {
                print("BRANELOR_Ads : tnk : offewall");
                TnkAd.Plugin.Instance.showAdList(TextManager.GetText("OFFERWALL_TITLE"));
            } else if(adsType == ADS_TYPE.video){
                print ("BRANELOR_Ads : tnk : video show");
                // The handler runs this only on an unskipped video completion. The request carries
                // a fresh GUID as click_id. Its reward_value is the coin count when rewardType is
                // coins, and the ticket count otherwise.
                handler.show (this, ()=>{
                    print ("BRANELOR_Ads : tnk : video show success");

                    if(rewardType != VedioRewardInfo.REWARD_TYPE.none){
                        BRANELORServerUtil.instance.sendClick (()=>{
                            LanteZoManager.instance.alert ("REWARD_COMPLETE_TITLE","Chekc your inbox for reward");
                        },()=>{
                            print ("fail");
                        },"click_code","video_reward","click_id",Guid.NewGuid().ToString(),"reward_type", rewardType.ToString(),"reward_value", rewardType == VedioRewardInfo.REWARD_TYPE.coins ? 
                            BRANELORServerGameSettingConfigManager.instance.config.videoAdsRewardCoinsCount : 
                            BRANELORServerGameSettingConfigManager.instance.config.videoAdsRewardTicketsCount
                        );        
                        
                    }

                   
                });
                
               
            }else if(adsType == ADS_TYPE.interstial){
                // The callback is empty, and the handler would invoke it only from
                // onVideoCompleted.
                handler.show (this, ()=>{
                });
                
               
            }else if(adsType == ADS_TYPE.inhouse_interstitial){
                print("tnk inhouse_interstitial: show :=> handler:"+handler.gameObject.name);
                handler.show (this, ()=>{
                    
                });
               
            }

            // Returns true once the ad was handed over to be shown.
            return true;
        }
		
        public override void hide ()
        {

        }
		
        /// <summary>
        /// Only counts requests; no weight adjustment follows here.
        /// </summary>
        public override void onPlacementRequested ()
        {
            opendCnt++;
        }
    }
}
