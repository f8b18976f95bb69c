/*
 * A placement backed by Unity Ads: readiness and showing both go through its Unity Ads placement
 * id, and a finished view reports the reward to the server when the reward type is not none, then
 * raises OnVideoComplete. Each show also passes a gamerSid built from the user id, placement id,
 * OS and both reward counts.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using DorroRix;
namespace Lanlara.Util
{
		public class BRANELORUnityAdsPlacementObject : PlacementBase
		{
				public string unityads_placement_id;
				public DorroRix.VedioRewardInfo.REWARD_TYPE rewardType;

				public BRANELORUnityAdsPlacementObject ()
				{
				}

				/// <summary>
				/// Overrides the base event, so the manager's subscriptions made through
				/// PlacementBase land on this event, which is the one raised below.
				/// </summary>
				public override event System.Action<PlacementBase> OnVideoComplete;

				void OnEnable ()
				{
						// Subscribes to player data updates before calling the base OnEnable; the
						// handler does nothing.
						OS_PlayerData.OnPlayerDataUpdated += OS_Player_onPlayerUpdated;
						base.OnEnable ();
				}

				void OS_Player_onPlayerUpdated ()
				{

				}

				void OnDisable ()
				{
						OS_PlayerData.OnPlayerDataUpdated -= OS_Player_onPlayerUpdated;
						base.OnDisable ();
				}

				public override bool isReady ()
				{
						// Readiness is checked with the placement id, so this reports whether
						// this placement's content is ready.
						bool b = Advertisement.IsReady (unityads_placement_id);
						Debug.Log ("BRANELOR_Ads : BRANELORUnityAdsPlacementObject:" + b + " : " + unityads_placement_id);       
						return b;
				}

				/// <summary>
				/// A zero weight marks the placement skippable, which drops it from WaitAndShow's
				/// candidate list.
				/// </summary>
				public override bool canSkip ()
				{
						return weight == 0;
				}

				public override bool show ()
				{
						// Readiness is checked again here, so show behaves the same when called
						// without isReady first.
						if (UnityEngine.Advertisements.Advertisement.IsReady (unityads_placement_id)) {
								Advertisement.Show (unityads_placement_id, new ShowOptions {
										resultCallback = result => {
												Debug.Log ("BRANELOR_Ads : UnityAds show result:" + result.ToString ());
												switch (result) {
												case ShowResult.Failed:                     
														break;
												case ShowResult.Skipped:
														break;
												case ShowResult.Finished:
														if (rewardType != VedioRewardInfo.REWARD_TYPE.none) {
																// The reward value is the server-configured coin
																// count for coins and the ticket count otherwise;
																// the success callback is empty and failure only
																// prints.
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
														break;
												}
										},
										gamerSid = string.Format ("{0}|{1}|{2}|{3}|{4}", 
						                          OS_LoginManager.instance.activeSession.uid, 
						                          unityads_placement_id, BRANELORSysUtil.getOS (), 
						                          BRANELORServerGameSettingConfigManager.instance.config.videoAdsRewardTicketsCount, 
						                          BRANELORServerGameSettingConfigManager.instance.config.videoAdsRewardCoinsCount)
								});
                           
								// isShowed is set once Show is called, whatever the later result.
								isShowed = true;
								return true;
						} else {	
								print ("BRANELOR_Ads :UnityAds : not ready:" + unityads_placement_id);
								isShowed = false;
								return false;
						}
				}

				public override void hide ()
				{
				}
		}
}
