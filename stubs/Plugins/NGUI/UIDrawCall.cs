// Stand-in for NGUI's UIDrawCall: what a panel builds to draw a widget; holds the material it draws with.
using UnityEngine;

public class UIDrawCall
{
    // The widget's material this draw call was made from (null: the widget had none).
    public readonly Material baseMaterial;

    // The draw call's own material: a copy of the widget's, or a plain one showing its texture.
    public readonly Material dynamicMaterial;

    public UIDrawCall(Material baseMaterial, Texture texture)
    {
        this.baseMaterial = baseMaterial;
        if (baseMaterial != null)
        {
            dynamicMaterial = Object.Instantiate(baseMaterial);
        }
        else
        {
            dynamicMaterial = new Material(Shader.Find("Unlit/Transparent Colored"));
            dynamicMaterial.mainTexture = texture;
        }
    }
}
