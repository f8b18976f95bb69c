/*
 * Singleton that runs the base Awake setup; sendView has an empty body, so page views go nowhere.
 */
using UnityEngine;

public class BRANELORGoogleAnalyticsManager : DorroRix.MonoSingletonBase<BRANELORGoogleAnalyticsManager>
{
    void Awake()
    {
		base.Awake ();
    }
    
    public void sendView(string page_id)
    {
    }
}
