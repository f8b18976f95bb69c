/*
 * Base modal dialog. Awake moves it under the object tagged TAG_GUI_ROOT_ANCHOR and raises its
 * depth above existing UI. A caller sets the texts and yields on show() until a button sets
 * btnPressed. It then reads dialogResult and calls close(), which plays an exit tween and destroys
 * the object. Static events report opening when shown and closing when a shown box is disabled.
 */
using UnityEngine;
using System.Collections;

public class UIMCSMessageBox : MonoBehaviour
{
    public enum UIMCS_MESSAGEBOX_RESULT
    {
        positive,
        negative,
        link
    }
	
	public bool showTopMenu;
    /// <summary>
    /// When true, cancelDialog(true) leaves the dialog open.
    /// </summary>
    public bool swallowBackButton;
    public bool isNotDestroyedWindow;
    public UILabel lblTitle;
    public UILabel lblBody;
    public UIButton btnPositive;
    public UIButton btnNegative;
    public UIPanel pnlMessageBox;
    /// <summary>
    /// Set by the button handlers; show() checks it every frame to know when to return.
    /// </summary>
    protected bool btnPressed;
    public UIMCS_MESSAGEBOX_RESULT dialogResult;
    public bool rootFixed;
    public GameObject hostSceneControllerGameObject;
    public bool disablePopAnimation;
    public string sfx_open;
    public string sfx_close;

    public static event System.Action<UIMCSMessageBox> OnMessageBoxOpen;
    public static event System.Action<UIMCSMessageBox> OnMessageBoxClose;

    protected virtual void onDidPopup()
    {
        // Runs after the pop-in scale tween ends, turning each UIGrid and UITable off and on so
        // their enable logic runs again at full size.
        UIGrid[] tgg = GetComponentsInChildren<UIGrid>();
        foreach (UIGrid g in tgg)
        {
            g.gameObject.SetActive(false);
            g.gameObject.SetActive(true);
        }
        UITable[] tbl = GetComponentsInChildren<UITable>();
        foreach (UITable t in tbl)
        {
            t.gameObject.SetActive(false);
            t.gameObject.SetActive(true);
        }
    }

    protected virtual void Awake()
    {
        btnPressed = false;

        // Requires an active object tagged TAG_GUI_ROOT_ANCHOR in the scene.
        GameObject JCC_GUI_ROOT_ANCHOR = GameObject.FindGameObjectWithTag("TAG_GUI_ROOT_ANCHOR");
        Transform anchorTransform = JCC_GUI_ROOT_ANCHOR.transform;
        // Dialogs with rootFixed keep their own parent; the rest are placed at the anchor's origin
        // at unit scale.
        if (!rootFixed && anchorTransform != null)
        {
            transform.parent = anchorTransform;
            transform.localPosition = Vector3.zero;
            transform.localScale = Vector3.one;
        }

        // Adds 1000 to the depths under this dialog so it draws above existing UI, then normalises
        // panel depths under the root anchor.
        NGUITools.AdjustDepth(gameObject, 1000);
        NGUITools.NormalizePanelDepths(JCC_GUI_ROOT_ANCHOR);
    }
    public float elapsedAfterClick;
	public void Start() {
		if (showTopMenu && BRANELORTopBar.instance) {
			BRANELORTopBar.instance.showTopMost();
		}
		
		// Update calls ScreenSizeChanged on this anchor once, on the first frame after Start, so
		// it positions itself after the reparenting in Awake.
		anchor = GetComponent<UIAnchor>();
    }
    bool anchored = false;
    UIAnchor anchor;
    
    protected void OnFadeInUpdate(float amount)
    {
		if (pnlMessageBox) {
        	pnlMessageBox.alpha = amount;
		}
    }
    
    public void setText(string title, string body, string positiveBtnTitle, string negativeBtnTitle)
    {
        setText(title, body, positiveBtnTitle, negativeBtnTitle, false);
    }

    public void setText(string title, string body, string positiveBtnTitle, string negativeBtnTitle, bool centerNegative)
    {
        if (lblTitle)
        {
            // Title and body go through TextManager.GetText; button titles are set exactly as
            // given.
            lblTitle.text = TextManager.GetText(title);
        }
        if (lblBody)
        {
            lblBody.text = TextManager.GetText(body);
        }

		// A null button title hides that button. An empty one sets the title, then hides the
		// button and moves the other to x 0; the negative button moves only when centerNegative is
		// true.
		if (btnPositive && positiveBtnTitle == null) {
			//no positive;
			btnPositive.gameObject.SetActive(false);
		}
		if (btnNegative && negativeBtnTitle == null) {
			btnNegative.gameObject.SetActive(false);
		}

        if (btnPositive && positiveBtnTitle != null)
        {
            btnPositive.setTitle(positiveBtnTitle);
            if (positiveBtnTitle.Equals(string.Empty) || positiveBtnTitle == null)
            {
                btnPositive.gameObject.SetActive(false);
                if (centerNegative)
                {
                    btnNegative.gameObject.transform.localPosition = new Vector3(0, btnNegative.gameObject.transform.localPosition.y, btnNegative.gameObject.transform.localPosition.z);
                }
            }
        }
        if (btnNegative && negativeBtnTitle != null)
        {
            btnNegative.setTitle(negativeBtnTitle);
            if (negativeBtnTitle.Equals(string.Empty) || negativeBtnTitle == null)
            {
                btnNegative.gameObject.SetActive(false);
                // Hiding the negative button always centres the positive one by setting its x to
                // 0.
                btnPositive.gameObject.transform.localPosition = new Vector3(0, btnPositive.gameObject.transform.localPosition.y, btnPositive.gameObject.transform.localPosition.z);
            }
        }
    }

    protected void alertSnd()
    {
        // Plays only when an AudioController exists and sfx_open is non-empty; sfx_open must not
        // be null.
        if (FindObjectOfType<AudioController>() != null && !sfx_open.Equals(string.Empty))
        {
            BRANELORSysUtil.playSafe(sfx_open);
        }
    }

    void Update()
    {
        if (!anchored && anchor != null) {
            anchor.ScreenSizeChanged();
            anchored = true;    
        }
    }
    bool opend;
    /// <summary>
    /// opend records that the open event fired, so OnDisable raises the close event only for boxes
    /// that were shown.
    /// </summary>
    public void fireWinOpen()
    {
        if (OnMessageBoxOpen != null)
        {
            OnMessageBoxOpen(this);
        }
        opend = true;
    }
    public IEnumerator show()
    {
        // Ends on the first button press and leaves the box open; the caller must still call
        // close().
        fireWinOpen();

        alertSnd();
        btnPressed = false;

        if (!disablePopAnimation)
        {
            doShowEffect();
        }
        while (!btnPressed)
        {
            yield return null;
        }
    }

    protected float elapsed = 0.0f;

    public IEnumerator show(float duration)
    {
        fireWinOpen();

        alertSnd();
        btnPressed = false;

        if (!disablePopAnimation)
        {
            doShowEffect();
        }
        
        // Ends on a button press or once elapsed exceeds duration. elapsed sums scaled
        // Time.deltaTime and is not reset, so repeated timed shows on one box count from the
        // earlier total. On timeout, dialogResult keeps its earlier value.
        while (!btnPressed && duration > elapsed)
        {
            elapsed += Time.deltaTime;
            yield return null;
        }
    }
    protected void doShowEffect()
    {
        if (pnlMessageBox)
        {
            // Fades panel alpha from 0 to 1 over 0.3s through OnFadeInUpdate while springing up
            // from half scale; onDidPopup runs when the scale tween ends.
            iTween.ValueTo(gameObject,
                            iTween.Hash(
                                "from", 0,
                                "to", 1,
                                "time", 0.3f,
                                "onupdate", "OnFadeInUpdate",
                                "ignoretimescale", true));

            iTween.ScaleFrom(pnlMessageBox.gameObject,
                             iTween.Hash("scale", Vector3.one * 0.5f,
                                         "time", 0.3f,
                                         "easetype", "spring",
                                         "ignoretimescale", true,
                                         "oncompletetarget", gameObject,
                                         "oncomplete", "onDidPopup"));
        }
    }

    protected void onClickBtnPositive()
    {
        btnPressed = true;
        dialogResult = UIMCS_MESSAGEBOX_RESULT.positive;
    }
    protected void onClickBtnNegative()
    {
        btnPressed = true;
        dialogResult = UIMCS_MESSAGEBOX_RESULT.negative;
    }

    public virtual void cancelDialog(bool backbutton)
    {
        // Normal cancels always give a negative result; back-button cancels do so only when
        // swallowBackButton is false.
        if (!backbutton || (backbutton && !swallowBackButton))
        { // 뒤로가기 버튼이면 뒤로가기 인터셉트로 잡히도록
            onClickBtnNegative();
        }
    }

	public void cancelDialog() {
		cancelDialog(false);
	}
	
    /// <summary>
    /// Gives a negative result regardless of swallowBackButton.
    /// </summary>
    public void cancelDialogEx()
    {
        onClickBtnNegative();
    }

    public virtual void close()
    {
        if (FindObjectsOfType<AudioController>() != null && !sfx_close.Equals(string.Empty))
        {
            BRANELORSysUtil.playSafe(sfx_close);
        }
        if (!disablePopAnimation)
        {
            // Squashes the panel to zero height over 0.15s while alpha fades to 0 over 0.3s. The
            // end of the fade destroys the dialog, so pnlMessageBox must be set when animations
            // are on.
            iTween.ScaleTo(pnlMessageBox.gameObject,
                iTween.Hash("scale", new Vector3(0.7f, 0, 1),
                            "time", 0.15f,
                            "easetype", "easeOutQuad",
                            "ignoretimescale", true
                ));
            iTween.ValueTo(gameObject,
                iTween.Hash("from", 1,
                            "to", 0,
                            "time", 0.3f,
                            "onupdate", "OnFadeInUpdate",
                            "oncomplete", "OnDialogCloseAnimationFinished",
                            "ignoretimescale", true
                ));
        }
        else
        {
            OnDialogCloseAnimationFinished();
        }
    }

    void OnDialogCloseAnimationFinished()
    {
        Destroy(gameObject);
    }

	public void OnDisable() {
		// Destroying the dialog also disables it, so close() ends up raising this event for shown
		// boxes.
		if (opend && OnMessageBoxClose != null)
        {
            OnMessageBoxClose(this);
        }
	}
}
