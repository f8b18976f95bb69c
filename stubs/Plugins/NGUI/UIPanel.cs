// Stand-in for NGUI's UIPanel: groups the widgets below it, keeps its alpha and depth, and gives its textures their draw calls.
using UnityEngine;

public class UIPanel : UIRect
{
    [SerializeField] float mAlpha = 1f;
    [SerializeField] int mDepth;

    public float alpha
    {
        get { return mAlpha; }
        set { mAlpha = Mathf.Clamp01(value); }
    }

    public int depth
    {
        get { return mDepth; }
        set { mDepth = value; }
    }

    // At the end of each frame the panel gathers its visible textures: each gets a draw call
    // made from its current material (nothing is drawn).
    void LateUpdate()
    {
        foreach (UITexture tex in GetComponentsInChildren<UITexture>())
        {
            if (!tex.enabled || NGUITools.FindInParents<UIPanel>(tex.gameObject) != this) continue;
            if (tex.drawCall == null || tex.drawCall.baseMaterial != tex.material)
            {
                tex.drawCall = new UIDrawCall(tex.material, tex.mainTexture);
            }
        }
    }
}
