/*
 * Shows a level's reward items using the recipe icons found once in Awake under the child UITable.
 * All icons are hidden first, then the first N are shown in order, one for each item id in that
 * level's reward map entry.
 */
using UnityEngine;

public class OS_UILevelReardItemList : MonoBehaviour {

	UITable t;
	UIMCS_RecipeIcon[] itemSprites;

	void Awake()
	{
		t = GetComponentInChildren<UITable>();
		itemSprites = t.GetComponentsInChildren<UIMCS_RecipeIcon>();
	}

	public void setLevelId( string level_id )
	{
		foreach (UIMCS_RecipeIcon obj in itemSprites) {
			obj.gameObject.SetActive(false);
		}

		OS_StageRewardMapInfo srm = OS_RewardsManager.instance.dicStageRewardsMap[ level_id ];
		for( int i=0; i< srm.item_id.Count; i++ )
		{
			itemSprites[i].gameObject.SetActive( true );
			string item_id = srm.item_id[i];
			itemSprites[i].setItemId( OS_RewardsManager.instance.getRewardByItemCode( item_id ) );
		}
	}
}
