/*
 * Tracks the player's experience and derives the level from OS_PlayerLevelDB.exps, an array of
 * level thresholds. Experience is reloaded wholesale from OS_PlayerData when its update event
 * fires, and grows through OS_GameAchievementManager.OnExpAquired. start_exp and next_exp bracket
 * the current level for progress bars, and only resetLevelUp refreshes them. OnPlayerLevelChanged
 * and OnPlayerLevelUp notify listeners.
 */
using UnityEngine;

using TapjoyUnity;

public class OS_Player : MonoBehaviour {
	
	public string uid;
	public string name;
	public string profile_url;
	public float exp;
	public int level;
	private OS_PlayerLevelDB db;
	
	public float next_exp;
	public float start_exp;
	
	public static OS_Player instance;
	
	
	public static System.Action<OS_Player> OnPlayerLevelUp;
	public static System.Action<OS_Player> OnPlayerLevelChanged;
	
	private void OnEnable()
	{
		OS_GameAchievementManager.OnExpAquired += new System.Action<System.Single>(onExpAcquired);
		OS_PlayerData.OnPlayerDataUpdated += HandleOnPlayerDataUpdated;
	}

	void HandleOnPlayerDataUpdated()
	{
		db = OS_PlayerLevelDB.instance;
		exp = OS_PlayerData.instance.playerLevel.exp;
		resetLevelUp();

		//TAP JOY USER LEVEL
		Tapjoy.SetUserLevel(getPlayerLevel());
	}
	
	private void OnDisable()
	{
		OS_GameAchievementManager.OnExpAquired -= new System.Action<System.Single>(onExpAcquired);
		OS_PlayerData.OnPlayerDataUpdated -= HandleOnPlayerDataUpdated;
	}
	
	// Use this for initialization
	void Awake ()
	{
		instance = this;
	}
	
	// Use this for initialization
	void Start ()
	{
		//got it from db
		db = OS_PlayerLevelDB.instance;
		exp = OS_PlayerData.instance.playerLevel.exp;
	}
	
	public float getNormalizedLevelVal()
	{
		// Fraction of the way through the current level. Example: start 100, next 200, exp 150
		// gives 0.5. At max level the bracket keeps its last values.
		return (exp - start_exp)/(next_exp - start_exp);
	}
	
	/// <summary>
	/// Returns i+1 when exps[i] &lt;= exp &lt; exps[i+1], exps.Length at or above the last
	/// threshold, and 1 below the first. Example: exps {0,100,250} with exp 120 gives 2, and with
	/// exp 300 gives 3.
	/// </summary>
	public int getPlayerLevel()
	{
		for(int i=0;i<db.exps.Length-1;i++)
		{
			if(exp >= db.exps[i] && 
			   exp < db.exps[i+1])
			{
				return i+1;		
			}
		}
		
		if(exp >= db.exps[db.exps.Length-1])
		{
			return db.exps.Length;
		}else {
			return 1;
		}
	}
	
	
	
	private void resetLevelUp()
	{
		level = getPlayerLevel();
		// At max level the bracket is left unchanged, so db.exps is not indexed at level.
		if(!isFullLevelUp())
		{
			next_exp = db.exps[level];
			start_exp = db.exps[level-1];
		}
		
		//on player level update..
		if(OnPlayerLevelChanged != null)
		{
			OnPlayerLevelChanged(this);
			
		}
	}
	
	public bool isFullLevelUp()
	{
		return level >= db.levelMax;
	}
	
	public bool isFullLevelUp(int lv)
	{
		return lv >= db.levelMax;
	}
	
	private void onExpAcquired(float exp_delta)
	{
		exp+=exp_delta;
		
		// resetLevelUp recomputes the level from the total exp, so a delta crossing several
		// thresholds jumps straight to the final level. The commander gauge is also refilled.
		if(!isFullLevelUp() && exp >= next_exp)
		{
			//resetting new level
			resetLevelUp();
			
			if(OS_ForcesController.instance.commander != null)
			{
				OS_ForcesController.instance.commander.fullGauge();
			}
			//on level up
			if(OnPlayerLevelUp != null && !OS_GameUtil.isTutorial())
			{
				OnPlayerLevelUp(this);
			}
		}
		
		
		// On a level-up this is a second notification, because resetLevelUp already raised
		// OnPlayerLevelChanged without the tutorial check.
		if(!isFullLevelUp() &&
		   OnPlayerLevelChanged != null &&
		   !OS_GameUtil.isTutorial())
		{
			OnPlayerLevelChanged(this);
		}
	}
	
	/// <summary>
	/// Same fraction as getNormalizedLevelVal, but for an arbitrary exp value. It returns 1 at max
	/// level.
	/// </summary>
	public float getPlayerLevelPerValByExp(float user_exp)
	{
		int t_level    = getPlayerLevelByExp(user_exp);
	
		if(!isFullLevelUp(t_level))
		{
			float tt_next_exp = db.exps[t_level];
			float tt_start_exp = db.exps[t_level-1];
			return (user_exp - tt_start_exp)/(tt_next_exp - tt_start_exp);
		}else{
			return 1;
		}
	}
	
	public int getPlayerLevelByExp(float user_exp)
	{
		for(int i=0;i<db.exps.Length-1;i++)
		{
			if(user_exp >= db.exps[i] && 
			   user_exp < db.exps[i+1])
			{
				return i+1;		
			}
		}
		
		if(user_exp >= db.exps[db.exps.Length-1])
		{
			return db.exps.Length;
		}else {
			return 1;
		}
	}
}
