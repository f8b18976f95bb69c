using UnityEngine;

namespace DorroRix
{
	public class UIMCSVideoRewardButton : MonoBehaviour
	{
        
		public UILabel lblRewardCount;

		// Use this for initialization
		void Start ()
		{
		}
        
		// Update is called once per frame
		void Update ()
		{
        
		}

		public void setRewardInfo (VedioRewardInfo info)
		{
			// Expects the icon component on a child. It throws if none is found.
			GetComponentInChildren<UIMCS_RewardMoneyTypeIcon> ().rewardType = info.reward_type;
			lblRewardCount.text = 
                info.reward_value.ToString (AppConfig.kScoreFormat);
		}
	}
}
