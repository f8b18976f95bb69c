/*
 * Loads the SFX preference into the checkbox on enable and saves the toggle's new value when it
 * changes.
 */
using UnityEngine;

public class UIMCS_SFXToggle : MonoBehaviour {
	
	public UIToggle checkbox;
	
	public void onToggle(){
		UserPrefsManager.setPrefSFX(UIToggle.current.value);
	}
	
	void OnEnable () {
		this.checkbox.value = UserPrefsManager.getOptionSFX();
	}
}
