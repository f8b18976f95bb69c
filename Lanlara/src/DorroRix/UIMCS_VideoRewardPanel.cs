/*
 * Defines the serializable reward entry used by the reward UI and ad placements, and a panel that
 * opens a video ad for its active entry, showing a one-time how-to alert before the first one.
 */
using UnityEngine;
using System.Collections.Generic;
using Lanlara.Util;
namespace DorroRix
{
	[System.Serializable]
	public class VedioRewardInfo
	{
		public enum CONDITION
		{
			ticket,
			coins
		}

		public enum CONDITION2
		{
			lessOrEqaual,
			more
		}

		public enum REWARD_TYPE
		{
			tickets,
			coins,
			none
		}
		public REWARD_TYPE reward_type;
		public int reward_value;
		public CONDITION condition;
		public CONDITION2 condition2;
		public int conditionValue;
		public string placement_id;
	}

    
	public class UIMCS_VideoRewardPanel : MonoBehaviour
	{
		public BRANELORPersistentInt isHowToInformed;
		public List<VedioRewardInfo> infos;
		public VedioRewardInfo activeRewardInfo;

		private void OnEnable ()
		{
		}

		private void OnDisable ()
		{
		}

		void openVideoAds ()
		{
			// The persisted flag makes the alert appear once: it is set to 1 before the alert, and
			// on that first open the ad is shown only from the callback passed to the alert.
			if (isHowToInformed.val == 0) {
				isHowToInformed.val = 1;
                
				StartCoroutine (
					LanteZoManager.instance.alert ("INFO_TITLE", 
				                                  "REWARD_HOW_TO", () => {
					BRANELORAdsPlacementManager.instance.show (activeRewardInfo.placement_id);
				}, "OK"));
			} else {
				// Later opens pass true, so the manager shows a toast when no ready placement
				// matches the id.
				BRANELORAdsPlacementManager.instance.show (activeRewardInfo.placement_id, true);
			}
		}
	}
}
