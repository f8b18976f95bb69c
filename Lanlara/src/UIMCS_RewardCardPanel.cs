using UnityEngine;

/// <summary>
/// Card of the stage clear reward pick; once picked it shows the reward it turned over.
/// </summary>
public class UIMCS_RewardCardPanel : MonoBehaviour {

	public UISprite	spriteThumb;
	public UILabel	lblRewardName;

	/// <summary>
	/// pr_id must be a reward known to OS_RewardsManager.
	/// </summary>
	public void setInfo(string pr_id) {
		OS_Reward reward = OS_RewardsManager.instance.getReward(pr_id);

		spriteThumb.spriteName	= reward.pr_thumb;
		lblRewardName.text		= reward.getRewardName();
	}
}
