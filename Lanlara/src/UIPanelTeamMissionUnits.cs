/*
 * Shows portraits for the units of the player's active mission team. The display refreshes at
 * Start, and while the panel is enabled it also refreshes when player data updates or a commander
 * upgrade finishes.
 */
using UnityEngine;

public class UIPanelTeamMissionUnits : MonoBehaviour {
	
	public UISprite[] unitPortraits;
	
	void OnEnable(){
		OS_PlayerData.OnPlayerDataUpdated += HandleOnPlayerDataUpdated;
		OS_PD_CommanderInfo.OnCommanderSLUpgradeFinished += HandleOnCommanderSLUpgradeFinished;
	}
	
	void OnDisable(){
		OS_PlayerData.OnPlayerDataUpdated -= HandleOnPlayerDataUpdated;
		OS_PD_CommanderInfo.OnCommanderSLUpgradeFinished -= HandleOnCommanderSLUpgradeFinished;
	}

	void HandleOnPlayerDataUpdated ()
	{
		updateContents();
	}
	
	/// <summary>
	/// The upgrade's arguments are ignored because any upgrade triggers a full refresh.
	/// </summary>
	void HandleOnCommanderSLUpgradeFinished (string arg1, float arg2)
	{
		updateContents();
	}

	void Start () {
		updateContents();
	}
	
	void updateContents(){		
		OS_MissionTeamInfo teamInfo = OS_PlayerData.instance.mission_team.getActiveTeam();
		
		// When there is no active team, the portraits are left as they were.
		if( teamInfo != null){
			for(int i =0 ; i < unitPortraits.Length; i++){
				// Portrait i appears only if the team has a unit at index i. With five portraits
				// and three units, portraits 3 and 4 are hidden.
				if (teamInfo.units.Count > i)
				{
					unitPortraits[i].gameObject.SetActive(true);
					unitPortraits[i].spriteName = OS_UnitAbilityManager.instance.getUnit(teamInfo.units[i]).getShopPortraitSprite();
				}
				else
					unitPortraits[i].gameObject.SetActive(false);
			}
		}
	}
}
