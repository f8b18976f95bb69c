/*
 * Only holds a reference to a level label.
 */
using UnityEngine;

public class OS_UI_LevelUp : MonoBehaviour {

	public UILabel 			lblLevel;
}
