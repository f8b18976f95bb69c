/*
 * Hides the auto-battle toggle in joystick input mode and shows it in any other mode. Whenever the
 * toggle is hidden, auto battle is also switched off. The check runs on every input-mode change
 * while the panel is enabled.
 */
using UnityEngine;

public class UIAutoBattlePanel : MonoBehaviour {
	
	public UIToggle autoBattleBtn;
	
	void OnEnable(){
		OS_ControlInput.onInputModeChanged += HandleonInputModeChanged;

	}
	
	void HandleonInputModeChanged()
	{
		if(OS_ControlInput.instance.inputMode == OS_ControlInput.INPUT_MODE.joystick)
		{
			autoBattleBtn.gameObject.SetActive(false);
			autoBattleBtn.GetComponent<OS_AutoBattleBtn>().turnAutoBattleOff();
		}
		else
		{
			autoBattleBtn.gameObject.SetActive(true);
		}
	}
		
	void OnDisable()
	{
		OS_ControlInput.onInputModeChanged -= HandleonInputModeChanged;
	}

	
	void Start ()
	{
		// Start applies the current mode once, because the change event fires only on later
		// changes.
		HandleonInputModeChanged();
	}

}
