/*
 * Scene-wide registry of forces, reached through the static instance set in Awake. Each side keeps
 * two lists: allies and enemies hold only non-extra movers of unit type, used for counts, HP
 * totals and the chase fallback, while the LifeMovers lists hold every registered mover of that
 * side and serve followers as separation neighbours. The commander field follows both creation and
 * election events, and static callbacks announce destroyed or removed movers.
 */
using UnityEngine;
using System.Collections.Generic;

public class OS_ForcesController : MonoBehaviour {
	public static System.Action<OS_LifeMover> OnForceDestroyed;
    public static System.Action<OS_LifeMover> OnForceRemoved;
    public static OS_ForcesController instance;
    public List<OS_LifeMover> allies;
    public List<OS_LifeMover> enemies;
    public List<OS_LifeMover> alliesLifeMovers;
    public List<OS_LifeMover> enemiesLifeMovers;
    public OS_Commander commander;
	
	
	private void Awake() {
		this.allies = new List<OS_LifeMover>();
		this.enemies = new List<OS_LifeMover>();
        this.alliesLifeMovers = new List<OS_LifeMover>();
        this.enemiesLifeMovers = new List<OS_LifeMover>();
        // Followers read instance and these lists in their Start, so they need this Awake to have
        // run first.
        instance = this;	
	}

    public int alliesCount() {
        return this.allies.Count;
    }

    public int enemiesCount() {
        return this.enemies.Count;
    }

    #region Callbacks
    void OnEnable() {
        OS_Commander.OnCommanderCreated += this.onCommandCreated;
        OS_GameController.OnNewCommanderElected += HandleOnNewCommanderElected;
    }

    /// <summary>
    /// Creation and election both overwrite commander, so the latest event wins.
    /// </summary>
    void HandleOnNewCommanderElected(OS_Commander new_commander) {
        this.commander = new_commander;
    }
    
    void OnDisable() {
        OS_Commander.OnCommanderCreated -= this.onCommandCreated;
        OS_GameController.OnNewCommanderElected -= HandleOnNewCommanderElected;
    }

    private void onCommandCreated(OS_Commander new_commander) {
        this.commander = new_commander;
    }
    #endregion

    public List<OS_LifeMover> Allies {
        get {
            return this.allies;
        }
    }
    public List<OS_LifeMover> Enemies {
        get {
            return this.enemies;
        }
    }

    /// <summary>
    /// Removing a mover that was never added leaves the lists unchanged, and the callback still
    /// fires, even for a side that is neither ally nor enemy.
    /// </summary>
    public void onForceDestroyed(OS_LifeMover m) {
        if (m.forceSide == OS_LifeMover.FORCE_SIDE.ally) {
            this.allies.Remove(m);
            this.alliesLifeMovers.Remove(m);
        }
        else if( m.forceSide == OS_LifeMover.FORCE_SIDE.enemy){
            this.enemies.Remove(m);
            this.enemiesLifeMovers.Remove(m);
        }
        if (OS_ForcesController.OnForceDestroyed != null) {
            OS_ForcesController.OnForceDestroyed(m);
        }
    }

    public void onForceCreated(OS_LifeMover m) {
        if (m.forceSide == OS_LifeMover.FORCE_SIDE.ally) {
            // Extra units and non-unit movers join only the LifeMovers list, so they push
            // followers apart but are left out of counts and HP totals.
            if (m.forceType == OS_LifeMover.FORCE_TYPE.unit && m.extraUnit == false)
            {
                this.allies.Add(m);
            }
            this.alliesLifeMovers.Add(m);
        }
        else if( m.forceSide == OS_LifeMover.FORCE_SIDE.enemy){
            if (m.forceType == OS_LifeMover.FORCE_TYPE.unit && m.extraUnit == false)
            {
                this.enemies.Add(m);
            }
            this.enemiesLifeMovers.Add(m);
        }            
    }

	public static System.Action onAlliesDestroyed;
	/// <summary>
	/// Bumps the per-type count held by the ability manager; onAlliesUnitDestroyed undoes it.
	/// </summary>
	public void onAlliesUnitCreated(OS_Follower m) {
		if( m.forceSide == OS_LifeMover.FORCE_SIDE.ally) {
			OS_UnitAbilityManager.instance.getUnit(m.unitType.ToString()).currentCount ++;
		}
	}
	
	public void onAlliesUnitDestroyed(OS_Follower m) {
		if( m.forceSide == OS_LifeMover.FORCE_SIDE.ally) {
			OS_UnitAbilityManager.instance.getUnit(m.unitType.ToString()).currentCount --;
		}
		if( onAlliesDestroyed != null ) {
			onAlliesDestroyed ();
		}
	}

    /// <summary>
    /// Removes only from enemies, leaving enemiesLifeMovers as it is, and raises OnForceRemoved
    /// instead of OnForceDestroyed.
    /// </summary>
    public void onEnemyRemoved(OS_LifeMover m)
    {
        this.enemies.Remove(m);
        if (OS_ForcesController.OnForceRemoved != null)
        {
            OS_ForcesController.OnForceRemoved(m);
        }
    }

	/// <summary>
	/// Sums only the counted allies, so extra units and non-unit movers add nothing.
	/// </summary>
	public float getAlliesTotalHP() {
		float total = 0;
		foreach(OS_LifeMover m in  Allies) {
			total += m.life;
		}
		
		return total;
	}
	
	public float getEnemisTotalHP() {
		float total = 0;
		foreach(OS_LifeMover m in Enemies) {
			total += m.life;
		}	
		return total;
	}
}
