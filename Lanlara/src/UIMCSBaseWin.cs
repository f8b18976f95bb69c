using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Base of a scene's main window: it owns the device back button. While message boxes are open a
/// back press cancels the one opened last; with none open it goes to HandleOnBackButtonPressed.
/// Subclasses that declare OnEnable/OnDisable must call the base ones.
/// </summary>
public class UIMCSBaseWin : MonoBehaviour {

	/// <summary>
	/// Message boxes opened while this window is enabled, most recent last.
	/// </summary>
	List<UIMCSMessageBox> openBoxes = new List<UIMCSMessageBox>();

	protected void OnEnable() {
		UIMCSMessageBox.OnMessageBoxOpen += HandleOnMessageBoxOpen;
		UIMCSMessageBox.OnMessageBoxClose += HandleOnMessageBoxClose;
	}

	protected void OnDisable() {
		UIMCSMessageBox.OnMessageBoxOpen -= HandleOnMessageBoxOpen;
		UIMCSMessageBox.OnMessageBoxClose -= HandleOnMessageBoxClose;
		openBoxes.Clear();
	}

	void HandleOnMessageBoxOpen(UIMCSMessageBox box) {
		openBoxes.Remove(box);
		openBoxes.Add(box);
	}

	void HandleOnMessageBoxClose(UIMCSMessageBox box) {
		openBoxes.Remove(box);
	}

	/// <summary>
	/// LateUpdate, so that a subclass's own Update does not hide the back button check.
	/// </summary>
	void LateUpdate() {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			onBackButton();
		}
	}

	void onBackButton() {
		// A box destroyed without being disabled first is dropped here.
		openBoxes.RemoveAll(b => b == null);

		if (openBoxes.Count > 0) {
			// A box with swallowBackButton set ignores it.
			openBoxes[openBoxes.Count - 1].cancelDialog(true);
		} else {
			HandleOnBackButtonPressed();
		}
	}

	/// <summary>
	/// A back press with no message box open. Does nothing unless a subclass overrides it.
	/// </summary>
	protected virtual void HandleOnBackButtonPressed() {
	}

	/// <summary>
	/// The usual answer to a back press on a top screen: asks whether to quit the game.
	/// </summary>
	protected IEnumerator doConfirmExitDefault() {
		yield return StartCoroutine(BRANELORServerUtil.instance.showExitConfirm());
	}
}
