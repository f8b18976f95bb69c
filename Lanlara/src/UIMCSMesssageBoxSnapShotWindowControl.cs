/*
 * A dialog variant that skips the base Awake setup and toggles a snapshot on cancel.
 */
using UnityEngine;

public class UIMCSMesssageBoxSnapShotWindowControl : UIMCSMessageBox
{

	protected override void Awake()
	{
	}

	public override void cancelDialog(bool backbutton)
	{
		GetComponent<Lanlara.Util.BRANELORSnapshot>().toggleSnapShot(backbutton);
	}
}
