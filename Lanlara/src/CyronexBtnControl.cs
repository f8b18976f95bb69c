/*
 * Hides its own GameObject at start whenever BRANELORSysUtil.canOpenCyronexApp() returns false.
 */
using UnityEngine;

public class CyronexBtnControl : MonoBehaviour {
	
void Start () {
		if(!BRANELORSysUtil.canOpenCyronexApp()){
			this.gameObject.SetActive(false);
		}
	}
}
