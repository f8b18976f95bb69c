using UnityEngine;

/// <summary>
/// Icon of one reward item, showing its thumbnail.
/// </summary>
public class UIMCS_RecipeIcon : MonoBehaviour {
	public UISprite spriteThumb;

	public void setItemId(OS_Reward reward) {
		spriteThumb.spriteName = reward.pr_thumb;
	}
}
