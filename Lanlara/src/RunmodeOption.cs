/*
 * When the low-option preference is set, Awake whitens the ambient light, disables the light and
 * destroys this GameObject.
 */
using UnityEngine;

public class RunmodeOption : MonoBehaviour {
	public Light light;


	void Awake(){
		bool lowOp = UserPrefsManager.getOptionLowOp();
	
		if(lowOp){
			RenderSettings.ambientLight = Color.white;
			light.enabled = false;
			Destroy(this.gameObject);
		}

	}
}
