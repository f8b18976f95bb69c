/*
 * Resets the world rotation to identity every frame, cancelling any rotation inherited from
 * parents.
 */
using UnityEngine;

public class OS_FixedRotation : MonoBehaviour {
	void Update () {
		transform.rotation = Quaternion.identity;
	}
}
