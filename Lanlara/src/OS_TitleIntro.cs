/*
 * Plays the tutorial opening as one coroutine started from Start. It mutes effects and voice, then
 * shows a tip and two titles through OS_TutorialTitleTransition. After that it fades the audio
 * back in, spawns a small allied squad, and fades the overlay out before the tutorial music
 * starts. The fixed waits set the pacing.
 */
using UnityEngine;
using System.Collections;

public class OS_TitleIntro : MonoBehaviour {
	private OS_TutorialTitleTransition t;

	IEnumerator Start () {
		// Music is held barely audible rather than silent until its own fade-in.
		AudioController.SetCategoryVolume("Music", 0.01f);
		AudioController.SetCategoryVolume("SFX", 0);
		AudioController.SetCategoryVolume("Voice", 0);

		t = GetComponent<OS_TutorialTitleTransition>();
		t.clear();
		yield return new WaitForSeconds(0.75f);

		yield return StartCoroutine(t.setBody("[888888]" + TextManager.GetText("OS_TIP_00") + "[-]", 1.8f));

		yield return new WaitForSeconds(0.75f);

		yield return StartCoroutine(t.setTitle(TextManager.GetText("TUTORIAL_OS_01_TITLE"),TextManager.GetText("TUTORIAL_OS_01_TITLE_CAPTION"), 2));

		yield return new WaitForSeconds(0.5f);

		// Not awaited, so both categories fade together while the next title plays.
		StartCoroutine(fadeInAudioCategory("SFX"));
		StartCoroutine(fadeInAudioCategory("Voice"));
		yield return new WaitForSeconds(0.5f);

		yield return StartCoroutine(t.setTitle(TextManager.GetText("TUTORIAL_OS_02_TITLE"),TextManager.GetText("TUTORIAL_OS_02_TITLE_CAPTION"), 2));
		yield return new WaitForSeconds(1f);

		// The music fade and the spawns run alongside the 2s overlay fade-out that is awaited
		// below.
		StartCoroutine(fadeInAudioCategory("Music"));
		StartCoroutine(tutorial_spawn_allied());

		yield return StartCoroutine(t.fadeout(2f));

		AudioController.PlayMusic("bgm_tutorial");
	}

	private IEnumerator fadeInAudioCategory(string category)
	{
		// Counts down 2s of RealTime. InverseLerp(2, 0, t) turns the time left into volume: t =
		// 1.5 gives 0.25, and t at or below 0 gives 1.
		var t = 2f;
		while (t > 0)
		{
			t -= RealTime.deltaTime;
			var newVolume = Mathf.InverseLerp(2f, 0f, t);
			AudioController.SetCategoryVolume(category, newVolume);

			yield return null;
		}
	}

	IEnumerator tutorial_spawn_allied()
	{
			// Seven allies in all, one per frame: three marines, two miniguns and two mistrals.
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
