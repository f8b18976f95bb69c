using UnityEngine;

/// <summary>
/// Present only in the tutorial scene: while it exists the battle runs as the tutorial (the
/// player data's preset team, the tutorial's own music). The tutorial counts as played once it
/// has started, whether it is finished or quit.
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

	void Start() {
		PlayerPrefs.SetInt(kTutorialPlayed, 1);
		PlayerPrefs.Save();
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
