/*
 * Loads the BGM preference into the checkbox on enable and saves the toggle's new value when it
 * changes.
 */
using UnityEngine;

public class UIMCS_BGMToggle : MonoBehaviour {
	
	public UIToggle checkbox;
	
	public void onToggle(){
		UserPrefsManager.setPrefBGM(UIToggle.current.value);
	}
	
	void OnEnable () {
		this.checkbox.value = UserPrefsManager.getOptionBGM();
	}
}
