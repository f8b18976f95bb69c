/*
 * Drives a commander unit as a coroutine state machine on OS_StackFSM, starting in State_Moving.
 * Moving looks for an attack target in the AI modes, or the nearest pickup for an ally AI leader,
 * and pushes hunting or collecting. A player commander that has stopped is pushed into idling
 * instead. Idling and Idle_Hunting pop back as soon as the unit moves again. Control events from
 * OS_GameController set or clear HuntingTarget together with forceTageted, which every state
 * reads. forceTageted marks a player-chosen target: it lets idle hunting escalate to State_Hunt,
 * and it makes a lost hunt stop the unit where it stands.
 */
using System.Collections;
using DorroRix;
using UnityEngine;

public class OS_FSM_Commander : OS_StackFSM
{
	public enum STATE
	{
		idling,
		idle_hunting,
		moving,
		hunting,
		collecting_pickups
	}

	public STATE state;

	public OS_Commander mover;

	/// <summary>
	/// True while HuntingTarget came from the control attack event rather than from
	/// chooseAttackTarget; it is cleared whenever the target is dropped.
	/// </summary>
	private bool forceTageted;

	public Transform opponentContainer;

	public Transform collectingTarget;

	private float distanceToCommander;

	protected float smallestDistance;

	protected float currentDist;

	private void OnEnable()
	{
		// Each subscription here is removed again in OnDisable, so a disabled commander ignores
		// control input.
		OS_GameController.OnControlAttackTargetUpdated += onControlAttackTargetUpdated;
		OS_GameController.OnControlTargetPositionUpdated += onControlTargetPositionUpdated;
	}

	private void OnDisable()
	{
		OS_GameController.OnControlAttackTargetUpdated -= onControlAttackTargetUpdated;
		OS_GameController.OnControlTargetPositionUpdated -= onControlTargetPositionUpdated;
	}

	private void onControlAttackTargetUpdated(Transform target)
	{
		// Only ally commanders take a player-chosen attack target.
		if (mover.forceSide == OS_LifeMover.FORCE_SIDE.ally)
		{
			HuntingTarget = target;
			forceTageted = true;
		}
	}

	private void onControlTargetPositionUpdated(Vector3 pos)
	{
		// A move order drops any target, forced or not, for allies and for whichever mover
		// OS_ForcesController holds as its commander.
		if (mover.forceSide == OS_LifeMover.FORCE_SIDE.ally || OS_ForcesController.instance.commander == mover)
		{
			HuntingTarget = null;
			forceTageted = false;
		}
	}

	private void Start()
	{
		// Ally units look for opponents in the enemy container and all other units look in the
		// allies container. The FSM starts only after this assignment, because chooseAttackTarget
		// iterates opponentContainer.
		opponentContainer = ((mover.forceSide != OS_LifeMover.FORCE_SIDE.ally) ? OS_GameController.instance.alliesContainer : OS_GameController.instance.enemyContainer);
		StartCoroutine(StartFSM(State_Moving));
	}

	/// <summary>
	/// Waits while the unit stands still and looks for a target. Any movement pops back and clears
	/// the target, so a move order always wins over idle fighting.
	/// </summary>
	private IEnumerator State_Idling()
	{
		state = STATE.idling;
		while (true)
		{
			// With a nav agent, motion is read from its currentSpeed; without one, from the
			// mover's Velocity.
			if (mover.navAgent != null)
			{
				if (mover.navAgent.currentSpeed > 0f)
				{
					popState();
					HuntingTarget = null;
					forceTageted = false;
					yield break;
				}
			}
			else if (mover.Velocity.sqrMagnitude > 0f)
			{
				popState();
				HuntingTarget = null;
				forceTageted = false;
				yield break;
			}
			if (HuntingTarget == null)
			{
				HuntingTarget = chooseAttackTarget();
			}
			if (HuntingTarget != null)
			{
				pushState(Idle_Hunting);
				yield break;
			}
			// An AI leader with nothing to fight does not stay idle and returns to the state
			// below.
			if (mover.control_mode == OS_Commander.CONTROL_MODE.ai_leader)
			{
				popState();
				yield break;
			}
			yield return null;
		}
	}

	/// <summary>
	/// Holds a target while standing still. The checks run in order: movement, then a missing or
	/// inactive target, then the AI sight range, then AI leader mode. Only a player unit with a
	/// forced target reaches the push into State_Hunt.
	/// </summary>
	private IEnumerator Idle_Hunting()
	{
		state = STATE.idle_hunting;
		while (true)
		{
			if (mover.navAgent != null)
			{
				if (mover.navAgent.currentSpeed > 0f)
				{
					popState();
					HuntingTarget = null;
					forceTageted = false;
					yield break;
				}
			}
			else if (mover.Velocity.sqrMagnitude > 0f)
			{
				popState();
				HuntingTarget = null;
				forceTageted = false;
				yield break;
			}
			if (HuntingTarget == null || !HuntingTarget.gameObject.activeInHierarchy)
			{
				HuntingTarget = null;
				forceTageted = false;
				popState();
				yield break;
			}
			// Squared distances are compared to avoid a square root. For example, sightDistance 10
			// gives a limit of 100, so a target at squared distance 121 is dropped.
			if (mover.control_mode == OS_Commander.CONTROL_MODE.ai_leader && (HuntingTarget.position - base.transform.position).sqrMagnitude > mover.sightDistance * mover.sightDistance)
			{
				HuntingTarget = null;
				forceTageted = false;
				popState();
				yield break;
			}
			if (mover.control_mode == OS_Commander.CONTROL_MODE.ai_leader)
			{
				popState();
				yield break;
			}
			if (mover.control_mode == OS_Commander.CONTROL_MODE.player && HuntingTarget != null && forceTageted)
			{
				pushState(State_Hunt);
				yield break;
			}
			yield return null;
		}
	}

	private IEnumerator State_Moving()
	{
		state = STATE.moving;
		while (true)
		{
			// Player-controlled commanders never pick targets on their own here; they only react
			// to a target set by the control event.
			if (mover.control_mode == OS_Commander.CONTROL_MODE.ai_leader || mover.control_mode == OS_Commander.CONTROL_MODE.ai_team_member)
			{
				if (HuntingTarget == null)
				{
					HuntingTarget = chooseAttackTarget();
				}
			}
			if (HuntingTarget != null)
			{
				pushState(State_Hunt);
				yield break;
			}
			if (mover.control_mode == OS_Commander.CONTROL_MODE.player)
			{
				if (mover.navAgent != null)
				{
					if (mover.navAgent.currentSpeed <= 0f)
					{
						pushState(State_Idling);
						yield break;
					}
				}
				else if (mover.Velocity.sqrMagnitude <= 0f)
				{
					pushState(State_Idling);
					yield break;
				}
			}
			// Pickup collecting is limited to ally AI leaders and runs only while no attack target
			// was found above, so fighting takes priority.
			if (mover.forceSide == OS_LifeMover.FORCE_SIDE.ally && mover.control_mode == OS_Commander.CONTROL_MODE.ai_leader && collectingTarget == null)
			{
				collectingTarget = getNearestPickup();
			}
			if (collectingTarget != null)
			{
				pushState(State_CollectingPickups);
				yield break;
			}
			yield return null;
		}
	}

	/// <summary>
	/// Steers toward the pickup every frame until control leaves AI leader mode, or the pickup
	/// vanishes, deactivates or is a spawn box already taken.
	/// </summary>
	private IEnumerator State_CollectingPickups()
	{
		state = STATE.collecting_pickups;
		while (true)
		{
			if (mover.control_mode != OS_Commander.CONTROL_MODE.ai_leader)
			{
				collectingTarget = null;
				popState();
				yield break;
			}
			if (!(collectingTarget != null) || !collectingTarget.gameObject.activeInHierarchy || (collectingTarget.GetComponent<OS_PickupAlliesSpawnBox>() != null && collectingTarget.GetComponent<OS_PickupAlliesSpawnBox>().taken))
			{
				collectingTarget = null;
				popState();
				yield break;
			}
			mover.TargetPosition = collectingTarget.position;
			yield return null;
		}
	}

	private IEnumerator State_Hunt()
	{
		state = STATE.hunting;
		while (true)
		{
			if (HuntingTarget == null || !HuntingTarget.gameObject.activeInHierarchy)
			{
				HuntingTarget = null;
				if (forceTageted)
				{
					forceTageted = false;
					// A lost forced target sets the destination to the unit's own position, so the
					// unit halts instead of walking to where the target was.
					mover.TargetPosition = mover.transform.position;
				}
				popState();
				yield break;
			}
			if (mover.control_mode == OS_Commander.CONTROL_MODE.ai_leader && (HuntingTarget.position - base.transform.position).sqrMagnitude > mover.sightDistance * mover.sightDistance)
			{
				HuntingTarget = null;
				forceTageted = false;
				popState();
				yield break;
			}
			if (mover.control_mode != OS_Commander.CONTROL_MODE.ai_leader || mover.control_mode != OS_Commander.CONTROL_MODE.ai_team_member)
			{
				if (mover.navAgent == null)
				{
					mover.TargetPosition = HuntingTarget.position;
				}
			}
			yield return null;
		}
	}

	/// <summary>
	/// Returns null in joystick input mode. Otherwise it picks the highest-threat aggro entry that
	/// is active and strictly inside sightDistance. For example, in-range threats of 3 and 7 give
	/// 7, and on a tie the earlier entry stays. If no aggro entry qualifies, it falls back to the
	/// nearest child of opponentContainer by squared distance.
	/// </summary>
	protected virtual Transform chooseAttackTarget()
	{
		if (OS_ControlInput.instance.inputMode == OS_ControlInput.INPUT_MODE.joystick)
		{
			return null;
		}
		float highestThreat = float.NegativeInfinity;
		Transform result = null;
		foreach (OS_Aggro aggro in mover.aggros.aggros)
		{
			if (aggro.target != null && aggro.target.gameObject.activeInHierarchy && Vector3.Distance(aggro.target.transform.position, base.transform.position) < mover.sightDistance && highestThreat < aggro.threat)
			{
				highestThreat = aggro.threat;
				result = aggro.target.transform;
			}
		}
		if (result != null)
		{
			return result;
		}
		currentDist = 0f;
		smallestDistance = float.PositiveInfinity;
		Transform nearest = null;
		foreach (Transform item in opponentContainer)
		{
			currentDist = (item.position - base.transform.position).sqrMagnitude;
			if (currentDist < mover.sightDistance * mover.sightDistance && currentDist < smallestDistance)
			{
				smallestDistance = currentDist;
				nearest = item;
			}
		}
		return nearest;
	}

	/// <summary>
	/// Returns the nearest child of the pickup container within sight, using squared distances. For
	/// example, with sightDistance 10, pickups at squared 49 and 25 give the one at 25, and one at
	/// exactly 100 is excluded. Returns null when none is in range.
	/// </summary>
	protected virtual Transform getNearestPickup()
	{
		currentDist = 0f;
		smallestDistance = float.PositiveInfinity;
		Transform result = null;
		foreach (Transform item in OS_GameController.instance.pickupContainer)
		{
			currentDist = (item.position - base.transform.position).sqrMagnitude;
			if (currentDist < mover.sightDistance * mover.sightDistance && currentDist < smallestDistance)
			{
				smallestDistance = currentDist;
				result = item;
			}
		}
		return result;
	}

	public void OnAggroUpdated(OS_LifeMover newAttacker)
	{
	}
}
