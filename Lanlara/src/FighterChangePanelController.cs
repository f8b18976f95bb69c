/*
 * An empty component with no fields and only an empty public constructor.
 */
using UnityEngine;

public class FighterChangePanelController : MonoBehaviour {
	
	public FighterChangePanelController() {
	}
}
