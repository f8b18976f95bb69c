using UnityEngine;

/// <summary>
/// One game of the cross promotion list. game_key is the game's store package id, e.g.
/// "com.example.othergame01".
/// </summary>
public class CrossshockGameInfo {
	public string game_key;
	public string gameName;
	public string description;
	public string iconUrl;
}
