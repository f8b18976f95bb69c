/*
 * Routes Start, refresh and onContentsUpdated to setPreview for the configured prop and preview
 * type.
 */
using UnityEngine;

public class UIMCS_SetPlayerProp_Preview : MonoBehaviour {
	
	public GameProgressManager.PLAYER_PROP prop;
	public PREVIEW_TYPE previewType;
	private BRANELORSocialUser ku;
	public enum PREVIEW_TYPE {me, friend};
	
	// Use this for initialization
	void Start () {
		this.setPreview();
	}
	
	/// <summary>
	/// Only stores the user and does not redraw; call refresh afterwards.
	/// </summary>
	public void setKakaoUser(BRANELORSocialUser k) {
		this.ku = k;
	}
	
	private void onContentsUpdated(){
		setPreview();
	}
	
	/// <summary>
	/// Public entry point to the private onContentsUpdated path.
	/// </summary>
	public void refresh() {
		this.onContentsUpdated();
	}
	
	private void setPreview(){
	}
}
