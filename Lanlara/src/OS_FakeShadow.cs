/*
 * Snaps this object to its parent's pose (when parent is true) or its grandparent's, shifted by
 * offset, on each Update; with runOnce it does this only on the first Update.
 */
using UnityEngine;

public class OS_FakeShadow : MonoBehaviour {
	public
	bool parent = false;
	
	private
	bool isRunedOnce = false;
	
	public
	Vector3 offset = new Vector3(0.1f, -0.1f, 0);
	public bool runOnce = true;
	

	void Start() {
		isRunedOnce = false;
		
	}
	
	void Update () {
		if (runOnce == false || (runOnce && isRunedOnce == false))
			doShadow();
	}
	
	void doShadow() {
		if (parent == false) {
			transform.rotation = transform.parent.parent.rotation;
			transform.position = transform.parent.parent.position + offset;
		}
		else {
			transform.rotation = transform.parent.rotation;
			transform.position = transform.parent.position + offset;
		}
		
		isRunedOnce = true;
	}
}
