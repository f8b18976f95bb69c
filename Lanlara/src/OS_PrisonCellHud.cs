/*
 * HUD label that floats above a spawn box, showing a random friend's name and profile picture. The
 * profile loads once per activation, from Start or from the pool's activation callback, and the
 * loaded flag keeps it from loading twice. LateUpdate follows the host's screen position and
 * returns the object to the pool when the host is gone, inactive or taken.
 */
using UnityEngine;
using System.Collections;

public class OS_PrisonCellHud : MonoBehaviour {
	public OS_PickupAlliesSpawnBox host;
	public KKProfileImgLoader profileImg;
	public UILabel lblName;


	private bool loaded;
	// Use this for initialization
	void Awake() {
		transform.localScale = Vector3.one;
	}
	
	void Start () {
		if (!loaded){
			loaded = true;
			loadProfile();
		}
	}

	private void OnPoolableObjectActivated() {
		if (!loaded) {
			loaded = true;
			loadProfile();
		}
	}

	void loadProfile() {
		// With no friends listed, the HUD goes back to the pool instead of being shown.
		if (BRANELORFacebookManager.instance.all_firends_uids.Count > 0) {
			transform.localScale = Vector3.one;
			string randomFriendUid = KakaoManager.instance.all_firends_uids[Random.Range(0, KakaoManager.instance.all_firends_uids.Count)];
			randomFriendUid = KakaoManager.instance.all_firends_uids[Random.Range(0, KakaoManager.instance.all_firends_uids.Count)];
			Hashtable randomFriend = KakaoManager.instance.all_friends[randomFriendUid];
			lblName.text = randomFriend["nickname"].ToString();
			profileImg.load(randomFriend["user_id"].ToString(), randomFriend["profile_image_url"].ToString(), true);
			ResultLogger.logHashtable(randomFriend);
		} else {
			loaded = false;
			ObjectPoolController.Destroy(gameObject);
		}
		loaded = true;
	}
	
	void LateUpdate() {
		if (host == null || !host.gameObject.activeInHierarchy || host.taken) {
			// Clearing loaded lets the pooled object pick a fresh friend on its next activation.
			loaded = false;
			ObjectPoolController.Destroy(gameObject);
			return;
		} else {
			// Projects the host position through the game camera to screen space and then into the
			// GUI camera's world space, nudging it forward in z and up by 0.18.
			Vector3 v = OS_GameController.instance.gameMainCam.WorldToScreenPoint(host.transform.position);
			v = OS_GameController.instance.gameGUICam.ScreenToWorldPoint(v);
			v.z = -0.1f;
			v.y += 0.18f;
			transform.position = v;
		}
	}
}
