/*
 * Registers itself as the static instance on Awake and can lift its widgets above other panels.
 */
using UnityEngine;

public class BRANELORTopBar : MonoBehaviour {
  public static BRANELORTopBar instance;

  void Awake() {
    instance = this;
  }

  public void showTopMost() {
    NGUITools.AdjustDepth(gameObject, 1000);
    NGUITools.NormalizePanelDepths(GameObject.FindWithTag("TAG_GUI_ROOT_ANCHOR"));
  }
}
