/*
 * Home-screen panel for the friend helper commander. It switches between a selected and an
 * unselected panel depending on whether OS_RequestCommander holds a commander with a non-empty id,
 * and loads the friend's details when one is selected. It refreshes at Start, when a
 * Cell_FriendHelp selection is made while enabled, and after the helper is deleted.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class OS_UI_PanelFriendHelp : MonoBehaviour {
	
	public GameObject 				panelHelperSelected;
	public GameObject 				panelHelperUnselected;
    public OS_UI_PanelFriendSelectedInfo friendSelelectedInfo;
    
    public static event System.Action		OnFirendHelpCommanderSelectUpdated;

    
	void OnEnable() {
		Cell_FriendHelp.OnHelpCommanderSelected += HandleOnHelpCommanderSelected;
	}
		
	void OnDisable() {
		Cell_FriendHelp.OnHelpCommanderSelected -= HandleOnHelpCommanderSelected;
	}
	// Use this for initialization
	void Start () {
		HandleOnHelpCommanderSelected();
        
	}
	
	void HandleOnHelpCommanderSelected ()
	{
        bool selected   = isCommanderSelected();
		panelHelperSelected.SetActive(selected);
		panelHelperUnselected.SetActive(!selected);
        
        if (selected) {
            friendSelelectedInfo.load();
        }
	}
	
    bool isCommanderSelected() {
        // A null request commander, a null id or an empty id all count as nothing selected.
        return  OS_RequestCommander.instance.requestCommander != null &&
	            OS_RequestCommander.instance.requestCommander.commander_id != null &&
	            !OS_RequestCommander.instance.requestCommander.commander_id.Equals(string.Empty);
    }
    
    /**
     * Friend Request Commander Panel on Home Scene.
     */
    public void onClickSpawnFriend() {
        StartCoroutine(coOnClickSpawnFriend());
    }
    
    /// <summary>
    /// Opens the popup from its named prefab, waits for its show coroutine to finish, then closes
    /// it.
    /// </summary>
    IEnumerator coOnClickSpawnFriend() {
		FriendHelpPanelController box 	= BRANELORSysUtil.createUI<FriendHelpPanelController> ("panel play with friends popup");
		yield return StartCoroutine( box.show() );
		box.close();
	}
	
	public void onClickSpawnDelete() {
        // Clearing all three fields makes isCommanderSelected false, so the refresh below switches
        // to the unselected panel.
        OS_RequestCommander.instance.createOnGameStart  = false;
        OS_RequestCommander.instance.requestCommander   = null;
        OS_RequestCommander.instance.helperUser         = null;
           
        HandleOnHelpCommanderSelected();
	}
}
