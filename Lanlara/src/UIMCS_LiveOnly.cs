/*
 * Hides its GameObject at start unless the game reports a live version.
 */
using UnityEngine;

public class UIMCS_LiveOnly : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		if(!GameProgressManager.GetInstance().isLivedVersion()) {
			this.gameObject.SetActive(false);
		}
	}
}
