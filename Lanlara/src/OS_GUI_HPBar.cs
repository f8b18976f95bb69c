/*
 * Pooled health bar that trails its host. Each LateUpdate projects the host's position through the
 * main camera to screen space, then through the GUI camera back to world space, lifts it by 0.1
 * and sets the slider to life over maxLife. When the host is gone or inactive, the bar returns
 * itself to the pool. The side colour is applied once per activation through the setup flag.
 */
using UnityEngine;

public class OS_GUI_HPBar : MonoBehaviour {
	public OS_LifeMover host;
	public UISlider s;
	public UISprite spriteRank;
	public Color allyColor;
	public Color enemyColor;
	
	public UIPanel pnlProfile;
	public UILabel lblProfileName;
	public KKProfileImgLoader profileImg;
	public UIPanel pnlBar;
	
	
	void Awake() {
		transform.localScale = Vector3.one;
	}
	
	void Start() {
		setup = false;	
	}
	
	void OnPoolableObjectActivated() {
		transform.localScale = Vector3.one;
		// Pooled reuse clears setup so the colour is worked out again for the new host.
		setup = false;
	}
	
	private bool setup;
	void LateUpdate () {
		if(host == null || host.gameObject.activeInHierarchy == false) {
			ObjectPoolController.Destroy(gameObject);
			return;
		}
		
		if(!setup) {
			setSide();
		}
		
		Vector3 v = OS_GameController.instance.gameMainCam.WorldToScreenPoint(host.transform.position);
		v = OS_GameController.instance.gameGUICam.ScreenToWorldPoint(v);
		v.z = 0;
		v.y += 0.1f;
		transform.position = v;
		s.value = host.life / host.maxLife;
	}
	
	public void setRank( string rank) {
		spriteRank.spriteName = rank;
	}
	
	public void setScale(OS_LifeMover.UNIT_SIZE unit_size) {
        // Scale is the size enum value plus one: value 0 shows at 1x, value 2 at 3x.
        pnlBar.transform.localScale = Vector3.one * ((int)unit_size + 1);
	}
	private void setSide() {
		if(host.forceSide == OS_LifeMover.FORCE_SIDE.ally) {
			s.foregroundWidget.color = allyColor;
		}
		else if(host.forceSide == OS_LifeMover.FORCE_SIDE.enemy ) {
			s.foregroundWidget.color = enemyColor;
		}		
		setup = true;
	}
	public void setProfile(string uid, string name, string profileUrl) {
		// The panel is hidden only when all three values are null; any non-null value shows it and
		// loads the image.
		if(uid == null && name == null && profileUrl == null) {
			pnlProfile.gameObject.SetActive(false);
			return;
		}
		else {
			pnlProfile.gameObject.SetActive(true);
			lblProfileName.text = name;
			profileImg.load(uid ,profileUrl, true);
		}
	}
	
	public void disableProfile() {
		pnlProfile.gameObject.SetActive(false);
	}
}
