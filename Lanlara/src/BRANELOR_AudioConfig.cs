/*
 * Singleton that maps 0–100 volume settings onto the AudioController's Music, SFX and Voice
 * categories. It turns them all on at Start.
 */
using UnityEngine;

public class BRANELOR_AudioConfig : MonoBehaviour
{
	public static BRANELOR_AudioConfig instance;

	public float Music_Volume = 100f;

	public float SFX_Volume = 100f;

	public float Voice_Volume = 100f;

	private void Awake()
	{
		BRANELOR_AudioConfig.instance = this;
	}

	private void Start()
	{
		TurnOnBGM();
		TurnOnSFX();
	}

	public void TurnOffBGM()
	{
		AudioController.SetCategoryVolume("Music", 0f);
	}

	public void TurnOffSFX()
	{
		// The SFX switch also controls the Voice category, so both go silent together.
		AudioController.SetCategoryVolume("SFX", 0f);
		AudioController.SetCategoryVolume("Voice", 0f);
	}

	public void TurnOnBGM()
	{
		// Scales to 0–1, e.g. a Music_Volume of 50 sets the category to 0.5.
		AudioController.SetCategoryVolume("Music", this.Music_Volume / 100f);
	}

	public void TurnOnSFX()
	{
		AudioController.SetCategoryVolume("SFX", this.SFX_Volume / 100f);
		AudioController.SetCategoryVolume("Voice", this.Voice_Volume / 100f);
	}

	private void restorePref()
	{
	}
}
