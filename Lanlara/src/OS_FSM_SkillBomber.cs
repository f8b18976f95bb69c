/*
 * Drives a follower using the same Follow and Hunt loop as the Marine machine, including the
 * doNotHuntTarget switch and the air-height filter on control targets. Its chooseAttackTarget
 * returns null, so Follow only hunts a target that is already set, such as one from the ally
 * control event, unless a subclass overrides that method. Hunt steers TargetPosition to the target
 * each frame until the target is lost, battle is no longer allowed or the unit leaves the camera
 * view.
 */
using System.Collections;
using DorroRix;
using UnityEngine;

public class OS_FSM_SkillBomber : OS_StackFSM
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
			if (!(component != null) || follower.canAttackAir || component.height_level != OS_LifeMover.HEIGHT_LEVEL.air)
			{
				HuntingTarget = target;
			}
		}
	}

	private void Awake()
	{
		// Clears the target before Start, so hunting can only begin after a later assignment.
		state = STATE.idling;
		HuntingTarget = null;
	}

	private void Start()
	{
		// Ally units search the enemy container and all other units search the allies container,
		// matching the Marine machine.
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
			follower.TargetPosition = HuntingTarget.position;
			yield return null;
		}
	}

	/// <summary>
	/// Being protected and virtual, this can be overridden to supply automatic targets; as written
	/// it yields none.
	/// </summary>
	protected virtual Transform chooseAttackTarget()
	{
		return null;
	}
}
