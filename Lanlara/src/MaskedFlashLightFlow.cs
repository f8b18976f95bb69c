/*
 * Animates a light sweep across a UI material. While flashing, each frame moves the _LightTex
 * offset by m_fSpeed × 0.01, from -1 until it reaches 1. At that point _LightFactor drops to 0 and
 * the effect waits m_loopSpeed seconds before sweeping again. With the defaults, a sweep takes
 * about 40 frames ((1 − (−1)) / 0.05), followed by a 2.5 second pause.
 */
using UnityEngine;

public class MaskedFlashLightFlow : MonoBehaviour {
    private Material material;
    private UITexture uiTexture;
    private float elapsed = 0f;

    public int m_fSpeed = 5;
    public float m_loopSpeed = 2.5f;

    float m_fOffset = -1.0f;
    bool m_bStartFlashing = true;
    
    void Awake () {
        if (GetComponent<UnityEngine.UI.Image>() != null) {
            material = GetComponent<UnityEngine.UI.Image>().material;
        } else if (GetComponent<UITexture>() != null) {
            uiTexture = GetComponent<UITexture>();
        }

        SetTheTextureOffset(m_fOffset);
    }
    
    public void SetTheTextureOffset(float offset) {
        // An NGUI UITexture may not have a draw call yet, so the material is fetched lazily and
        // the lookup is retried on each call until one exists.
        if (material == null && uiTexture.drawCall != null) {
            material = uiTexture.drawCall.dynamicMaterial;
        }

        if (material != null) {
            material.SetTextureOffset("_LightTex", new Vector2(offset, 0f));
        }
    }

    public void SetLightFactor(float factor) {
        if (material == null && uiTexture.drawCall != null) {
            material = uiTexture.drawCall.dynamicMaterial;
        }

        if (material != null) {
            material.SetFloat("_LightFactor", factor);
        }
    }

    void Update () {
        if (m_bStartFlashing) {
            SetLightFactor(1f);
            SetTheTextureOffset(m_fOffset += (m_fSpeed * 0.01f));
            
            if (m_fOffset >= 1.0f) {
                m_fOffset = -1.0f;
                SetLightFactor(0f);
                m_bStartFlashing = false;
            }
        } else {
            elapsed += Time.deltaTime;
            if (elapsed > m_loopSpeed) {
                m_bStartFlashing = true;
                elapsed = 0;
            }
        }
    }
}
