/*
 * Keeps this object active only when OS_GameUtil.isTutorial() reports false.
 */
using UnityEngine;
using UnityEngine.UI;

public class OS_UIMCS_ControlMenu : MonoBehaviour
{
	void Start ()
    {
        gameObject.SetActive(!OS_GameUtil.isTutorial());
    }
}
