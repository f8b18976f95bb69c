using UnityEngine;

/// <summary>
/// The operator's instruction box: her face, which of the box's dialog layouts shows, and whether a
/// dark screen blocks the game behind it.
/// </summary>
public class UIMCS_OpertorDialog : MonoBehaviour {
	public enum FACE_EXPRESSION {
		INFO,
		GOOD,
		BAD
	}

	public UISprite spriteFace;
	// One sprite name per FACE_EXPRESSION, in the order of the enum.
	public string[] faceSpriteNames;
	public OS_OperatorUserInteractionDialog[] dialogs;
	public GameObject blockSprite;

	int dialogIndex;

	public void setFaceExpression(FACE_EXPRESSION face) {
		spriteFace.spriteName = faceSpriteNames[(int)face];
	}

	/// <summary>
	/// Shows the dialog layout at index and hides the others.
	/// </summary>
	public void setDialogIndex(int index) {
		dialogIndex = index;
		for (int i = 0; i < dialogs.Length; i++) {
			dialogs[i].gameObject.SetActive(i == index);
		}
	}

	public OS_OperatorUserInteractionDialog getDialog() {
		return dialogs[dialogIndex];
	}

	public void setBlockSprite(bool on) {
		blockSprite.SetActive(on);
	}
}
