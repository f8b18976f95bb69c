/*
 * Drives a follower unit according to the marine FSM's state. It steers by leader, waypoints or a
 * fallback, and fires at the hunting target when that target's height can be attacked.
 */
using UnityEngine;

public class OS_Turret : OS_Follower
{
	public OS_FSM_Marine fsm;

	float distanceToTarget;
	
	void Start()
	{
		base.Start();
		
		if(waypoint != null)
		{
			// Starts from the last waypoint child instead of the first.
			currentWayPointIndex = waypoint.childCount-1;
		}
	}
	
	public override void doDrive()
	{
		switch(fsm.state)
		{
		case OS_FSM_Marine.STATE.following:
			StandStill = false;
			if(leader != null)
			{				
				steering += followLeader();
			}
			else if(waypoint != null)
			{
				steering += followWaypoint();
			}
			else
			{
				if(fsm.isInBossGroup) 
				{
					// Here steering is replaced rather than added to, so steering already gathered
					// this frame is discarded.
					steering = chaseCommander();
				}
				else 
				{
					steering = wander();
				}
			}
			
			base.doDrive();

			if(fsm.HuntingTarget != null)
			{
				// A target with no life mover, or one on the ground, can always be fired at; air
				// targets need canAttackAir.
				if(fsm.huntingTargetLifeMover == null || 
				   fsm.huntingTargetLifeMover.height_level == OS_LifeMover.HEIGHT_LEVEL.ground ||
				   (fsm.huntingTargetLifeMover.height_level == OS_LifeMover.HEIGHT_LEVEL.air && canAttackAir))
				{
					Fire();
				}

				// Squared distances avoid a square root; the target is dropped and firing stops
				// once it leaves fireRange.
				if( (transform.position - fsm.HuntingTarget.position).sqrMagnitude > weapon.fireRange * weapon.fireRange )
				{
					fsm.HuntingTarget = null;
					seizeFire();
				}
			}

			break;
		case OS_FSM_Marine.STATE.hunting:
		{
			if(fsm.HuntingTarget == null)
			{
				break;
			}

			if(!canFireWhileMoving)
			{
				// distance is compared with fireRange squared, so it is read as a squared
				// distance.
				if((fsm.huntingTargetLifeMover == null || 
				   fsm.huntingTargetLifeMover.height_level == OS_LifeMover.HEIGHT_LEVEL.ground ||
				   (fsm.huntingTargetLifeMover.height_level == OS_LifeMover.HEIGHT_LEVEL.air && canAttackAir)) &&
				   distance < weapon.fireRange * weapon.fireRange)
				{
					StandStill = true;
					Fire();
				}	
				else
				{
					StandStill = false;
					steering += seperation();
					seizeFire();
				}	
			}
			else
			{
				StandStill = false;
				if(fsm.huntingTargetLifeMover == null || 
				   fsm.huntingTargetLifeMover.height_level == OS_LifeMover.HEIGHT_LEVEL.ground ||
				   (fsm.huntingTargetLifeMover.height_level == OS_LifeMover.HEIGHT_LEVEL.air && canAttackAir))
				{		
					if(distance < weapon.fireRange * weapon.fireRange)
					{
						// Moves toward a point offset from the target in the target's own frame:
						// (0.4, 1, 0) times 3.2 is (1.28, 3.2, 0), rotated by the target's
						// rotation.
						TargetPosition = fsm.HuntingTarget.transform.position + fsm.HuntingTarget.transform.rotation *
							new Vector3(0.4f, 1, 0) * 3.2f;
						steering += evade(fsm.huntingTargetLifeMover);
						Fire();
					}
				}
				steering += seperation();
			}
			base.doDrive();
		}
			break;
		}

	}
	
	//aggro change
	protected override void OnAggroUpdated(OS_LifeMover newAttacker)
	{
		// Aggro handling is left entirely to the FSM.
		fsm.OnAggroUpdated(newAttacker);
	}
}
