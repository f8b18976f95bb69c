/*
 * Component with a single public doFx method taking no arguments.
 */
using UnityEngine;

public class UpgradeResultSound : MonoBehaviour {
	
	public void doFx () {
	}
}
