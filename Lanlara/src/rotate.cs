using UnityEngine;

public class rotate : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// Turns 30 degrees a frame, so at 60 fps that is 1800 degrees a second.
		this.transform.Rotate(0f, 30f, 0f);
	}
}
