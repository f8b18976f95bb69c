/*
 * Points the attached UIButtonMessage at onRequestOpenPlacement on this object in Awake, so a
 * press asks the ad manager to show placement_id without a toast.
 */
using UnityEngine;
using Lanlara.Util;

public class OpenPlacementButton : MonoBehaviour {
    public string placement_id;
	// Use this for initialization
	void Awake () {
        GetComponent<UIButtonMessage>().functionName = "onRequestOpenPlacement";
        GetComponent<UIButtonMessage>().target = gameObject;
	}
    void onRequestOpenPlacement() {
        BRANELORAdsPlacementManager.instance.show(placement_id);
     }
}
