/*
 * Swaps a sprite to match a reward type; Awake must cache the UISprite before either setter runs,
 * or the sprite access fails.
 */
using UnityEngine;

namespace DorroRix
{
	public class UIMCS_RewardMoneyTypeIcon : MonoBehaviour
	{
		VedioRewardInfo.REWARD_TYPE _rewardType;
		public string[] iconSpriteNames;
		private UISprite sprite;
		// Use this for initialization
		void Awake ()
		{
				sprite = GetComponent<UISprite> ();
		}

		public VedioRewardInfo.REWARD_TYPE rewardType {
				set{ 
					 _rewardType = value; 
					// The enum's integer value indexes iconSpriteNames, so entries must follow
					// enum order: tickets 0, coins 1, none 2.
					sprite.spriteName = iconSpriteNames [(int)_rewardType];
				}
		}

		public void setRewardType (string reward_type)
		{
				// Enum.Parse is case-sensitive here and throws on any name other than tickets,
				// coins or none.
				VedioRewardInfo.REWARD_TYPE type = 
						(VedioRewardInfo.REWARD_TYPE)System.Enum.Parse (typeof(VedioRewardInfo.REWARD_TYPE), reward_type);
				rewardType = type;

		}
	}
}
