using UnityEngine;

 public class IOSonlyActive : MonoBehaviour {
 	// Use this for initialization
 	void Start () {
		// Hides its own GameObject on the first Start; nothing in this class shows it again.
		gameObject.SetActive(false);
 	}
}
