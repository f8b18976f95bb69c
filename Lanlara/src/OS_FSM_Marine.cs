/*
 * Drives a ground follower as a coroutine state machine that starts in State_Follow, and serves as
 * the base for the sniper and tank machines. The visibility point is offset by visible_offset_y
 * rather than a fixed amount. Targets come from chooseAttackTarget, the ally control event
 * (filtered by air capability) or OnAggroUpdated. The virtual Follow and Hunt states let
 * subclasses replace the hunting behaviour.
 */
using System.Collections;
using DorroRix;
using UnityEngine;

public class OS_FSM_Marine : OS_StackFSM
{
	public enum STATE
	{
		idling,
		following,
		hunting,
		fireing
	}

	public STATE state;

	public OS_Follower follower;

	/// <summary>
	/// When set, Follow still ends its loop once a target is found and battle is allowed, but it
	/// does not push State_Hunt.
	/// </summary>
	public bool doNotHuntTarget;

	protected Transform opponentContainer;

	private float distanceToCommander;

	protected float smallestDistance;

	protected float currentDist;

	protected void OnEnable()
	{
		OS_GameController.OnControlAttackTargetUpdated += onControlAttackTargetUpdated;
	}

	protected void OnDisable()
	{
		OS_GameController.OnControlAttackTargetUpdated -= onControlAttackTargetUpdated;
	}

	private void onControlAttackTargetUpdated(Transform target)
	{
		if (follower.forceSide == OS_LifeMover.FORCE_SIDE.ally)
		{
			OS_LifeMover component = target.GetComponent<OS_LifeMover>();
			// Accepts the target unless it carries an OS_LifeMover at air height and this follower
			// cannot attack air; a target without an OS_LifeMover is always accepted.
			if (!(component != null) || follower.canAttackAir || component.height_level != OS_LifeMover.HEIGHT_LEVEL.air)
			{
				HuntingTarget = target;
			}
		}
	}

	private void Awake()
	{
		// Resets before Start so the unit begins with no target.
		state = STATE.idling;
		HuntingTarget = null;
	}

	private void Start()
	{
		opponentContainer = ((follower.forceSide != OS_LifeMover.FORCE_SIDE.ally) ? OS_GameController.instance.alliesContainer : OS_GameController.instance.enemyContainer);
		StartCoroutine(StartFSM(State_Follow));
	}

	private IEnumerator State_Idling()
	{
		state = STATE.idling;
		while (true)
		{
			yield return null;
		}
	}

	public virtual IEnumerator State_Follow()
	{
		state = STATE.following;
		while (true)
		{
			if (OS_GameCameraController.instance.isVisible(base.transform.position + new Vector3(0f, visible_offset_y, 0f)))
			{
				if (HuntingTarget == null)
				{
					HuntingTarget = chooseAttackTarget();
				}
				if (HuntingTarget != null && follower.canBattle())
				{
					if (!doNotHuntTarget)
					{
						pushState(State_Hunt);
					}
					yield break;
				}
			}
			yield return null;
		}
	}

	public virtual IEnumerator State_Hunt()
	{
		state = STATE.hunting;
		while (true)
		{
			if (HuntingTarget == null || !HuntingTarget.gameObject.activeInHierarchy || !follower.canBattle() || !OS_GameCameraController.instance.isVisible(base.transform.position + new Vector3(0f, visible_offset_y, 0f)))
			{
				HuntingTarget = null;
				popState();
				yield break;
			}
			// The follower walks to the target's current position every frame, so a moving target
			// is tracked.
			follower.TargetPosition = HuntingTarget.position;
			yield return null;
		}
	}

	/// <summary>
	/// Selects the highest threat among active aggro targets strictly within sightDistance, and on
	/// a tie the earlier entry stays. Failing that, it takes the nearest opponent within range,
	/// skipping air units when the follower cannot attack air. Returns null when nothing qualifies.
	/// </summary>
	protected virtual Transform chooseAttackTarget()
	{
		float highestThreat = float.NegativeInfinity;
		Transform result = null;
		foreach (OS_Aggro aggro in follower.aggros.aggros)
		{
			if (aggro.target != null && aggro.target.gameObject.activeInHierarchy && Vector3.Distance(aggro.target.transform.position, base.transform.position) < follower.sightDistance && highestThreat < aggro.threat)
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
			currentDist = Vector3.Distance(item.position, base.transform.position);
			if (currentDist < follower.sightDistance && currentDist < smallestDistance)
			{
				if (!follower.canAttackAir)
				{
					OS_LifeMover component = item.GetComponent<OS_LifeMover>();
					if (component != null && component.height_level == OS_LifeMover.HEIGHT_LEVEL.air)
					{
						continue;
					}
				}
				smallestDistance = currentDist;
				nearest = item;
			}
		}
		return nearest;
	}

	/// <summary>
	/// An attacker closer than sightDistance replaces the current target only if
	/// aggros.shouldChangeAttackTarget approves, and is taken at once when there is no current
	/// target.
	/// </summary>
	public void OnAggroUpdated(OS_LifeMover newAttacker)
	{
		if (!(Vector3.Distance(newAttacker.transform.position, base.transform.position) < follower.sightDistance))
		{
			return;
		}
		if (huntingTargetLifeMover != null)
		{
			if (follower.aggros.shouldChangeAttackTarget(huntingTargetLifeMover, newAttacker))
			{
				HuntingTarget = newAttacker.transform;
			}
		}
		else
		{
			HuntingTarget = newAttacker.transform;
		}
	}
}
