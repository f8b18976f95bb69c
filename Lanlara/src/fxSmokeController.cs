/*
 * Emits one burst of smoke whose particles live between dur and 1.2 * dur seconds, then destroys
 * itself.
 */
using UnityEngine;
using System.Collections;

public class fxSmokeController : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void startWithDuration(float dur){
		this.StartCoroutine(coEmit(dur));
	}
	
	private IEnumerator coEmit(float dur){
		// For example, dur 2 gives particle lifetimes of 2 to 2.4 s, and the object is destroyed
		// after 4.8 s.
		gameObject.GetComponent<ParticleEmitter>().minEnergy = dur;
		gameObject.GetComponent<ParticleEmitter>().maxEnergy = dur*1.2f;
		gameObject.GetComponent<ParticleEmitter>().Emit();
		
		yield return new WaitForSeconds(dur*1.2f);
		
		// Zero energy is set for any later emission, and the second wait gives the burst time to
		// die out before Destroy.
		gameObject.GetComponent<ParticleEmitter>().minEnergy = 0;
		gameObject.GetComponent<ParticleEmitter>().maxEnergy = 0;
		
		yield return new WaitForSeconds(dur*1.2f);
		
		Destroy(this.gameObject);
	}
}
