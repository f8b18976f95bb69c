/*
 * Extends the Marine machine with a firing pause. onNeedLockRation sets lockRotation and a timer,
 * and while a target exists, Hunt then pushes State_Firing. Firing counts the timer down by frame
 * time, then clears the lock and pops back to hunting.
 */
using System.Collections;
using DorroRix;
using UnityEngine;

public class OS_FSM_Sniper : OS_FSM_Marine
{
	private float firing_lock_rotation_timer;

	private bool lockRotation;

	/// <summary>
	/// Forwards to the Marine handlers so the control-event subscription is still made and removed.
	/// </summary>
	private void OnEnable()
	{
		base.OnEnable();
	}

	private void OnDisable()
	{
		base.OnDisable();
	}

	/// <summary>
	/// Sets the lock duration in seconds. For example, n = 1.5 keeps State_Firing active for about
	/// 90 frames at 60 frames per second.
	/// </summary>
	public void onNeedLockRation(float n)
	{
		lockRotation = true;
		firing_lock_rotation_timer = n;
	}

	public override IEnumerator State_Hunt()
	{
		state = STATE.hunting;
		while (true)
		{
			// The lock is checked before target validity, so firing starts even if the target has
			// just gone inactive.
			if (HuntingTarget != null && lockRotation)
			{
				pushState(State_Firing);
				yield break;
			}
			// Visibility here uses a point 2 units below the unit, not the visible_offset_y point
			// used by the inherited Follow state.
			if (HuntingTarget == null || !HuntingTarget.gameObject.activeInHierarchy || !follower.canBattle() || !OS_GameCameraController.instance.isVisible(base.transform.position - new Vector3(0f, 2f, 0f)))
			{
				HuntingTarget = null;
				popState();
				yield break;
			}
			if (HuntingTarget != null)
			{
				follower.TargetPosition = HuntingTarget.position;
			}
			yield return null;
		}
	}

	private IEnumerator State_Firing()
	{
		state = STATE.fireing;
		while (true)
		{
			firing_lock_rotation_timer -= Time.deltaTime;
			if (firing_lock_rotation_timer <= 0f)
			{
				lockRotation = false;
				popState();
				yield break;
			}
			yield return null;
		}
	}
}
