using UnityEngine;

/// <summary>
/// Marks the main list panel of the game-over screen, which GameStatManager flips against the
/// item select panel.
/// </summary>
public class MainListPanelControl : MonoBehaviour {
}
