/*
 * Button handler that logs the click and then opens the Everyplay view.
 */
using UnityEngine;
using DorroRix;

public class BRANELOREveryPlayOpenButton : MonoBehaviour {

    /// <summary>
    /// 버튼핸들러
    /// </summary>
    public void OpenEveryplay()
    {
        print("OpenEveryplay");
        Everyplay.Show();
    }
}
