/*
 * Keeps the latest awoken stat upgrade dialog in a static instance field.
 */
using UnityEngine;

public class UIMCSStatUpgradeMessageBox : UIMCSMessageBox {

	public enum STAT_UPGRADE_KEY {attack, speed, crit, cd}

	public static UIMCSStatUpgradeMessageBox instance;

	public int fighter_id;

	void Awake ()
	{
		instance = this;

	}

}
