/*
 * Fills one inventory cell. A null item hides the thumbnail and disables any attached button.
 * Otherwise the thumbnail and the button's normal sprite both take the reward's thumb name, and
 * the label shows the count.
 */
using UnityEngine;

public class OSCellInventoryItem : MonoBehaviour {

	public UISprite spriteThumb;
	public UILabel lblCnt;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void setInventoryInfo( OS_InvetoryItemInfo itemInfo )
	{
		// Null marks an empty slot, as the window does for its dummy cells.
		if( itemInfo == null )
		{
			spriteThumb.gameObject.SetActive(false);
			if( GetComponent<UIButton>() != null )
			{
				GetComponent<UIButton>().enabled = false;
			}
		}
		else
		{
			spriteThumb.gameObject.SetActive(true);
			spriteThumb.spriteName = OS_RewardsManager.instance.getRewardByItemCode( itemInfo.item_id ).pr_thumb;

			lblCnt.text = itemInfo.cnt.ToString( AppConfig.kScoreFormat );
			if( GetComponent<UIButton>() != null )
			{
				GetComponent<UIButton>().normalSprite = OS_RewardsManager.instance.getRewardByItemCode( itemInfo.item_id ).pr_thumb;
			}
		}
	}
}
