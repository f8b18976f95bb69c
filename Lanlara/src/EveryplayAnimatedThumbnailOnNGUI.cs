/*
 * Shows thumbnails from an EveryplayThumbnailPool on an NGUI UITexture. Update polls the pool: the
 * first available thumbnail is shown at once, later ones are cycled every 50 frames, and the
 * original texture is restored when the pool empties. A currentIndex of -1 means no thumbnail is
 * shown. transitionInProgress pauses the cycling while a crossfade coroutine runs.
 */
using UnityEngine;
using System.Collections;
using System.Diagnostics;

public class EveryplayAnimatedThumbnailOnNGUI : MonoBehaviour
{
    EveryplayThumbnailPool thumbnailPool;
	public UITexture uiTexture;
    
    /// <summary>
    /// The texture the UITexture had at Start, restored by ResetThumbnail.
    /// </summary>
    Texture defaultTexture = null;
    
    int currentIndex = 0;
    bool transitionInProgress = false;
    float blend = 0.0f;
	
	void Awake()
	{
		// Overwrites any inspector assignment with the UITexture on this same object.
		uiTexture = this.GetComponent<UITexture>();
	}
	
    void Start()
    {
        thumbnailPool = (EveryplayThumbnailPool)FindObjectOfType(typeof(EveryplayThumbnailPool));
        if (thumbnailPool) {
            defaultTexture = uiTexture.mainTexture;
            ResetThumbnail();
        } else {
            UnityEngine.Debug.Log("Everyplay thumbnail pool not found or no material was defined!");
        }
    }
    
    void OnDestroy()
    {
        StopTransitions();
    }
    
    void OnDisable()
    {
        StopTransitions();
    }
    
    void ResetThumbnail()
    {
        currentIndex = -1;
        StopTransitions();
        
        blend = 0.0f;
        if (uiTexture.material != null)
        {
            uiTexture.material.SetFloat("_Blend", blend);
            if (uiTexture.material.mainTexture != defaultTexture)
            {
                uiTexture.material.mainTextureScale = Vector2.one;
                uiTexture.material.mainTexture = defaultTexture;
            }
        }
    }
    
    IEnumerator CrossfadeTransition()
    {        
        // Raises _Blend by 0.1 every 0.025 s, so it takes about a quarter second to reach 1.
        // Clearing transitionInProgress ends the loop early.
        while(blend < 1.0f && transitionInProgress) {
            blend += 0.1f;
            uiTexture.material.SetFloat("_Blend", blend);
            yield return new WaitForSeconds(0.025f);
        }
        
        // After the fade, the second texture becomes the one shown, on a fresh crossfade material
        // with the blend reset to 0.
        Material crossfadeMaterial = new Material(Shader.Find("Everyplay/Crossfade"));
        crossfadeMaterial.SetTextureScale("_MainTex2", thumbnailPool.thumbnailScale);
        crossfadeMaterial.SetTexture("_MainTex2", uiTexture.material.GetTexture("_MainTex2"));
        uiTexture.material = crossfadeMaterial;
        uiTexture.material.mainTextureScale = uiTexture.material.GetTextureScale("_MainTex2");
        blend = 0.0f;
        uiTexture.material.SetFloat("_Blend", blend);
        transitionInProgress = false;
    }
    
    void StopTransitions()
    {
        transitionInProgress = false;
        // Stops every coroutine on this component, not only the crossfade.
        StopAllCoroutines();
    }
    
    void Update()
    {
        if (thumbnailPool && !transitionInProgress) {
            
            if (thumbnailPool.availableThumbnailCount > 0) {
                if (currentIndex < 0) {
                    currentIndex = 0;
                    uiTexture.mainTexture = thumbnailPool.thumbnailTextures[currentIndex];
                    uiTexture.material = new Material(Shader.Find("Unlit/Transparent Colored"));
                } else if (thumbnailPool.availableThumbnailCount > 1 && Time.frameCount % 50 == 0) {
                    currentIndex++;
                    if(currentIndex >= thumbnailPool.availableThumbnailCount){
                        currentIndex = 0;
                    }
                    uiTexture.mainTexture = thumbnailPool.thumbnailTextures[currentIndex];
                    uiTexture.material = new Material(Shader.Find("Unlit/Transparent Colored"));
                    transitionInProgress = false;
                }
                
            } else if (currentIndex >= 0) {
                ResetThumbnail();
            }
        }
    }
}
