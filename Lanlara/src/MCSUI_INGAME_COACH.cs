/*
 * Base for in-game coach prompts. Subclasses decide when to appear by overriding isMatch, and what
 * follows by overriding onDismiss. doCoach shows the operator dialog only when isMatch and a local
 * enable flag both hold. After an optional delay it configures the face, dialog index, block
 * screen, arrow target and localized text, waits for the dialog to close, then runs onDismiss.
 */
using UnityEngine;
using System.Collections;

public class MCSUI_INGAME_COACH : MonoBehaviour
{

  public int dialog_index;
  public UIMCS_OpertorDialog.FACE_EXPRESSION faceEx;
  private bool blackBlockScreen;

  public string text_key;
  public bool pause;
  public bool isMatched;
  public Transform targetTransform;
  public float delay;

  // Use this for initialization
  void Start()
  {
    isMatched = false;
  }

  // Update is called once per frame
  void Update()
  {
  }

  public virtual bool isMatch()
  {
    return false;
  }

  public virtual IEnumerator onDismiss()
  {
    yield return null;
  }

  public IEnumerator doCoach()
  {
    bool coachEnabled = false;
    if (isMatch() && coachEnabled)
    {
      // Set before the delay, so other code can see the match while the wait is still running.
      isMatched = true;
      if (delay > 0)
      {
        yield return new WaitForSeconds(delay);
      }
      UIMCSMessageBox box = BRANELORSysUtil.createUI<UIMCSMessageBox>("Panel z Comm Operator");
      box.GetComponent<UIMCS_OpertorDialog>().setFaceExpression(faceEx);
      box.GetComponent<UIMCS_OpertorDialog>().setDialogIndex(dialog_index);
      box.GetComponent<UIMCS_OpertorDialog>().setBlockSprite(blackBlockScreen);
      box.GetComponent<UIMCS_OpertorDialog>().getDialog().setArrowGUIPosition(targetTransform);
      box.setText("", TextManager.GetText(text_key), "", "");
      // With pause set, the game stays paused for as long as the dialog is open, and resumes only
      // after close.
      if (pause)
      {
        OS_PlayerCoachManager.instance.pauseGame();
        yield return StartCoroutine(box.show());
        box.close();
        OS_PlayerCoachManager.instance.resumeGame();
      }
      else
      {
        yield return StartCoroutine(box.show());
        box.close();
      }
      yield return StartCoroutine(onDismiss());
    }
  }
}
