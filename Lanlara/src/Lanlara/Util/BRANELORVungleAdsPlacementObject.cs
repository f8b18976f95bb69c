/*
 * A placement backed by Vungle: while enabled it listens for Vungle's playable and finished
 * events, show plays an incentivized ad with this placement's id, and a completed view after this
 * object's own show reports the reward and raises OnVideoComplete.
 */
using UnityEngine;
using DorroRix;
using System.Collections.Generic;

namespace Lanlara.Util
{
		public class BRANELORVungleAdsPlacementObject : PlacementBase
		{
		
				public DorroRix.VedioRewardInfo.REWARD_TYPE rewardType;
				/// <summary>
				/// Holds the last value from Vungle's playable event.
				/// </summary>
				private bool _isReady = false;

				public BRANELORVungleAdsPlacementObject ()
				{
				}

				public override event System.Action<PlacementBase> OnVideoComplete;

				void OnEnable ()
				{
						// The Vungle events are static, so every enabled instance receives each
						// finish; the isShowed check below filters them.
						Vungle.adPlayableEvent += adPlayableEvent;
						Vungle.onAdFinishedEvent += onAdFinishedEvent;
						base.OnEnable ();
				}

				void adPlayableEvent (bool playable)
				{
						_isReady = playable;
				}

				void OS_Player_onPlayerUpdated ()
				{

				}

				void OnDisable ()
				{
						Vungle.adPlayableEvent -= adPlayableEvent;
						Vungle.onAdFinishedEvent -= onAdFinishedEvent;
						base.OnDisable ();
				}

				void onAdFinishedEvent (AdFinishedEventArgs arg)
				{
						Debug.Log ("onAdFinishedEvent. watched: " + arg.TimeWatched + ", length: " + arg.TotalDuration + ", isCompletedView: " + arg.IsCompletedView);
						// Only the instance whose show set isShowed handles the finish, and it
						// clears the flag first, so a second finish event for the same play is
						// ignored.
						if (!isShowed) {
								return;
						}
						isShowed = false;
						// An incomplete view gets neither a reward report nor the completion
						// event.
						if (arg.IsCompletedView) {
								// Coins report the configured coin count and tickets the ticket
								// count; none sends no report but still raises the event.
								if (rewardType != VedioRewardInfo.REWARD_TYPE.none) {
										BRANELORServerUtil.instance.sendClick (() => {
										}, () => {
												print ("fail");
										}, "click_code", "video_reward",
				        								"click_id", System.Guid.NewGuid ().ToString (),
				        								"reward_type", rewardType.ToString (),
				        								"reward_value", rewardType == DorroRix.VedioRewardInfo.REWARD_TYPE.coins ?
				        								BRANELORServerGameSettingConfigManager.instance.config.videoAdsRewardCoinsCount :
				        								BRANELORServerGameSettingConfigManager.instance.config.videoAdsRewardTicketsCount);
                            
								}
								
        
								if (OnVideoComplete != null) {
										OnVideoComplete (this);
                        
								}
						}
				}

				public override bool isReady ()
				{                          
						// The availability check takes no placement id, so every Vungle placement
						// reports the same readiness.
						bool b = Vungle.isAdvertAvailable ();                       
						Debug.Log ("BRANELOR_Ads : BRANELORVungleAdsPlacementObject:" + b);       
						return b;

				}

				public override bool canSkip ()
				{
						return weight == 0;
				}

				public override bool show ()
				{
						if (Vungle.isAdvertAvailable ()) {

								Dictionary<string,object> vAdOptions = new Dictionary<string,object> ();
								// The options request an incentivized ad in the default
								// orientation and pass PlacementID as the Vungle placement.
								vAdOptions.Add ("incentivized", true);
								vAdOptions.Add ("orientation", VungleAdOrientation.Default);
								vAdOptions.Add ("placement", PlacementID);

								Vungle.playAdWithOptions (vAdOptions);
                           
								isShowed = true;
								return true;
						} else {	
								print ("BRANELOR_Ads :BRANELORVungleAdsPlacementObject : not ready:");
								isShowed = false;
								return false;
						}
				}

				public override void hide ()
				{
				}
		}
}
