/*
 * Builds the pet selection grid. Start instantiates one cell, at level 1, for each index from 0
 * through AppConfig.MAX_PET_INDEX, then broadcasts onActivePetChanged. On enable it selects the
 * stored tab when a shop tab control is set and broadcasts updateState into planeFrame. Logout
 * events are subscribed only while the panel is enabled.
 */
using UnityEngine;
using System.Collections;

public class PetChangePanelController : MonoBehaviour {
	public GameObject planeCell;
	public UIGrid grid;
	public UIDraggablePageAddtion draggable;

	public UISprite uiLock;

	public UILabel uilblWeaponLevel;
	public UILabel uilblWeaponLevelTitle;
	public GameObject planeFrame;

	public ShopTabControl shopTab;
	public int activeTab;

	public int lastPage = 0;

	void Start() {
		// The bound is inclusive, so a MAX_PET_INDEX of 3 yields four cells. The grid is
		// repositioned after each add.
		for(int i=0; i<=AppConfig.MAX_PET_INDEX; i++) {
			print(" *********************   addPet: " + i);
			addCell(i, 1);
			grid.Reposition();
		}
		// Without DontRequireReceiver, Unity reports an error if no component handles
		// onActivePetChanged.
		gameObject.BroadcastMessage("onActivePetChanged");
	}

	IEnumerator coStart() {
		yield return null;
	}

	public void OnEnable() {
		KakaoManager.OnLogout += onLogout;

		if(this.shopTab != null) {
			shopTab.selectTab(this.activeTab);
		}
		updateState();
	}

	public void OnDisable() {
		KakaoManager.OnLogout -= onLogout;
	}

	public void onLogout() {
	}

	public void onBack() {
	}

	public void addCell(int planeIndex, int weaponLevel) {
		// Cells are instantiated directly rather than taken from a pool, parented under the grid
		// and reset to a local identity transform before load.
		CellPetChangeControl cell = GameObject.Instantiate(this.planeCell).GetComponent<CellPetChangeControl>();
		BRANELORSysUtil.makeChild(cell.gameObject, this.grid.gameObject);
		
		cell.gameObject.transform.localPosition = Vector3.zero;
		cell.gameObject.transform.localRotation = Quaternion.identity;
		cell.gameObject.transform.localScale = new Vector3(1f,1f,1f);
		cell.load(planeIndex, weaponLevel);
	}

	void onGridPageChanged(int page) {
		print("onGridPageChanged:" + page);
		int tempPage = page;
	}

	void updateState() {
		this.planeFrame.BroadcastMessage("updateState", SendMessageOptions.DontRequireReceiver);
	}
}
