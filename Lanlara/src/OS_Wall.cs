/*
 * Returns ground-to-ground bullets to the object pool when they enter this trigger; shots from or
 * aimed at air height pass through.
 */
using UnityEngine;

public class OS_Wall : MonoBehaviour {

	void OnTriggerEnter2D(Collider2D other) {
		if( other.gameObject.CompareTag("TAG_BULLET") ) {
			OS_Bullet b = other.gameObject.GetComponent<OS_Bullet>();
			if(b!=null) {
				if(b.fromHeightLevel == OS_LifeMover.HEIGHT_LEVEL.ground && b.targetHeightLevel == OS_LifeMover.HEIGHT_LEVEL.ground) {
					ObjectPoolController.Destroy (other.gameObject);
				}
			}
		}
	}

}
