using UnityEngine;
using System.Collections;

/// <summary>
/// Title cards of the tutorial's intro and outro: a full-screen cover that fades in and out over
/// the battle, a title with its caption, and a body text. Each coroutine ends when its card is
/// done, so the caller can chain them.
/// </summary>
public class OS_TutorialTitleTransition : MonoBehaviour {
	public UIWidget cover;
	public UILabel lblTitle;
	public UILabel lblCaption;
	public UILabel lblBody;

	/// <summary>
	/// Empties and hides the texts; the cover stays as it is.
	/// </summary>
	public void clear() {
		lblTitle.text = string.Empty;
		lblCaption.text = string.Empty;
		lblBody.text = string.Empty;
		lblTitle.alpha = 0;
		lblCaption.alpha = 0;
		lblBody.alpha = 0;
	}

	/// <summary>
	/// Covers the battle, from clear to opaque over time seconds.
	/// </summary>
	public IEnumerator fadein(float time) {
		yield return StartCoroutine(fade(cover, 0, 1, time));
	}

	/// <summary>
	/// Uncovers the battle, from opaque to clear over time seconds.
	/// </summary>
	public IEnumerator fadeout(float time) {
		yield return StartCoroutine(fade(cover, 1, 0, time));
	}

	/// <summary>
	/// Shows the body text for time seconds, then hides and empties it.
	/// </summary>
	public IEnumerator setBody(string body, float time) {
		lblBody.text = body;
		lblBody.alpha = 1;
		yield return new WaitForSeconds(time);
		lblBody.alpha = 0;
		lblBody.text = string.Empty;
	}

	/// <summary>
	/// Shows the title and its caption for time seconds, then hides and empties them.
	/// </summary>
	public IEnumerator setTitle(string title, string caption, float time) {
		lblTitle.text = title;
		lblCaption.text = caption;
		lblTitle.alpha = 1;
		lblCaption.alpha = 1;
		yield return new WaitForSeconds(time);
		lblTitle.alpha = 0;
		lblCaption.alpha = 0;
		lblTitle.text = string.Empty;
		lblCaption.text = string.Empty;
	}

	/// <summary>
	/// Linear in game time; halfway through a 2 second fade from 0 to 1 the alpha is 0.5.
	/// </summary>
	IEnumerator fade(UIWidget widget, float from, float to, float time) {
		float elapsed = 0;
		while (elapsed < time) {
			widget.alpha = Mathf.Lerp(from, to, elapsed / time);
			yield return null;
			elapsed += Time.deltaTime;
		}
		widget.alpha = to;
	}
}
