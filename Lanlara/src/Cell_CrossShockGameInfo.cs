/*
 * Shows one cross-promoted game entry: name, description, an icon loaded by game_key, and the
 * shared reward sprite and count from CrossShockManager. setNullCell turns it into an invisible,
 * unclickable spacer. onCellSelect passes the entry stored by load to CrossShockManager.onClick,
 * so load must run first.
 */
using UnityEngine;
using System.Collections;

public class Cell_CrossShockGameInfo : UIMCSCell
{
	public UILabel lblText;
	public UILabel lblDescription;
	public UILabel lblRewardCnt;
	public UISprite lblRewardType;                  

	public KKProfileImgLoader thumb;
	public UIDragScrollView panelContents;
	public UIDragScrollView panelBG;
	private CrossshockGameInfo gameInfo;
	bool isNullCell = false;

	Hashtable battleLog;

	public void Awake(){

	}

	public void setNullCell(){
		isNullCell = true;
		panelContents.gameObject.SetActive (false);
		panelBG.gameObject.SetActive (true);

		foreach( Transform child1 in panelBG.transform){
			child1.GetComponent<UIWidget>().alpha = 0;
		}
            
		GetComponent<UIButtonMessage>().enabled = false;
		GetComponent<BoxCollider>().enabled = false;
	}

	public void load(CrossshockGameInfo gameInfo)
	{
		this.gameInfo = gameInfo;
		lblText.text = this.gameInfo.gameName;
		lblDescription.text = this.gameInfo.description;
		thumb.load(this.gameInfo.game_key,this.gameInfo.iconUrl);
		// The sprite name is "reward_pr_thumb_" followed by the manager's rewardType.
		lblRewardType.spriteName = "reward_pr_thumb_" + CrossShockManager.instance.rewardType;
		lblRewardCnt.text = "+" + CrossShockManager.instance.rewardCnt;
	}

	void onCellSelect()
	{
		CrossShockManager.instance.onClick(gameInfo);
	}

}
