/*
 * Exposes a static instance and an isPositive flag that Awake clears.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;


public class OS_SpeedHackDetector : MonoBehaviour {

	public static OS_SpeedHackDetector instance;
	public bool isPositive;
	void Awake() {
		isPositive = false;
		instance = this;
	}

	void detectUpdate() {
	}
}
