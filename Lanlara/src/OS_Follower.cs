/*
 * Steering and status logic for a life mover that either follows a commander or patrols waypoints.
 * Start picks the leader and the shared side list used for separation, registers ally units, then
 * setupAbility copies life, speed, sight and weapon stats from the ability table row of each
 * stat's own upgrade level. The steering methods each set TargetPosition and return seek plus
 * separation force; wander and chaseCommander share one timer that retargets every 1.5 seconds.
 * Immune, stim pack and slow effects add to timers that Update counts down, undoing each effect
 * when its timer drops below zero.
 */
using UnityEngine;
using System.Collections.Generic;

public class OS_Follower : OS_LifeMover {	
	
	/// <summary>
	/// In unit mode an ally takes the controller's commander as leader and is counted per type;
	/// commander mode gets its own waypoint advancing and wrapping rules in followWaypoint.
	/// </summary>
	public FOLLOWER_MODE follower_mode;
	public enum FOLLOWER_MODE{ unit, commander};
	public OS_UA_Unit ua;
	public OS_Mover leader;
	/// <summary>
	/// In a VS battle: the commander whose team spawned this unit, that commander's db, and whether
	/// the unit is a police army (elite) unit.
	/// </summary>
	public OS_Commander creator;
	public OS_DB_Commander db_comander_defail;
	public bool elite;
    public float behindDistance;
    public float aheadDisatance;
    public float leaderSightRadius;
	public float maxEvadeForce;

	public float seperationRadius;
	public float maxSeperationForce;

	public float sightDistance;
	public float battleRadiusFromLeader;
	/// <summary>
	/// Starts at infinity so the first wander or chaseCommander call picks a target at once instead
	/// of waiting a full interval.
	/// </summary>
	private float elapsed = Mathf.Infinity;
    private float wander_update_interval = 1.5f;
	
	/// <summary>
	/// Accumulates added immune time; fx_immune being non-null marks the effect as currently shown.
	/// </summary>
	private float immuneTimer = 0;
	private GameObject fx_immune;
	
	private float stimPackTimer = 0;
	private bool isStimPackActive = false;

	private float slowTimer = 0;
	private bool isSlowActive = false;

	private Vector3 leaader_ahead;
	/// <summary>
	/// The same list instance owned by OS_ForcesController, so it tracks later additions and
	/// removals there.
	/// </summary>
	protected List<OS_LifeMover> allies;

	#region Override
    protected virtual void OnEnable() {
        OS_GameController.OnNewCommanderElected += HandleOnNewCommanderElected;
    }

    protected virtual void OnDisable() {
        OS_GameController.OnNewCommanderElected -= HandleOnNewCommanderElected;
    }

    /// <summary>
    /// Any elected commander other than this object becomes the leader, whatever this follower's
    /// mode or side.
    /// </summary>
    void HandleOnNewCommanderElected(OS_Commander newCommander) {
        if (newCommander != this) {
            leader = newCommander;
        }
    }

	public override void Awake () {
		base.Awake ();
	}
	
	// Use this for initialization
	protected override void Start () {
		base.Start ();
		// Enemy units get no leader here, so canBattle stays true for them unless an election sets
		// one.
		if( follower_mode == FOLLOWER_MODE.unit) {
			if(forceSide == FORCE_SIDE.ally) {
				leader = OS_ForcesController.instance.commander;
				allies = OS_ForcesController.instance.alliesLifeMovers;
			}
			else{
				allies = OS_ForcesController.instance.enemiesLifeMovers;
			}
			// Only ally units raise their type's currentCount; postKill lowers it again.
			if( forceSide == FORCE_SIDE.ally ) {
				OS_ForcesController.instance.onAlliesUnitCreated( this );
			}
		}
		else if(follower_mode == FOLLOWER_MODE.commander) {
				if(forceSide == FORCE_SIDE.ally) {
					allies = OS_ForcesController.instance.alliesLifeMovers;
				}
				else{
					allies = OS_ForcesController.instance.enemiesLifeMovers;
				}
		}
		currentWayPointIndex = 0;
		if(waypoint != null) {
			nextWayPointTargetPosition = waypoint.GetChild(currentWayPointIndex).position;
		}
		
		setupAbility();
		getAlive();
		setupLifeType();
    }
    
	public virtual void setupAbility () {
		// VS units read the ability row by unitType even on the enemy side; other enemies use
		// enemyUnitType.
		if( forceSide == FORCE_SIDE.ally || vs_unit == true) {
            ua = OS_UnitAbilityManager.instance.getUnit(unitType.ToString());
		}
		else if( forceSide == FORCE_SIDE.enemy) {
			ua = OS_UnitAbilityManager.instance.getUnit(enemyUnitType.ToString());
		}
		// Without an ability entry the stats keep whatever values they already had.
		if(ua == null) {
			Debug.LogWarning("error finding ua:" + unitType);
			return;
		}
		// Each stat indexes abilityUpgrade by its own level, so every level must be a valid row
		// index.
		maxLife = ua.abilityUpgrade[unitLevel.aDeffenseLevel].lifeMax;
		if( OS_GameController.instance.isVSMode == true ) {
			maxLife *= AppConfig.kVSModeAllUnitsLifeMod;
		}
        steeringInfo.max_speed = ua.abilityUpgrade[unitLevel.aMovingSpeedLevel].speedMax;
		steeringInfo.maxSteeringForce = ua.abilityUpgrade[unitLevel.aMovingSpeedLevel].steeringMax;
		
		sightDistance = ua.abilityUpgrade[unitLevel.aAttackRangeLevel].sightDistance;
		int weapon_count = weapons.Length;
		for(int i = 0; i < weapon_count; i ++) {
			weapons[i].fireRange = ua.abilityUpgrade[unitLevel.aAttackRangeLevel].weaponRange;
			weapons[i].interval_max = ua.abilityUpgrade[unitLevel.aFireSpeedLevel].attackInverval;
			weapons[i].intervalRandom = ua.abilityUpgrade[unitLevel.aFireSpeedLevel].attackIntervalRandom;
			
			// Staggers the weapons using the first weapon's interval: an interval of 1.2 with 3
			// weapons gives delays 0, 0.4 and 0.8.
			weapons[i].delay = (weapons[0].interval_max / weapon_count * i );
		}
	}

	/// <summary>
	/// Added time stacks; the effect object is made only while none exists, and it is attached to
	/// the game controller's commander, not to this unit.
	/// </summary>
	public void setSkillImmune ( float time ) {
		immuneTimer += time;
		if( immuneTimer > 0 && fx_immune == null) {
			fx_immune = OS_EffectManager.instance.genFx("fx_immune", Vector3.zero);
			fx_immune.transform.parent = OS_GameController.instance.commander.transform;
			fx_immune.transform.localPosition = Vector3.zero;	

			GetComponent<BRANELORSpriteEffet>().SetEffectImmune(true);			
			setImmune(true);
		}
	}
	
	protected override void Update () {
		base.Update();

		// Once a timer falls below zero it is left negative, so later added time is offset by it:
		// -0.02 plus 5 leaves 4.98.
		if( immuneTimer > 0 ) {
			immuneTimer -= Time.deltaTime;
			if( fx_immune != null && immuneTimer < 0 ) {
				ObjectPoolController.Destroy(fx_immune);
				fx_immune = null;
				setImmune(false);
				GetComponent<BRANELORSpriteEffet>().SetEffectImmune(false);

			}
		}
		if(stimPackTimer > 0 ) {
			stimPackTimer -= Time.deltaTime;
			// Ending either stim or slow writes speed_mod and interval_mod back to 1, which also
			// cancels the other effect's values if it is still running.
			if( isStimPackActive == true && stimPackTimer < 0 ) {
				isStimPackActive = false;
				
				GetComponent<BRANELORSpriteEffet>().SetEffectStimPack(false);		
				
				setStimPack(false, 1);
			}
		}
		
		if(slowTimer > 0 ) {
			slowTimer -= Time.deltaTime;
			if( isSlowActive == true && slowTimer < 0 ) {
				isSlowActive = false;
				setSlow(false, 1);
			}
		}
	}
	
	/// <summary>
	/// Repeated calls only extend the time; the fire_mod of a call made while the effect is active
	/// is ignored.
	/// </summary>
	public void setStimPack( float time, float fire_mod ) {
		stimPackTimer += time;
		if( isStimPackActive == false && stimPackTimer > 0) {
			GetComponent<BRANELORSpriteEffet>().SetEffectStimPack( true );
			setStimPack(true, fire_mod);
			isStimPackActive = true;
		}
	}
	
	/// <summary>
	/// Stim raises movement to 1.75 times speed and sets every weapon's interval_mod to fire_mod.
	/// </summary>
	private void setStimPack( bool on, float fire_mod) {
		if( on == true ) {
			steeringInfo.speed_mod = 1.75f;
			foreach( OS_Weapon w in weapons ) {
				w.interval_mod = fire_mod;
			}
		}
		else {
			steeringInfo.speed_mod = 1.0f;
			foreach( OS_Weapon w in weapons ) {
				w.interval_mod = 1.0f;
			}			
		}
	}

	/// <summary>
	/// Same stacking as setStimPack, but with no sprite effect and speed halved.
	/// </summary>
	public void setSlow( float time, float fire_mod ) {
		slowTimer += time;
		if( isSlowActive == false && slowTimer > 0) {
			setSlow(true, fire_mod);
			isSlowActive = true;
		}
	}

	private void setSlow( bool on, float fire_mod) {
		if( on == true ) {
			steeringInfo.speed_mod = 0.50f;
			foreach( OS_Weapon w in weapons ) {
				w.interval_mod = fire_mod;
			}
		}
		else {
			steeringInfo.speed_mod = 1.0f;
			foreach( OS_Weapon w in weapons ) {
				w.interval_mod = 1.0f;
			}			
		}
	}
	/// <summary>
	/// Sets all five upgrade levels to lv; only the bullets are re-picked here, while life, speed
	/// and ranges come from setupAbility at Start.
	/// </summary>
	public void setUnitLevel(int lv) {
		unitLevel.aAttackPowerLevel = lv;
		unitLevel.aAttackRangeLevel = lv;
		unitLevel.aDeffenseLevel = lv;
		unitLevel.aFireSpeedLevel = lv;
		unitLevel.aMovingSpeedLevel = lv;
		chooseBullet();
	}
	public void setUnitLevel(OS_UnitLevel src) {
		unitLevel.aAttackPowerLevel = src.aAttackPowerLevel;
		unitLevel.aAttackRangeLevel = src.aAttackRangeLevel;
		unitLevel.aDeffenseLevel = src.aDeffenseLevel;
		unitLevel.aFireSpeedLevel = src.aFireSpeedLevel;
		unitLevel.aMovingSpeedLevel = src.aMovingSpeedLevel;
		chooseBullet();
	}
	
	public void chooseBullet() {
		int weapon_count = weapons.Length;
		for(int i = 0; i < weapon_count; i ++) {
			weapons[i].chooseBullet();
		}
	}
    /// <summary>
    /// Only ally unit-mode followers report their death, keeping the per-type count in step with
    /// onAlliesUnitCreated.
    /// </summary>
    public override void postKill() {
        if( follower_mode == FOLLOWER_MODE.unit && forceSide == FORCE_SIDE.ally ) {
            OS_ForcesController.instance.onAlliesUnitDestroyed(this);
        }
	}
	#endregion
	
	public
	void faceToTarget(Transform target) {
		Vector3 dir = target.position - transform.position;
		// Angle about Z measured from local +X, the same facing axis the leader offsets below use.
		float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
		print("faceToTarget" + angle);
	
		transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, angle));
	}
	
	
	public Vector3 chaseCommander() {
        var steering = Vector3.zero;
        elapsed += Time.deltaTime;
        // Retargets once per interval: the commander if present, else the first counted ally, else
        // a random nearby point.
        if (elapsed > wander_update_interval)
        {
            if(OS_ForcesController.instance.commander != null) {
                TargetPosition = OS_ForcesController.instance.commander.transform.position;
            }
            else if(OS_ForcesController.instance.alliesCount() > 0) {
                TargetPosition = OS_ForcesController.instance.Allies[0].transform.position;
            }
            else {
                // Int Random.Range gives whole degrees 0 to 359; the up vector rotated about Z and
                // scaled by 0 to 4 yields a point within 4 units in the XY plane.
                TargetPosition = transform.position
                    + (Quaternion.AngleAxis(Random.Range(0, 360), Vector3.forward) * new Vector3(0, 1, 0) * Random.Range(0, 4f));
            }
            elapsed = 0f;
        }
        steering += seek(TargetPosition, seekInfo.slowRadius);
        steering += seperation();
        return steering;
	}
	
	
	public Vector3 wander() {
		var steering = Vector3.zero;
		elapsed += Time.deltaTime;
		if (elapsed > wander_update_interval)
        {
            TargetPosition = transform.position
                + (Quaternion.AngleAxis(Random.Range(0, 360), Vector3.forward) * new Vector3(0, 1, 0) * Random.Range(0, 4f));
            elapsed = 0f;
        }
		steering += seek(TargetPosition, seekInfo.slowRadius);
		steering += seperation();
		return steering;
	}
	
	public Vector3 followLeader() {
        // A missing or inactive leader is dropped for good, and the follower wanders instead.
        if (leader == null || leader.gameObject.activeInHierarchy == false)
        {
            leader = null;
            return wander();
        }
		var steering = Vector3.zero;
        if (leader.navAgent != null)
        {
            // Aims behindDistance behind the leader's +X facing, scaled by max(0.5, normalized
            // speed): a zero vector normalizes to length 0, so with behindDistance 2 the point is
            // 2 back while moving and 1 back when still.
            TargetPosition = leader.transform.position
                + (leader.transform.rotation * Vector3.right * -behindDistance
                * Mathf.Max(0.5f, leader.navAgent.movingDirection.normalized.magnitude));
        }
        else{
            TargetPosition = leader.transform.position
                    + (leader.transform.rotation * Vector3.right * -behindDistance
                    * Mathf.Max(0.5f, leader.Velocity.normalized.magnitude));
        }

		steering += seek(TargetPosition, seekInfo.slowRadius);
		steering += seperation();
		
		// create an ahead point relative to leader
        if (leader.navAgent != null)
        {
            // Both branches compute the same point aheadDisatance in front of the leader.
            leaader_ahead = leader.transform.position + (leader.transform.rotation * Vector3.right * aheadDisatance);
        }
        else {
            leaader_ahead = leader.transform.position + (leader.transform.rotation * Vector3.right * aheadDisatance);
        }
		// if it's near the ahead point, evade it
		if (isOnSight(leader, leaader_ahead)) {
			steering += evade(leader);
		}
		
		return steering;
	}
	
	float distanceToCommander;
	/// <summary>
	/// With no leader a follower may always battle; otherwise it must be strictly closer than
	/// battleRadiusFromLeader. The distance is kept in distanceToCommander.
	/// </summary>
	public bool canBattle() {
		if(leader != null) {
			distanceToCommander = Vector3.Distance(leader.transform.position, transform.position);
			if(distanceToCommander < battleRadiusFromLeader) {
				return true;
			}
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Compares squared distances, so no square root is taken.
	/// </summary>
	private bool isOnSight(OS_Mover leader, Vector3 leaderAhead) {
		return 	(leaderAhead - transform.position).sqrMagnitude <= 
				leaderSightRadius * leaderSightRadius || 
				(leader.transform.position - transform.position).sqrMagnitude <=
				leaderSightRadius * leaderSightRadius; 
	}
	
	/// <summary>
	/// Works in the XY plane only; with a null target the zero vector normalizes to zero and no
	/// force results.
	/// </summary>
	public Vector3 evade(OS_Mover target) {
		var vec = Vector3.zero;
		if(target != null)
			vec = new Vector3(target.transform.position.x - transform.position.x,
			                     target.transform.position.y - transform.position.y,
			                     0f);
		
		return vec.normalized * maxEvadeForce * -1;
	}
	
	
	/// <summary>
	/// Averages the XY offsets to active neighbours within seperationRadius, excluding itself, and
	/// negates them. Normalizing makes the push always maxSeperationForce however close they are:
	/// one neighbour at (1,0) gives (-1,0) times that force, and no neighbours give zero.
	/// </summary>
	public Vector3 seperation() {
		var sumSeperation = Vector3.zero;
	  	int count = 0;
		
		if(allies == null) {
			return sumSeperation;
		}
		
		int alies_count = allies.Count;
		for(int i=0; i < alies_count; i ++) {
			OS_Mover mover = allies[i];
	    	if(mover != null && mover.gameObject.activeInHierarchy && mover != this && 
				(mover.transform.position - transform.position).sqrMagnitude < seperationRadius * seperationRadius) {
			
				sumSeperation += new Vector3(mover.transform.position.x - transform.position.x,
				                  	 		 mover.transform.position.y - transform.position.y,
				                  	 		 0f);
				count++;
			}
		}
	  
		if(count != 0) {
			
			sumSeperation /= (float) count;
			sumSeperation *= -1;	
		}
	
	  	
		return sumSeperation.normalized * maxSeperationForce;
	}
	
	
	public override void doDrive () {
		base.doDrive ();
	}
	
	
	public int currentWayPointIndex;
	public Transform waypoint;
	public float waypointArrivalDistance;
	private Vector3 nextWayPointTargetPosition;
	/// <summary>
	/// Commander mode dereferences waypoint here, so a commander requires one to be assigned.
	/// </summary>
	public Vector3 followWaypoint() {
	
		Vector3 steering = Vector3.zero;
		if( follower_mode == FOLLOWER_MODE.commander ) {
		
			if( OS_GameUtil.isSurvival() == false && OS_GameUtil.isRun() == false && currentWayPointIndex < waypoint.childCount - 1) {
				// Outside survival and run modes, a commander skips a waypoint lying below it in
				// Y, at most one per call, and returns no steering for that frame.
				if( waypoint.GetChild(currentWayPointIndex).position.y <  transform.position.y ) {
					currentWayPointIndex ++;
					if(currentWayPointIndex >= waypoint.childCount) {
						currentWayPointIndex = waypoint.childCount - 1;
					}
					return Vector3.zero;
				}
			}
		}
		// Reaching within waypointArrivalDistance advances the index; past the end, survival and
		// VS commanders restart at 0, other commanders loop over the last three (10 children
		// resume at 7), and units go back to 1, or 0 when there are two or fewer children.
		if(waypoint != null && currentWayPointIndex < waypoint.childCount) {
			if((waypoint.GetChild(currentWayPointIndex).position - transform.position).sqrMagnitude < 
				waypointArrivalDistance * waypointArrivalDistance) {
			
				currentWayPointIndex ++;
				
				if(follower_mode == FOLLOWER_MODE.commander) {
					if(currentWayPointIndex >= waypoint.childCount) {
						if(OS_GameUtil.isSurvival() || OS_GameController.instance.isVSMode == true) {
							currentWayPointIndex = 0;							
						}
						else {
							currentWayPointIndex = Mathf.Max(0, waypoint.childCount - 3);
						}
					}
				}
				else if(currentWayPointIndex >= waypoint.childCount) {
					currentWayPointIndex = waypoint.childCount > 2 ? 1: 0;
				}
				
				if(waypoint == null || waypoint.childCount == 0) {
					return Vector3.zero;
				}
			}
		}
		// Requires waypoint to have a child at currentWayPointIndex, since nothing here guards it.
		TargetPosition = waypoint.GetChild(currentWayPointIndex).position;
		
		steering += seek(TargetPosition, seekInfo.slowRadius);
		steering += seperation();
		return steering;
	}
	
	private bool showGizmoRaduis = false;
	void OnDrawGizmos () {
        Gizmos.color = Color.blue;
        Gizmos.DrawWireSphere(TargetPosition, 0.25f);

		// The extra sight and battle radii are drawn only when this private flag is set.
		if(showGizmoRaduis) {
			Gizmos.color = Color.gray;
	        Gizmos.DrawWireSphere(transform.position, sightDistance);
			
			base.OnDrawGizmos ();
			
			Gizmos.color = new Color(0, 1, 1, 0.5f);
	        Gizmos.DrawWireSphere(transform.position, battleRadiusFromLeader);
		}
		
		base.OnDrawGizmos ();
    }
}
