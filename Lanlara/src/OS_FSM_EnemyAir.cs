/*
 * Drives a follower unit as a coroutine state machine that starts in State_Follow. While the point
 * 2 units below the unit is visible to the game camera, Follow takes or chooses a target and
 * pushes State_Hunt when follower.canBattle allows. Hunt sets the follower's TargetPosition to the
 * target each frame until the target is lost, battle is no longer allowed or the unit leaves the
 * view. A target can also come from the control attack event for allies, or from OnAggroUpdated.
 */
using System.Collections;
using DorroRix;
using UnityEngine;

public class OS_FSM_EnemyAir : OS_StackFSM
{
	public enum STATE
	{
		idling,
		following,
		hunting,
		evading,
		fireing
	}

	public STATE state;

	public OS_Follower follower;

	private Transform opponentContainer;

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
			// Unlike the Marine handler, this one takes the target without checking its height
			// level.
			HuntingTarget = target;
		}
	}

	private void Awake()
	{
	}

	private void Start()
	{
		// Ally followers look for opponents in the enemy container and all other followers look in
		// the allies container.
		opponentContainer = ((follower.forceSide != OS_LifeMover.FORCE_SIDE.ally) ? OS_GameController.instance.alliesContainer : OS_GameController.instance.enemyContainer);
		StartCoroutine(StartFSM(State_Follow));
	}

	private void Update()
	{
	}

	/// <summary>
	/// Has no exit condition of its own, so the unit stays in this state until the machine is
	/// changed from outside this loop.
	/// </summary>
	private IEnumerator State_Idling()
	{
		state = STATE.idling;
		while (true)
		{
			yield return null;
		}
	}

	private IEnumerator State_Follow()
	{
		state = STATE.following;
		while (true)
		{
			if (OS_GameCameraController.instance.isVisible(base.transform.position - new Vector3(0f, 2f, 0f)))
			{
				if (HuntingTarget == null)
				{
					HuntingTarget = chooseAttackTarget();
				}
				if (HuntingTarget != null && follower.canBattle())
				{
					pushState(State_Hunt);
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
			// The visibility test uses the same point 2 units below the unit as State_Follow, so
			// both states agree on when the unit is on screen.
			if (HuntingTarget == null || !HuntingTarget.gameObject.activeInHierarchy || !follower.canBattle() || !OS_GameCameraController.instance.isVisible(base.transform.position - new Vector3(0f, 2f, 0f)))
			{
				HuntingTarget = null;
				popState();
				yield break;
			}
			follower.TargetPosition = HuntingTarget.position;
			yield return null;
		}
	}

	/// <summary>
	/// Prefers the highest-threat active aggro target strictly inside sightDistance. It then falls
	/// back to the nearest opponent measured with plain Vector3.Distance. Air units are skipped
	/// when the follower cannot attack air, and a skipped unit does not update smallestDistance.
	/// For example, with an air unit at 3 and a ground unit at 5, the ground unit at 5 is returned.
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
	/// Ignores attackers at or beyond sightDistance. With a current target, it switches only when
	/// aggros.shouldChangeAttackTarget agrees; with none, it takes the attacker at once.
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
