/*
 * Drives a healer follower: Follow looks for a wounded same-side unit while the unit is visible on
 * camera, and Hunt walks to it. Hunt keeps going until the target no longer needs healing,
 * deactivates, battle is no longer allowed or the unit leaves the view. The healing check goes
 * through _huntingTarget, the OS_LifeMover cached by getHealTarget.
 */
using System.Collections;
using DorroRix;
using UnityEngine;

public class OS_FSM_Medic : OS_StackFSM
{
	public enum STATE
	{
		following,
		hunting
	}

	public STATE state;

	public OS_Follower follower;

	private Transform alliesContainer;

	private float distanceToCommander;

	private float bestHC;

	private float currentHC;

	private float currentDist;

	/// <summary>
	/// Cached by getHealTarget so State_Hunt can ask needGetHealed each frame without a
	/// GetComponent lookup.
	/// </summary>
	public OS_LifeMover _huntingTarget;

	private void Start()
	{
		// The reverse of the combat FSMs: allies search the allies container and all others search
		// the enemy container, so healers only consider their own side.
		alliesContainer = ((follower.forceSide == OS_LifeMover.FORCE_SIDE.ally) ? OS_GameController.instance.alliesContainer : OS_GameController.instance.enemyContainer);
		StartCoroutine(StartFSM(State_Follow));
	}

	private void Update()
	{
	}

	private IEnumerator State_Follow()
	{
		state = STATE.following;
		while (true)
		{
			if (OS_GameCameraController.instance.isVisible(base.transform.position + new Vector3(0f, visible_offset_y, 0f)))
			{
				if (HuntingTarget == null)
				{
					HuntingTarget = getHealTarget();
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
			// Clearing both fields when healing is no longer needed lets the check below pop the
			// state in the same frame.
			if (_huntingTarget != null && !_huntingTarget.needGetHealed())
			{
				_huntingTarget = null;
				HuntingTarget = null;
			}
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
	/// Considers only active children other than this unit that report needGetHealed and lie within
	/// sight, comparing squared distance against sightDistance squared. Among them it picks the
	/// highest getHealChance. For example, in-range chances of 0.2 and 0.6 give the 0.6 unit.
	/// Returns null when none qualifies.
	/// </summary>
	private Transform getHealTarget()
	{
		currentHC = 0f;
		bestHC = float.NegativeInfinity;
		Transform result = null;
		foreach (Transform item in alliesContainer)
		{
			OS_LifeMover component = item.GetComponent<OS_LifeMover>();
			if (item.gameObject.activeSelf && item != base.transform && component.needGetHealed())
			{
				currentDist = (item.position - base.transform.position).sqrMagnitude;
				currentHC = item.GetComponent<OS_LifeMover>().getHealChance();
				if (currentDist < follower.sightDistance * follower.sightDistance && currentHC > bestHC)
				{
					bestHC = currentHC;
					result = item;
				}
			}
		}
		if (result != null)
		{
			_huntingTarget = result.GetComponent<OS_LifeMover>();
		}
		return result;
	}
}
