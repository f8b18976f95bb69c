/*
 * Loads a profile image into a UITexture, first from a local cache file and, if that fails or the
 * image is too small, from its URL. load stores the URL and calls retryLoadThumbIfNeeded, which
 * starts loadTextureFromCacheOrWWW. That coroutine falls back either to a plain download that
 * saves a PNG to the cache, or to a GameCenter photo fetch that writes the cache file and then
 * rereads it. uid and loaded are set only after pixels are copied, so later calls for the same id
 * skip reloading unless forceReload is true.
 */
using UnityEngine;
using System.Collections;

public class KKProfileImgLoader : MonoBehaviour {
	public string uid = null;
	public string thumb_url = null;
	public UITexture texture;
	/// <summary>
	/// Set only after an image has been copied into the texture; together with uid it lets repeat
	/// calls return early.
	/// </summary>
	private bool loaded = false;

	void Awake() {
		loaded = false;
		// uid starts empty, so a nonempty id cannot match it before the first successful load.
		uid = string.Empty;
	}

	public void load(string fbid, string imgUrl) {
		load (fbid, imgUrl, false);
	}

	void OnEnable() {
	}
	void OnDisable() {
		// Disabling cancels pending loads; loaded stays false in that case, so the next call
		// retries.
		StopAllCoroutines ();
	}

	public void clear(){
		print("clear");
		texture.gameObject.SetActive(false);
	}

	public void retryLoadThumbIfNeeded(string fbid, bool forceReload) {
		if (fbid.Equals (uid) && loaded && !forceReload)
			return;
		// A null or empty URL hides the texture instead of loading anything.
		if (thumb_url != null && !thumb_url.Equals (string.Empty)) {
			texture.gameObject.SetActive(true);
			StartCoroutine(loadTextureFromCacheOrWWW(fbid, KakaoLBManager.getFBCacheDir() + KakaoLBManager.fbImgFileNm(fbid), thumb_url, texture));
		} else {
			texture.gameObject.SetActive(false);
		}
	}

	public void load(string fbid, string imgUrl, bool forceReload) {
		if (fbid.Equals (uid) && loaded && !forceReload)
			return;

		// Cancels any earlier load so that a slower one cannot overwrite this image afterward.
		StopAllCoroutines ();
		thumb_url = imgUrl;
		retryLoadThumbIfNeeded (fbid, forceReload);
	}

	//Call the below co-routine to load image from Image URL.
	public IEnumerator loadTextureFromCacheOrWWW(string fbid, string cachefileNm, string url, UITexture target) {
		bool needLoadFromWWW = false;
		string cacheFileNm = "file://" + cachefileNm;
		WWW www = new WWW (cacheFileNm);
		yield return www;
		if (www.error == null) {
			// A cached image 8 pixels wide or less counts as a bad entry and is fetched again.
			if(www.texture.width > 8) {
				if(target.material == null) {
					Material m = new Material ( Shader.Find("Unlit/Transparent Colored") ); 
					target.material = m;
					// The 128x128 size is only a starting texture; LoadImageIntoTexture resizes it
					// to the loaded image.
					target.material.mainTexture = new Texture2D (128, 128);
				}
				target.gameObject.SetActive(true);
				// Waits one frame after activating the object before copying pixels in.
				yield return null;
				www.LoadImageIntoTexture (target.material.mainTexture as Texture2D);
				uid = fbid;
				loaded = true;
			} else {
				needLoadFromWWW = true;
			}
		} else {
			target.gameObject.SetActive(false);
			needLoadFromWWW = true;
		}

		if(needLoadFromWWW) {
			target.gameObject.SetActive(true);
			if(GameUtil.isGameCenterProfileUrl(url)) {
				StartCoroutine(coLoadImgFromGameCenterAndSaveToCache(fbid, url, cachefileNm, target));
			} else {
				StartCoroutine(coLoadImgFromWWWAndSaveToCache(fbid, url, cachefileNm, target));
			}
		}
	}

	//Call the below co-routine to load image from Image URL.
	private IEnumerator coLoadImgFromWWWAndSaveToCache(string fbid, string url, string cachefilenm, UITexture target)    {
		print("coLoadImgFromWWWAndSaveToCache:" + url + " ->" + cachefilenm);
		WWW www = new WWW(url);
		yield return www;
		if (www.error == null && www.texture.width > 8){
			if(www.texture.width > 8) {
				if(target.material == null) {
					Material m = new Material ( Shader.Find("Unlit/Transparent Colored") ); 
					target.material = m;
					target.material.mainTexture = new Texture2D (128, 128);
				}
				target.gameObject.SetActive(true);
				yield return null;
				www.LoadImageIntoTexture (target.material.mainTexture as Texture2D);
				loaded = true;
				uid = fbid;
			} else {
				target.gameObject.SetActive(false);
			}
			//Save texture image to cache file
			System.IO.File.WriteAllBytes(cachefilenm, www.texture.EncodeToPNG());
		}else{
			target.gameObject.SetActive(false);
		}
	}

	private IEnumerator coLoadImgFromGameCenterAndSaveToCache(string fbid, string url, string cachefilenm, UITexture target) {
		string originalGameCenterID = GameUtil.profileURLToGameCenterID(url).Trim ();
		GK_Player p = new GK_Player (originalGameCenterID, string.Empty, string.Empty);
		// The callback rereads the cache once the photo is written, and the one-second wait below
		// starts another reread anyway, so the file can be read twice.
		p.processPhotoTexture (GK_PhotoSize.SMALL, cachefilenm, () => {
			StartCoroutine(loadTextureFromCacheImage(fbid, cachefilenm, target));
		});
		yield return new WaitForSeconds (1);
		StartCoroutine(loadTextureFromCacheImage(fbid, cachefilenm, target));
	}

	private IEnumerator loadTextureFromCacheImage(string fbid, string cachefilenm, UITexture target) {
		string cacheFileNm = "file://" + cachefilenm;
		WWW www = new WWW (cacheFileNm);
		yield return www;
		if (www.error == null) {
			if(www.texture.width > 8) {
				if(target.material == null) {
					Material m = new Material ( Shader.Find("Unlit/Transparent Colored") ); 
					target.material = m;
					target.material.mainTexture = new Texture2D (128, 128);
				}

				target.gameObject.SetActive(true);
				yield return null;

				www.LoadImageIntoTexture (target.material.mainTexture as Texture2D);
				uid = fbid;
				loaded = true;
			}
		} else {
			target.gameObject.SetActive(false);
		}
	}
}
