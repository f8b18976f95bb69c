/*
 * Plays the tutorial ending. It fades out effects and voice, covers the screen, clears every unit,
 * and runs a scripted operator and commander dialogue. It then shows closing titles with the home
 * music and loads the title scene. run is an IEnumerator, so a caller has to start it with
 * StartCoroutine; each step waits for the one before it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class OS_TitleOutro : MonoBehaviour {
	private OS_TutorialTitleTransition t;

	public IEnumerator run () {
		// Not awaited; these fades run while the overlay is being set up.
		StartCoroutine(fadeOutAudioCategory("SFX"));
		StartCoroutine(fadeOutAudioCategory("Voice"));

		t = GetComponent<OS_TutorialTitleTransition>();
		t.clear();
        yield return new WaitForSeconds(0.5f);
		
		AudioController.StopMusic();
		// The screen is fully covered before the units are removed below.
		yield return StartCoroutine(t.fadein(2f));

		// Removes the OS_LifeMover children of both the enemy and the ally containers.
		BRANELORSysUtil.deleteChildren<OS_LifeMover>(OS_GameController.instance.enemyContainer);
		BRANELORSysUtil.deleteChildren<OS_LifeMover>(OS_GameController.instance.alliesContainer);
		
		// Volumes go back to full only after the units are gone, so the dialogue and titles that
		// follow are heard.
		AudioController.SetCategoryVolume("SFX", 1);
		AudioController.SetCategoryVolume("Voice", 1);

		yield return new WaitForSeconds(2f);

		yield return StartCoroutine(t.setTitle(TextManager.GetText("TUTORIAL_OS_03_TITLE"),TextManager.GetText("TUTORIAL_OS_03_TITLE_CAPTION"), 2));

		yield return new WaitForSeconds(0.5f);

		// The dialogue lines run strictly in order, each awaited. Operator lines pass the BAD
		// face; commander lines take no face.
		yield return StartCoroutine(OS_PlayerCoachManager.instance.commDialogOperator("TUTORIAL_COM_OPERATOR_DIALOG_OUTRO_01", OS_CommDialogOperator.OPERATOR_FACE.BAD, true, true));
		yield return StartCoroutine(OS_PlayerCoachManager.instance.commDialogCommander("TUTORIAL_COM_OPERATOR_DIALOG_OUTRO_02", true, true));
		yield return StartCoroutine(OS_PlayerCoachManager.instance.commDialogOperator("TUTORIAL_COM_OPERATOR_DIALOG_OUTRO_03", OS_CommDialogOperator.OPERATOR_FACE.BAD, true, true));
		yield return StartCoroutine(OS_PlayerCoachManager.instance.commDialogOperator("TUTORIAL_COM_OPERATOR_DIALOG_OUTRO_04", OS_CommDialogOperator.OPERATOR_FACE.BAD, true, true));
		yield return StartCoroutine(OS_PlayerCoachManager.instance.commDialogOperator("TUTORIAL_COM_OPERATOR_DIALOG_OUTRO_05", OS_CommDialogOperator.OPERATOR_FACE.BAD, true, true));
		yield return StartCoroutine(OS_PlayerCoachManager.instance.commDialogCommander("TUTORIAL_COM_OPERATOR_DIALOG_OUTRO_06", true, true));
		yield return StartCoroutine(OS_PlayerCoachManager.instance.commDialogOperator("TUTORIAL_COM_OPERATOR_DIALOG_OUTRO_07", OS_CommDialogOperator.OPERATOR_FACE.BAD, true, true));
		yield return StartCoroutine(OS_PlayerCoachManager.instance.commDialogOperator("TUTORIAL_COM_OPERATOR_DIALOG_OUTRO_08", OS_CommDialogOperator.OPERATOR_FACE.BAD, true, true));
		yield return StartCoroutine(OS_PlayerCoachManager.instance.commDialogCommander("TUTORIAL_COM_OPERATOR_DIALOG_OUTRO_09", true, true));
		yield return StartCoroutine(OS_PlayerCoachManager.instance.commDialogOperator("TUTORIAL_COM_OPERATOR_DIALOG_OUTRO_10", OS_CommDialogOperator.OPERATOR_FACE.BAD, true, true));
		yield return StartCoroutine(OS_PlayerCoachManager.instance.commDialogCommander("TUTORIAL_COM_OPERATOR_DIALOG_OUTRO_11", true, true));
		
		yield return new WaitForSeconds(0.8f);        

		AudioController.PlayMusic("bgm_home");
		yield return StartCoroutine(t.setBody("JALTALIA presents",2f));
		yield return new WaitForSeconds(1f);
		yield return StartCoroutine(t.setTitle(TextManager.GetText("TUTORIAL_OS_05_TITLE"),TextManager.GetText("TUTORIAL_OS_05_TITLE_CAPTION"), 1));

		yield return new WaitForSeconds(1f);
		// The recording is shared only when stopRecordingIfNeeded returns true and the share
		// control exists.
		if(GameUtil.stopRecordingIfNeeded())
		{
			if(BRANELOREveryPlayControl.instance != null)
			{
				BRANELOREveryPlayControl.instance.shareVideo();
			}
		}
		// Loading the title scene is the last step of the coroutine.
		LoadSceneManager.LoadLevel(OS_TutorialController.instance.titleScene);
	}

	private IEnumerator fadeOutAudioCategory(string category)
	{
		var t = 2f;
		while (t > 0)
		{
			t -= RealTime.deltaTime;
			// InverseLerp(0, 2, t) maps the time left to volume: t = 1.5 gives 0.75, and reaching
			// 0 gives 0.
			var newVolume = Mathf.InverseLerp(0f, 2f, t);
			AudioController.SetCategoryVolume(category, newVolume);

			yield return null;
		}
	}

	IEnumerator tutorial_spawn_allied()
	{
		for(int i=0; i<1; i++)
		{
			OS_SpawnManager.instance.doAllySpawn(OS_LifeMover.UNIT_TYPE.marine, false);
			yield return null;
		}
		
		for(int i=0; i<1; i++)
		{
			OS_SpawnManager.instance.doAllySpawn(OS_LifeMover.UNIT_TYPE.marine, false);
			yield return null;
		}
		
		for(int i=0; i<1; i++)
		{
			OS_SpawnManager.instance.doAllySpawn(OS_LifeMover.UNIT_TYPE.marine, false);
			yield return null;
		}
		
		for(int i=0; i<1; i++)
		{
			OS_SpawnManager.instance.doAllySpawn(OS_LifeMover.UNIT_TYPE.minigun, false);
			yield return null;
		}	
		
		for(int i=0; i<1; i++)
		{
			OS_SpawnManager.instance.doAllySpawn(OS_LifeMover.UNIT_TYPE.minigun, false);
			yield return null;
		}	
		
		for(int i=0; i<1; i++)
		{
			OS_SpawnManager.instance.doAllySpawn(OS_LifeMover.UNIT_TYPE.mistral, false);
			yield return null;
		}
		
		for(int i=0; i<1; i++)
		{
			OS_SpawnManager.instance.doAllySpawn(OS_LifeMover.UNIT_TYPE.mistral, false);
			yield return null;
		}
	}
}
