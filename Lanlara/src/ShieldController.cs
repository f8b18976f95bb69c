using UnityEngine;

public class ShieldController : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Fades alpha in from 0 over 0.15 s and keeps repeating, so the shield flickers.
		iTween.FadeFrom(this.gameObject, iTween.Hash("alpha", 0,"time", 0.15, "looptype", "loop"));
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
