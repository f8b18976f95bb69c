/*
 * Component holding a next-level label; Start calls onNeedUpdateContents.
 */
using UnityEngine;

public class ShopItemLevelup : MonoBehaviour {
	public UILabel nextLevelToBuy;

	void Start () {
		onNeedUpdateContents();
	}

	void onNeedUpdateContents(){
	}
}
