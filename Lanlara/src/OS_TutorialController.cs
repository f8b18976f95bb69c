using UnityEngine;
using System.Collections;

/// <summary>
/// Present only in the tutorial scene: while it exists the battle runs as the tutorial (the
/// player data's preset team, the tutorial's own music). The tutorial counts as played once it
/// has started, whether it is finished or quit. Once the intro has uncovered the battle it coaches
/// the player (units, skills, the pause menu's skip) and lets the player call in units; when the
/// troops have beaten the first enemies they meet the outro plays and loads the title.
/// </summary>
public class OS_TutorialController : DorroRix.MonoSingletonBase<OS_TutorialController> {
	/// <summary>
	/// PlayerPrefs key, 1 once the tutorial has been played.
	/// </summary>
	const string kTutorialPlayed = "OS_TUTORIAL_PLAYED";

	/// <summary>
	/// Scene loaded when the tutorial ends or is quit.
	/// </summary>
	public string titleScene;

	/// <summary>
	/// The intro's and outro's title cards; the battle is uncovered when the cover is clear.
	/// </summary>
	public OS_TutorialTitleTransition titles;
	public UI_SkipTutorialCoach skipCoach;

	IEnumerator Start() {
		PlayerPrefs.SetInt(kTutorialPlayed, 1);
		PlayerPrefs.Save();

		while (titles.cover.alpha > 0) {
			yield return null;
		}

		// Coach marks: 0 the unit buttons, 1 the skills, 2 the pause button.
		OS_PlayerCoachManager coach = OS_PlayerCoachManager.instance;
		yield return StartCoroutine(coach.instructionDialog(UIMCS_OpertorDialog.FACE_EXPRESSION.INFO, 1, "TUTORIAL_COACH_COMMANDER"));
		OS_SpawnManager.instance.CanSpawn = true;
		TutorialCoachMarks.instance.showCoachMark(0);
		yield return StartCoroutine(coach.instructionDialog(UIMCS_OpertorDialog.FACE_EXPRESSION.INFO, 0, "TUTORIAL_COACH_SPAWN"));
		TutorialCoachMarks.instance.showCoachMark(1);
		yield return StartCoroutine(coach.instructionDialog(UIMCS_OpertorDialog.FACE_EXPRESSION.INFO, 0, "TUTORIAL_COACH_SKILLS"));
		TutorialCoachMarks.instance.showCoachMark(2);
		skipCoach.show();
		yield return StartCoroutine(coach.instructionDialog(UIMCS_OpertorDialog.FACE_EXPRESSION.GOOD, 0, "TUTORIAL_COACH_SKIP"));
		TutorialCoachMarks.instance.hideCoachMark();

		// The first enemies come when the troops advance; the outro starts once the troops have
		// beaten some and none is left in the field.
		while (OS_GameAchievementManager.instance.RoundKillCount == 0 || OS_ForcesController.instance.enemiesCount() > 0) {
			yield return null;
		}
		yield return StartCoroutine(titles.GetComponent<OS_TitleOutro>().run());
	}

	/// <summary>
	/// The intro starts with the sound categories turned down; quitting before the outro has
	/// restored them puts them back at full volume.
	/// </summary>
	public void onQuitTutorial() {
		print("onQuitTutorial");
		AudioController.StopMusic();
		AudioController.SetCategoryVolume("Music", 1);
		AudioController.SetCategoryVolume("SFX", 1);
		AudioController.SetCategoryVolume("Voice", 1);
	}
}
