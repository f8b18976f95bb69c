/*
 * Replaces the Marine states for a unit that does not advance on its target. Follow first drops an
 * inactive target before choosing again, so a dead target is not kept. Hunt only checks that the
 * target is still valid and never sets TargetPosition, so the tank holds its position while it
 * fights.
 */
using System.Collections;
using DorroRix;

public class OS_FSM_Tank : OS_FSM_Marine
{
	public override IEnumerator State_Follow()
	{
		state = STATE.following;
		while (true)
		{
			if (OS_GameCameraController.instance.isVisible(base.transform.position + new UnityEngine.Vector3(0f, visible_offset_y, 0f)))
			{
				// Without this reset, an inactive leftover target would stay non-null and block
				// chooseAttackTarget.
				if (HuntingTarget != null && !HuntingTarget.gameObject.activeInHierarchy)
				{
					HuntingTarget = null;
				}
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

	public override IEnumerator State_Hunt()
	{
		state = STATE.hunting;
		while (true)
		{
			// Exits under the same conditions as the Marine hunt, but no movement is issued while
			// the target stays valid.
			if (HuntingTarget == null || !HuntingTarget.gameObject.activeInHierarchy || !follower.canBattle() || !OS_GameCameraController.instance.isVisible(base.transform.position + new UnityEngine.Vector3(0f, visible_offset_y, 0f)))
			{
				HuntingTarget = null;
				popState();
				yield break;
			}
			yield return null;
		}
	}
}
