/*
 * Stores server world settings and passes the same table to OSTimeManager; the last awakened
 * instance becomes the static instance.
 */
using UnityEngine;
using System.Collections;

public class OS_World : MonoBehaviour {

	public static OS_World instance;
	public float register_restriction_time_after_unregister;

	void Awake () {
		instance = this;
	}

	public void syncWorld(Hashtable world) {
		register_restriction_time_after_unregister = float.Parse(world ["register_restriction_time_after_unregister"].ToString ());
		OSTimeManager.instance.syncTime (world);
	}

}
