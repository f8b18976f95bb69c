/*
 * Loads a texture into a UITexture from a local cache file or from a URL, writing downloads back
 * to the cache as PNG. load stores the request settings and stops any coroutine still running on
 * this component, so an older request cannot apply its texture afterwards. refreshCache_ forces
 * the download path.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class KKNameImgLoader : MonoBehaviour {
	
	static public Hashtable materials = new Hashtable();
	string fbid_;
	string fbname_;
	string color_;

	public UITexture texture;
	bool refreshCache_;

	public Texture2D dummyTexture;

	public void load(bool refreshCache, string fbid, string fbnm, string color)
	{

		StopAllCoroutines ();

		fbid_ = fbid;
		fbname_ = WWW.EscapeURL(fbnm);
		color_ = color;
		refreshCache_ = refreshCache;

		loadName ();

	}

	public void loadName()
	{
	}



	public IEnumerator loadTextureFromCacheOrWWW(string cachefileNm, string url, UITexture target)
	{
		bool needLoadFromWWW = false;
		
		if (refreshCache_ == true)
		{
			needLoadFromWWW = true;
		}
		else
		{
			string cacheFileNm = "file://" + cachefileNm;
			
			WWW www = new WWW(cacheFileNm);
			
			yield return www;
			
			if (www.error == null)
			{
				// Only a cached image of 256x64 is accepted; any other size, or a read error,
				// falls back to download. LoadImageIntoTexture resizes the 128x128 placeholder to
				// the image's size.
				if (www.texture.width == 256 && www.texture.height == 64)
				{
					Material m = new Material(Shader.Find("Unlit/Transparent Colored"));
					target.material = m;
					target.material.mainTexture = new Texture2D(128,128);
					www.LoadImageIntoTexture(target.material.mainTexture as Texture2D);
				}
				else 
				{
					needLoadFromWWW = true;
				}
			}
			else
			{
				needLoadFromWWW = true;
			}
		}
		
		if (needLoadFromWWW)
		{
			
			StartCoroutine( coLoadImgFromWWWAndSaveToCache(url, cachefileNm, target));
		}
	}
	
	IEnumerator coLoadImgFromWWWAndSaveToCache(string url, string cachefilenm, UITexture target)
	{
		
		print ("loading from www :" + url );
		WWW www = new WWW (url);
		yield return www;
		
		if (www.error == null && www.texture.width > 8) 
		{
			target.material = new Material(Shader.Find("Unlit/Transparent Colored"));
			target.material.mainTexture = www.texture;
			target.material.mainTexture.wrapMode = TextureWrapMode.Clamp;
			System.IO.File.WriteAllBytes(cachefilenm, www.texture.EncodeToPNG());
		}

	}
}
