/*
 * Turret behaviour for the marine state machine: while following and on camera, it drops inactive
 * targets, picks a new one, and pushes the hunt state once battle is allowed. Hunting idles each
 * frame until the target vanishes, battle is disallowed or the turret leaves view, then clears the
 * target and pops back.
 */
using UnityEngine;
using System.Collections;

public class OS_FSM_Turret : OS_FSM_Marine {

	public override IEnumerator State_Follow () {		
		state = OS_FSM_Marine.STATE.following;
				
		while(true) {
			if(OS_GameCameraController.instance.isVisible(transform.position + new Vector3(0, visible_offset_y, 0))) {
				if(HuntingTarget != null && HuntingTarget.gameObject.activeInHierarchy == false) {
					HuntingTarget = null;
				}
				
				if(HuntingTarget == null ) {
					HuntingTarget = chooseAttackTarget();
				}
				
				if(HuntingTarget != null && follower.canBattle()) {					
					if(!doNotHuntTarget) {
						pushState(State_Hunt);				
					}
					// With doNotHuntTarget set, following still ends here, just without pushing
					// the hunt state.
					yield break;
				}
			}
			yield return null;
		}
	}

	public override IEnumerator State_Hunt () {		
		state = OS_FSM_Marine.STATE.hunting;
		
		while (true) {
			if(HuntingTarget == null || HuntingTarget.gameObject.activeInHierarchy == false ||
			   follower.canBattle() == false ||
			   OS_GameCameraController.instance.isVisible(transform.position + new Vector3(0, visible_offset_y, 0)) == false
			   ) 
			{
				HuntingTarget = null;
				popState();
				yield break;
			}
			yield return null;
		}
	}
}
