using UnityEngine;

/// <summary>
/// The operator's face on a communication box.
/// </summary>
public class OS_CommDialogOperator : MonoBehaviour {
	public enum OPERATOR_FACE {
		BAD
	}

	public UISprite spriteFace;
	// One sprite name per OPERATOR_FACE, in the order of the enum.
	public string[] faceSpriteNames;

	public void setFace(OPERATOR_FACE face) {
		spriteFace.spriteName = faceSpriteNames[(int)face];
	}
}
