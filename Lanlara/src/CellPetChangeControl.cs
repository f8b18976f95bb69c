using UnityEngine;

/// <summary>
/// One pet of the pet picker: its picture and its weapon level.
/// </summary>
public class CellPetChangeControl : MonoBehaviour {

	public UISprite thumb;
	public UILabel lblWeaponLevel;

	/// <summary>
	/// Pet sprites are numbered like the pet prefabs (GameUtil.loadPet): pet 0 is "AuxPlane_01".
	/// </summary>
	public void load(int petIndex, int weaponLevel) {
		thumb.spriteName = "AuxPlane_" + (petIndex + 1).ToString("00");
		lblWeaponLevel.text = string.Format("LV.{0}", weaponLevel);
	}
}
