/*
 * Whenever this component is disabled, every tab checkbox is re-enabled, unchecked and
 * unhighlighted, so no tab stays shown as selected.
 */
using UnityEngine;

public class ShopTabControl : MonoBehaviour {

	public UIMCSCheckbox[]	tabs;
	public Color			selectedTitleColor;
	
	public UIMCS_Ribbon_img[] 	ribbons;

	void OnDisable () {
		
		unselectdAllTabs();
	}
	public void unselectdAllTabs(){
		print("unselectdAllTabs");
		foreach(UIMCSCheckbox _tab in tabs){
			_tab.enabled = true;
			_tab.Set(false);
			_tab.highlight(false);
		}
		foreach(UIMCS_Ribbon_img _ribbon in ribbons){
		}
	}
	public void selectTab(int n){


	}
}
