/*
 * Scene component that exposes the player level tables through a static instance set in Awake.
 */
using UnityEngine;

public class OS_PlayerLevelDB : MonoBehaviour {
	public string server_key;
	public int levelMax;
	public float exp_start;
	public float exp_final;
	public float[] exps;
	public static OS_PlayerLevelDB instance;
	
	void Awake() {
		instance = this;
	}
}
