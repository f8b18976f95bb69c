using UnityEngine;
using System.Collections;

/// <summary>
/// Battle tuning values that the remote level can override under level_config.
/// </summary>
public class OS_LevelConfigManager : DorroRix.MonoSingletonBase<OS_LevelConfigManager> {
	/// <summary>
	/// Chance, 0 to 1, that an allies box appears where a dummy prop asks for one.
	/// </summary>
	public float SpawnAlliesBoxGenChance;

	/// <summary>
	/// Values arrive as strings, e.g. {"SpawnAlliesBoxGenChance": "0.3"}; an absent key keeps the
	/// value set on the prefab.
	/// </summary>
	public void syncData(Hashtable levelConfig) {
		if (levelConfig.ContainsKey("SpawnAlliesBoxGenChance")) {
			SpawnAlliesBoxGenChance = float.Parse(levelConfig["SpawnAlliesBoxGenChance"].ToString(), System.Globalization.CultureInfo.InvariantCulture);
		}
	}
}
