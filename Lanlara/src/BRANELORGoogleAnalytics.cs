/*
 * Starts Android Google Analytics tracking from Awake, as soon as this singleton object is
 * created.
 */
using UnityEngine;
using DorroRix;

public class BRANELORGoogleAnalytics : MonoSingletonBase<BRANELORGoogleAnalytics>
{
	public override void Awake ()
	{
		base.Awake();
		print( "BRANELORGoogleAnalytics setTracking" );
		SA.Common.Pattern.Singleton< AndroidGoogleAnalytics >.Instance.StartTracking();
	}
}
