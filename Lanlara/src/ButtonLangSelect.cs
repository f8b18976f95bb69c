/*
 * Language button handler: it saves the chosen language and closes the parent message box. With
 * restart set, it asks for confirmation first, then flags a game reset, reloads text and loads the
 * splash scene.
 */
using UnityEngine;
using DorroRix;

/// <summary>
/// Button lang select.
/// </summary>
public class ButtonLangSelect : MonoBehaviour {

	public TextManager.LANG language;
	public bool restart;

	public void onSelectLang(){
		if (restart) {
			StartCoroutine (LanteZoManager.instance.confirm ("Change Language", "Game will restart to chang language. Are you sure?", () => {
				changeLanguage();
			}, () => {
				// Choosing NO does nothing, so the saved language stays as it was.
				;
			},"YES","NO"));

		} else {
			changeLanguage();
		}
	}

	void changeLanguage(){
		print ("onSelectLang:" + language);
		GameUtil.setPreferedLangCode(language);
		print ("GetComponentInParent<UIMCSMessageBox>():"+GetComponentInParent<UIMCSMessageBox> ());
		// Expects the button to sit under a UIMCSMessageBox.
		GetComponentInParent<UIMCSMessageBox> ().cancelDialogEx ();
		if (restart) {
			GameProgressManager.GetInstance ().NeedResetGame = true;
			AudioController.StopMusic ();

			TextManager.instance.loadLanguage ();
            LoadSceneManager.LoadLevel(GameUtil.getSplashSceneName());
		}
	}
}
