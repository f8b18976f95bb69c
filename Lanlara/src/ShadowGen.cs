/*
 * Component exposing a shadow prefab and scale, with a showShadow visibility entry point.
 */
using UnityEngine;

public class ShadowGen : MonoBehaviour {
	public GameObject ShadowPrefab;
	public float shadowScale;
	
	GameObject shadow;
	
	void Start () {
			
	}
	
	public void showShadow(bool show){
	}
}
