/*
 * A coroutine opens the language-change message box and closes it after its show routine ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OpenLanguageBtn : MonoBehaviour {

	void Start ()
    {
		
	}
	
	void Update ()
    {
		
	}
    IEnumerator openLanagueWindow()
    {
        UIMCSMessageBox win = BRANELORSysUtil.createUI<UIMCSMessageBox>("panel change language");
        // Closing waits until show() completes.
        yield return StartCoroutine(win.show());
        win.close();
    }
}
