using UnityEngine;
using DorroRix;

public class BRANELOREveryPlayInit : MonoBehaviour {

	// Use this for initialization
	void Start () {
        print("everyplay supported:" + Everyplay.IsRecordingSupported());
    }
}
