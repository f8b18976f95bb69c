/*
 * Ties analytics sessions to the app lifecycle: Start opens one, and pausing or resuming the app
 * ends or reopens it.
 */
using UnityEngine;
using IgaworksUnityAOS;
using DorroRix;

public class BRANELORAdBrix : MonoSingletonBase<BRANELORAdBrix>
{
	public override void Awake ()
	{
		base.Awake ();
		// The plugin is initialized in Awake so it is ready before Start opens the first session.
		IgaworksUnityPluginAOS.InitPlugin();

	}

	void Start() {
		IgaworksUnityPluginAOS.Common.startSession();
		IgaworksUnityPluginAOS.Adbrix.firstTimeExperience("game_launch");
		IgaworksUnityPluginAOS.Adbrix.retention("game_launch");
	}

	void OnApplicationPause(bool pauseStatus) {
		if(pauseStatus) {
			Debug.Log("go to Background");

			// go to Background
			IgaworksUnityPluginAOS.Common.endSession();
		} else {
			// go to foreground;
			Debug.Log("go to Foreground");

			IgaworksUnityPluginAOS.Common.startSession();
		}

	}



}
