using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The game's texts by key, in the current language. A table is Resources/Text/&lt;language&gt;,
/// one "KEY=text" a line, "\n" in a text standing for a line break; English is used for a
/// language with no table. A key not in the table comes back as the key.
/// </summary>
public class TextManager : DorroRix.MonoSingletonBase<TextManager> {

	/// <summary>
	/// The languages the player can choose. A name is the ISO code, with "_" for "-".
	/// </summary>
	public enum LANG {
		en,
		ko,
		ja,
		zh_CN,
		zh_TW,
	}

	/// <summary>
	/// The ISO code of the language in use, e.g. "en" or "zh-TW".
	/// </summary>
	public string SystemLang { get; private set; }

	Dictionary<string, string> texts = new Dictionary<string, string>();

	public override void Awake() {
		base.Awake();
		loadLanguage();
	}

	/// <summary>
	/// Loads the table of the language the player chose (GAME_LANG, saved by
	/// GameUtil.setPreferedLangCode), or of the device language when none was chosen.
	/// </summary>
	public void loadLanguage() {
		string chosen = PlayerPrefs.GetString("GAME_LANG", string.Empty);
		SystemLang = chosen.Equals(string.Empty) ? BRANELORSysUtil.getISOSysLang() : chosen.Replace("_", "-");

		TextAsset table = Resources.Load("Text/" + SystemLang) as TextAsset;
		if (table == null) {
			table = Resources.Load("Text/" + LANG.en) as TextAsset;
		}

		texts.Clear();
		foreach (string line in table.text.Split('\n')) {
			int separator = line.IndexOf('=');
			if (separator > 0) {
				texts[line.Substring(0, separator)] = line.Substring(separator + 1).TrimEnd('\r').Replace("\\n", "\n");
			}
		}
		print("loadLanguage: " + SystemLang + ", " + texts.Count + " texts");
	}

	public static string GetText(string key) {
		string text;
		return instance.texts.TryGetValue(key, out text) ? text : key;
	}
}
