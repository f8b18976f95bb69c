/*
 * Each frame, eases the object's z rotation toward the FSM's hunting target using Lerp with factor
 * deltaTime × speed, and does nothing without a target.
 */
using UnityEngine;
public class OS_RotateToTarget : MonoBehaviour {

	public OS_FSM_Marine fsm;
	public float speed;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if( fsm.HuntingTarget != null )
		{
			// Atan2 of the offset gives the facing angle; a target straight above gives 90
			// degrees.
			transform.rotation = Quaternion.Lerp( transform.rotation,
			                                     Quaternion.Euler( 0 ,0 , Mathf.Atan2( -transform.position.y + fsm.HuntingTarget.position.y , - transform.position.x + fsm.HuntingTarget.position.x ) * Mathf.Rad2Deg)  ,
			                                     Time.deltaTime * speed );
		}
	}
}
