/*
 * At start, if the fourth ancestor exists, moves this model under the fifth ancestor's child named
 * container and hides it.
 */
using UnityEngine;

public class WeaponModelBehavior : MonoBehaviour {

	void Start () {
		if(this.transform.parent.parent.parent.parent) {
			this.transform.parent = this.transform.parent.parent.parent.parent.parent.Find("container");
			this.gameObject.SetActive(false);
		}
	}
	
	private void unequipWeponModel() {
		Destroy(this.gameObject);
	}
}
