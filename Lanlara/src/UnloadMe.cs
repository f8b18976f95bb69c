/*
 * Removes its GameObject delay seconds after Start, either at once or after a 0.5 s fade. Objects
 * with a PoolableObject go back through ObjectPoolController, and all others are destroyed.
 */
using UnityEngine;
using System.Collections;

///<summary>
/// 자가 파괴 스크립트
///</summary>
public class UnloadMe : MonoBehaviour {
	
	public float delay;
	public bool fadeOut;
	
	// Use this for initialization
	void Start () {
		// Invoke looks the method up by name, so renaming unloadme stops it from running without
		// any error.
		Invoke("unloadme", this.delay);
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	private void unloadme() {
		if(!this.fadeOut) {
			if(gameObject.GetComponent<PoolableObject>() != null) {
				ObjectPoolController.Destroy(this.gameObject);
			}else{
				GameObject.Destroy(this.gameObject);
			}
		}else{
			this.StartCoroutine(coFadeOut());
		}
	}
	
	private IEnumerator coFadeOut(){
		// Children fade too, and the 0.5 s wait matches the tween so removal follows the fade.
		iTween.FadeTo(this.gameObject, iTween.Hash("alpha", 0, "time", 0.5f, "includechildren", true));
		yield return new WaitForSeconds(0.5f);
		
		if(gameObject.GetComponent<PoolableObject>() != null) {
			ObjectPoolController.Destroy(this.gameObject);
		}else{
			GameObject.Destroy(this.gameObject);
		}
	} 
}
