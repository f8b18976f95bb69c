/*
 * Versus-battle HUD that shows both players' profiles and an HP bar for each side. It turns itself
 * off outside VS mode. Every 0.3 seconds it samples the total HP of allies and enemies, and each
 * frame it eases the bars toward those targets.
 */
using UnityEngine;
using System.Collections;

public class OS_UI_HudVSMode : MonoBehaviour {
	
	float		updateInterval	= 0.3f;
	/// <summary>
	/// Starting at infinity makes the first Update sample HP at once, instead of after 0.3 seconds.
	/// </summary>
	float		elapsed			= float.PositiveInfinity;
	
    public OS_PlayerProfilePanel	profile_1p;
    public OS_PlayerProfilePanel	profile_2p;
    
    public UISlider     hpbar_1p;
    public UISlider     hpbar_2p;
    
    float   		hp1p_targetVal  = 0f;
    float       	hp2p_targetVal  = 0f;
        
    /// <summary>
    /// Both maxima start at 1 and only ever grow to the highest total seen, so each bar is current
    /// HP over peak HP, and the start value keeps the division away from zero. E.g. peak 500 and
    /// now 250 gives 0.5.
    /// </summary>
    float maxHP_1p  = 1f;       // hp of allied forces
    float maxHP_2p  = 1f;       // hp of enemy forces
	
	// Use this for initialization
	void Start () {
		// The battle scene's versus HUD has an opponent to show in a versus battle only.
		if(!OS_GameController.instance.isVSMode)
		{
			gameObject.SetActive(false);
			return;
		}
        StartCoroutine(coLoad());
        // The bars start empty and fill toward their targets through the easing in Update.
        hpbar_1p.value  = 0f;
        hpbar_2p.value  = 0f;
	}
	
	// Update is called once per frame
	void Update () {
		
		elapsed	+= Time.deltaTime;
		
		if (elapsed > updateInterval) {
			elapsed	= 0f;
            updateLifeBar();
		}
		
        // Each frame closes a deltaTime * 3 share of the gap, e.g. about 5% per frame at 60 fps.
        hpbar_1p.value  = Mathf.Lerp(hpbar_1p.value, hp1p_targetVal, Time.deltaTime * 3f);
        hpbar_2p.value  = Mathf.Lerp(hpbar_2p.value, hp2p_targetVal, Time.deltaTime * 3f);
        
	}
    
    public IEnumerator coLoad() {
        print("coLoad VS HUD");
        profile_1p.setLevel(OS_Player.instance.level, OS_Player.instance.getNormalizedLevelVal());
        profile_1p.setProfile(OS_Player.instance.uid, OS_Player.instance.name, OS_Player.instance.profile_url);
        
        float exp_2p    = OS_TeamManager.instance.other.exp;
        // The opponent's level and progress within it are derived from their experience value; the
        // local player's come straight from OS_Player.
        profile_2p.setLevel(OS_Player.instance.getPlayerLevelByExp(exp_2p), OS_Player.instance.getPlayerLevelPerValByExp(exp_2p));
        profile_2p.setProfile(OS_TeamManager.instance.other.uid, OS_TeamManager.instance.other.name, OS_TeamManager.instance.other.profile_url);
        
        // All the work is done before the single yield.
        yield return null;
    }
    
    void updateLifeBar() {
        if (maxHP_1p < OS_ForcesController.instance.getAlliesTotalHP()) {
            maxHP_1p    = OS_ForcesController.instance.getAlliesTotalHP();
        }

        if (maxHP_2p < OS_ForcesController.instance.getEnemisTotalHP()) {
            maxHP_2p    = OS_ForcesController.instance.getEnemisTotalHP();
        }
         
        hp1p_targetVal  = OS_ForcesController.instance.getAlliesTotalHP() / maxHP_1p;
        hp2p_targetVal  = OS_ForcesController.instance.getEnemisTotalHP() / maxHP_2p;
    }
}
