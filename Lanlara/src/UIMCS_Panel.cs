using UnityEngine;

/// <summary>
/// Marks the root object of a UI panel, so a part inside it can find and remove the whole panel.
/// </summary>
public class UIMCS_Panel : MonoBehaviour {
}
