/*
 * Runs the in-game pause dialog. OnEnable syncs the BGM and SFX toggles with UserPrefsManager.
 * Start shows the single-mode or the tutorial-mode panel depending on whether
 * OS_TutorialController.instance exists. Quit, restart-tutorial and quit-tutorial each open a
 * yes/no message box and act only on a positive answer.
 */
using UnityEngine;
using System.Collections;
using System;

public class GamePausePanelController : MonoBehaviour {
	
	public UIPanel pnlContents;
	public UIToggle chkBGM;
	public UIToggle chkSFX;
	
	public GameObject pnlSingleMode;
	public GameObject pnlTutorialMode;
	
	/// <summary>
	/// Raised after a confirmed quit; the null check covers the case of no subscribers.
	/// </summary>
	public static event System.Action OnGamePauseGameQuit;
	public static event System.Action OnGamePauseGameRestart;
	
	public void OnEnable()
	{
		updateToggles();
	}
	
	public void OnDisable()
	{
	}
	
	public void onLogout()
	{
	}
	
	
	
	public void onBack()
	{
	}
	
	void updateToggles()
	{
		chkBGM.value = UserPrefsManager.getOptionBGM();
		chkSFX.value = UserPrefsManager.getOptionSFX();
	}
	
	void Update()
	{
	}
	
	
	
	void Start()
	{
		pnlSingleMode.SetActive(OS_TutorialController.instance == null);
		pnlTutorialMode.SetActive(OS_TutorialController.instance != null);
	}

	void onClickQuit()
	{
		StartCoroutine(coClickQuit());
	}
	
	void onClickContinue()
	{
		GetComponent<UIMCSMessageBox>().cancelDialog();
	}
	
	IEnumerator coClickQuit()
	{
		UIMCSMessageBox box = LanteZoTools.createMsgBox(TextManager.GetText("CONFIRM_QUIT_GAME_TITLE"), TextManager.GetText("CONFIRM_QUIT_GAME_BODY"), TextManager.GetText("YES"), TextManager.GetText("NO"));
		yield return StartCoroutine(box.show());
		
		// The result is read before close so it is available after the box is gone.
		var b = box.dialogResult;
		box.close();
		if(b == UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT.positive)
		{
			GetComponent<UIMCSMessageBox>().cancelDialog();
			if(OnGamePauseGameQuit != null)
			{
				OnGamePauseGameQuit();
			}
			
		}
	}
	
	IEnumerator coOnRestartTutorial()
	{
		UIMCSMessageBox box = LanteZoTools.createMsgBox(TextManager.GetText("CONFIRM_RESTART_TUTORIAL_TITLE"),TextManager.GetText("CONFIRM_RESTART_TUTORIAL_BODY"), TextManager.GetText("YES"), TextManager.GetText("NO"));
		yield return StartCoroutine(box.show());
		var b = box.dialogResult;
		box.close();
		
		if(b == UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT.positive)
		{
			Destroy(FindObjectOfType<OS_TutorialController>().gameObject);
			// Time is restored to normal speed before the tutorial level is loaded.
			Time.timeScale =1;
			Destroy(FindObjectOfType<OS_GameData>().gameObject);
			LoadSceneManager.LoadLevel("level_game_tutorial");
		}
		
	}
	IEnumerator coQuitTutorial()
	{
		UIMCSMessageBox box = LanteZoTools.createMsgBox(TextManager.GetText("CONFIRM_QUIT_TUTORIAL_TITLE"),TextManager.GetText("CONFIRM_QUIT_TUTORIAL_BODY"),TextManager.GetText("YES"), TextManager.GetText("NO"));
		yield return StartCoroutine(box.show());
		var b = box.dialogResult;
		box.close();
		
		if(b == UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT.positive)
		{

			OS_TutorialController.instance.onQuitTutorial();
			
			// Unity's Destroy is deferred to the end of the frame, so instance.titleScene can
			// still be read on the following line.
			Destroy(OS_TutorialController.instance.gameObject);
			Time.timeScale = 1;
			
			LoadSceneManager.LoadLevel(OS_TutorialController.instance.titleScene);
		}
	}
}
