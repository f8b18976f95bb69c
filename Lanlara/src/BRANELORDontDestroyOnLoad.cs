/*
 * Marks this component's object to survive scene loads by calling DontDestroyOnLoad in Awake.
 */
using UnityEngine;

public class BRANELORDontDestroyOnLoad : MonoBehaviour {
	void Awake() {
		DontDestroyOnLoad (this);
	}
}
