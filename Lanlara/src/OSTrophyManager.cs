using UnityEngine;

/// <summary>
/// Start and Update are empty, so this has no behaviour yet.
/// </summary>
public class OSTrophyManager : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
