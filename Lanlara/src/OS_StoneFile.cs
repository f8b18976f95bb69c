/*
 * On Start, recenters the object on its parent, jitters it by up to 0.3 on x and y, and tilts it
 * between 60 and 120 degrees about z.
 */
using UnityEngine;

public class OS_StoneFile : MonoBehaviour {
	
	void Start () {
		this.transform.localPosition = Vector3.zero;
		this.transform.localPosition += new Vector3 (Random.Range (-0.3f, 0.3f), Random.Range (-0.3f, 0.3f), 0);
		this.transform.localRotation = Quaternion.Euler (new Vector3 (0, 0, 90 + Random.Range (-30f, 30f)));
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
