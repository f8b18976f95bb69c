/*
 * Hides this GameObject at start unless the TextManager's system language equals the language
 * selected here.
 */
using System;
using UnityEngine;

public class ActiveLanguage : MonoBehaviour
{
	public TextManager.LANG activeLang;

	public ActiveLanguage()
	{
	}

	private void Start()
	{
		MonoBehaviour.print("ActiveLanguage:" + DorroRix.MonoSingletonBase <TextManager>.instance.SystemLang);
		// Underscores in the enum name become hyphens, so a_B is compared as a-B.
		if (!DorroRix.MonoSingletonBase <TextManager>.instance.SystemLang.Equals(this.activeLang.ToString().Replace("_", "-")))
		{
			base.gameObject.SetActive(false);
		}
	}
}
