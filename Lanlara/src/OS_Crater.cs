using UnityEngine;

public class OS_Crater : MonoBehaviour {
	// Use this for initialization
	void Start () {
		// Fixed 180-degree Z rotation on spawn.
		transform.rotation = Quaternion.Euler(new Vector3(0,0,180));
	}
}
