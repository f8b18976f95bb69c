using UnityEngine;

public class TutorialStarControl : MonoBehaviour {
	
	public Transform stars;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// Removes this object once no star children remain under stars.
		if(stars.childCount < 1){
			Destroy(this.gameObject);
		}
	}
}
