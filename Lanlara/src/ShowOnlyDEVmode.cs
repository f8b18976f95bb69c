/*
 * Destroys its own GameObject at start when the server utility reports live mode.
 */
using UnityEngine;

public class ShowOnlyDEVmode : MonoBehaviour {

    void Start()
    {
        if ( BRANELORServerUtil.isLiveMode() )
        {
            DestroyObject( gameObject );
        }
    }
}
