/*
 * Loads a URL into an inline web view sized to the panel's bounds, then waits for a dialog button
 * press before closing it. The scene loading indicator is switched on and off over a few frames
 * before the web view opens.
 */
using UnityEngine;
using System.Collections;

using DorroRix;




public class CyronexPlatformViewPanelController : UIMCSMessageBox
{
	public void OnEnable()
	{
	}
	
	public void OnDisable()
	{
		base.OnDisable();
	}

	public IEnumerator show(string url, string title)
	{
		print("open:" + url );

		lblTitle.text = title;

		if(EulaSceneController.instance) EulaSceneController.instance.setLoading(true);
		if(BRANELORHomeController.instance) LanteZoTools.setLoading(true);
		
		yield return null;
		
		// The flag is reset before the web view opens so that an earlier press cannot end the wait
		// loop below at once.
		btnPressed = false;
		
		yield return null;
		if(BRANELORHomeController.instance) LanteZoTools.setLoading(false);
		if(EulaSceneController.instance) EulaSceneController.instance.setLoading(false);
		yield return null;
		
		AudioController.Play("loading_panel");
		yield return null;
		
		Vector2 lt = GetComponent<BRANELORWebViewBounds>().getLTPosition();
		Vector2 rb = GetComponent<BRANELORWebViewBounds>().getRBPosition();
		Vector2 bnd = new Vector2(GetComponent<BRANELORWebViewBounds>().getMostLeftPosition().x, GetComponent<BRANELORWebViewBounds>().getMostRightPosition().x);
		// Width and height are corner differences: lt (100,50) and rb (500,650) give a 400 by 600
		// view. bnd carries the leftmost and rightmost x positions.
		BRANELORSysUtil.showInlineWebView(url, (int)lt.x, (int)lt.y, (int)(rb.x-lt.x), (int)(rb.y-lt.y),bnd);
		
		
		// Polls once per frame until a button handler sets btnPressed. Only then is the web view
		// closed.
		while(!btnPressed) {
			yield return null;
		}
		BRANELORSysUtil.closeInlineWebView();
		if(dialogResult == UIMCS_MESSAGEBOX_RESULT.positive) {
			
		}
	}
}
