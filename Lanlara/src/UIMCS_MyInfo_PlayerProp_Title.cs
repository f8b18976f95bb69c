/*
 * Sets this object's label to the name of the player prop's currently selected index, on Start and
 * again whenever onContentsUpdated runs.
 */
using UnityEngine;

public class UIMCS_MyInfo_PlayerProp_Title : MonoBehaviour {
	
	public GameProgressManager.PLAYER_PROP prop;
	
	private UILabel lblTitle;
	
	// Use this for initialization
	void Start () {
		// Needs a UILabel on the same GameObject; updateTitle cannot run before Start sets it.
		lblTitle = GetComponent<UILabel>();
		updateTitle();
	}
	
	private void updateTitle(){
		lblTitle.text = GameProgressManager.GetInstance().getPlayerPropName(prop, GameProgressManager.GetInstance().getPlayerPropSelectedIndex(prop));
	}
	
	private void onContentsUpdated(){
		print("onContentsUpdated");
		updateTitle();
	}
}
