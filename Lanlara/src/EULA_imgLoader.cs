/*
 * Loads one page of the EULA as an image into a UITexture. loadImg runs only when the EULA version
 * differs from the bundled default, and it takes the page URL from the eula contents list. It
 * first tries a PNG for that page in the cache directory. If the file fails to load or has the
 * wrong size, it downloads the image and writes it back to the cache. Both paths put the texture
 * on a fresh unlit material.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using Lanlara.Util;
using System.Collections.Generic;


public class EULA_imgLoader : MonoBehaviour {

    public UITexture texture;
    public int eulaPage;
    /// <summary>
    /// Defaults to false; when true, the cache is skipped and the image is always downloaded.
    /// </summary>
    bool refreshCache_;
    public string pagePrefix;
    public EULA_imgLoader nextCell;

    public IEnumerator loadImg() {

        print("loadImg");
        
        if(EULAstatManager.eula == null)
            yield break;

        bool needLoadImg = EULAstatManager.isEulaContentNeedChange();

		if (!needLoadImg) {
            print("  ****************   use default eula img:   ***************"); 
			yield break;
		}

		// eulaPage indexes the contents ArrayList, so a page past its end throws.
		string remoteUrl = (EULAstatManager.eula["contents"] as System.Collections.ArrayList)[eulaPage].ToString();
        print ("remoteURL: " + remoteUrl);
		
		// Not yielded, so loadImg returns before the image is applied. For eulaPage 3 the cache
		// file is cyronex_eula_03.png in the cache directory.
		StartCoroutine(
			loadTextureFromCacheOrWWW(
                KakaoLBManager.getFBCacheDir() + "cyronex_eula_" + eulaPage.ToString("00") + ".png"
				, remoteUrl
                , texture
				));
	}

    void destroyImg() 
    {
        print(" destroyImg ***************"); 
    }

    public IEnumerator loadTextureFromCacheOrWWW(string cachefileNm, string url, UITexture target)
    {
		bool needLoadFromWWW = false;

		if(refreshCache_) {
			needLoadFromWWW = true;
		}
		else 
		{
		    string cacheFileNm = "file://" + cachefileNm;
		    print("try:" + cacheFileNm );
		    WWW www = new WWW(cacheFileNm);
		    yield return www;
		    
			if (www.error == null) 
			{
		        print("got from cache: " + cacheFileNm);
		        print("www.texture.width:" + www.texture.width + "," + www.texture.height);
		        
				// A cached image is accepted only when it is exactly 380 wide and taller than
				// 1000; any other size triggers a fresh download.
				if (www.texture.width == 380 && www.texture.height > 1000)
				{    
					Material m = new Material(Shader.Find("Unlit/Transparent Colored"));
					target.material = m;
					
					Texture2D t = new Texture2D(1024, 1024);
					t.wrapMode = TextureWrapMode.Repeat;
					target.material.mainTexture = t;
		            print("set eula img : " + cacheFileNm);
                    target.material.mainTexture = www.texture;
                }
                else
                {
                    print("no size match");
					needLoadFromWWW = true;
                }
			}
			else {
			    print("err try www");
				needLoadFromWWW = true;
			}
		}
        
		if(needLoadFromWWW) {
		    print("need Load from WWW");
            yield return StartCoroutine(coLoadImgFromWWWAndSaveToCache(url, cachefileNm, target));
		}
	}   

    IEnumerator coLoadImgFromWWWAndSaveToCache(string url, string cachefilenm, UITexture target)
    {
        print("      ***   loading eula from www :" + url);
        WWW www = new WWW(url);
        // One extra frame passes before the download is awaited.
        yield return null;
        yield return www;
        // A download 8 pixels wide or less is neither shown nor cached.
        if (www.error == null && www.texture.width > 8)
        {
            if (www.texture.width > 8)
            {

                Material m = new Material(Shader.Find("Unlit/Transparent Colored"));
                target.material = m;


                Texture2D t = new Texture2D(1024, 1024);
                t.wrapMode = TextureWrapMode.Repeat;
                target.material.mainTexture = t;
                print("set eula img : " + cachefilenm);
                target.material.mainTexture = www.texture;
            }
            File.WriteAllBytes(cachefilenm, www.texture.EncodeToPNG());
        }

    }
}
