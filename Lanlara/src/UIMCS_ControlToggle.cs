/*
 * Ties a toggle to one input mode. It starts checked when that mode is active, and checking it
 * switches to that mode.
 */
using UnityEngine;

public class UIMCS_ControlToggle : MonoBehaviour {
	
	public OS_ControlInput.INPUT_MODE input_mode;
	
	// Use this for initialization
	void Start () {
		GetComponent<UIToggle>().Set(input_mode == OS_ControlInput.instance.inputMode, false);
	}
	
	public void OnToggle(){
		// Unchecking does nothing. The mode comes from whichever toggle fired, which is read
		// through UIToggle.current.
		if (UIToggle.current.value) 
		{
			OS_ControlInput.instance.setInputMode(UIToggle.current.GetComponent<UIMCS_ControlToggle>().input_mode);
		}
	}
}
