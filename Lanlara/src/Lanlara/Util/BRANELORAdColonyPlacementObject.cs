/*
 * Wraps an AdColony rewarded-video zone as a PlacementBase. isReady asks the SDK whether the zone
 * has a video, and show plays it and records isShowed. The SDK's static result event is subscribed
 * only while the component is enabled, and a successful result raises OnVideoComplete.
 */
using System;
using System.Security.Cryptography;

using UnityEngine;
using UnityEngine.Advertisements;
using DorroRix;

namespace Lanlara.Util {
	public class BRANELORAdColonyPlacementObject : PlacementBase {
		public string adcolony_zone_id_android;
		public string adcolony_zone_id_ios;

		public DorroRix.VedioRewardInfo.REWARD_TYPE rewardType;

		/// <summary>
		/// Returns the Android zone id on every platform; isReady and show both use this property.
		/// </summary>
		public string adcolony_placement_id {
			get {
				return adcolony_zone_id_android;
			}
		}

		public override event System.Action<PlacementBase> OnVideoComplete;

		void OnEnable() {
			AdColony.OnV4VCResult += AdColony_OnV4VCResult;
			OS_PlayerData.OnPlayerDataUpdated += OS_Player_onPlayerUpdated;

			base.OnEnable();
		}

		void OS_Player_onPlayerUpdated() {
		}

		void OnDisable() {
			AdColony.OnV4VCResult -= AdColony_OnV4VCResult;
			OS_PlayerData.OnPlayerDataUpdated -= OS_Player_onPlayerUpdated;

			base.OnDisable();
		}

		public override bool isReady() {
			bool ready = AdColony.IsV4VCAvailable(adcolony_placement_id);
			print("BRANELOR_Ads :ad colony : ready:" + adcolony_placement_id + " -> " + ready);

			return ready;
		}

		public override bool canSkip() {
			// A placement whose weight is exactly 0 reports that it can be skipped.
			return weight == 0f;
		}

		public override bool show() {
			if (isReady()) {
				AdColony.ShowV4VC(false, adcolony_placement_id);
				isShowed = true;
				return true;

			} else {
				print("BRANELOR_Ads :ad colony : not ready:" + adcolony_placement_id);

				isShowed = false;

				return false;
			}
		}

		public override void hide() {
		}


		/// <summary>
		/// The handler does not compare the reported name with this zone, so every enabled instance
		/// raises its own OnVideoComplete for any successful result.
		/// </summary>
		void AdColony_OnV4VCResult(bool success, string name, int amount) {
			if (success) {
				Debug.Log("V4VC SUCCESS: name = " + name + ", amount = " + amount);

				if (OnVideoComplete != null) {
				    OnVideoComplete(this);
				}

			} else {
				Debug.LogWarning("V4VC FAILED!");
			}
		}
	}
}
