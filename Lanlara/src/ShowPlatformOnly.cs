/*
 * On Awake, "ios" hides the GameObject, "android" shows it, and other values leave it as is.
 */
using UnityEngine;

public class ShowPlatformOnly : MonoBehaviour {
	public string activePlatform;
	// Use this for initialization
	void Awake () {
	
		if(activePlatform == "ios"){
			gameObject.SetActive (false);
		}else if(activePlatform == "android"){
			gameObject.SetActive (true);
		}
	}
}
