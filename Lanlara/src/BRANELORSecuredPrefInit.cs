/*
 * Sets the SecuredPlayerPrefs secret key from AppConfig when this singleton wakes.
 */
using UnityEngine;
using DorroRix;

public class BRANELORSecuredPrefInit : MonoSingletonBase<BRANELORSecuredPrefInit>
{
	public override void Awake ()
	{
		base.Awake ();
		print( "SecuredPlayerPrefs init" );
		SecuredPlayerPrefs.SetSecretKey( AppConfig.PLAYER_PREF_ENC_KEY );
	}
}
