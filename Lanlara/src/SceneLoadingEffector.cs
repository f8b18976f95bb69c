/*
 * Drives the loading overlay that LoadSceneManager spawns, and survives scene loads. It shows a
 * notice text only in a live version and only when a notice exists. It triggers the cutin and
 * cutout animator states and shakes a root panel. cutout hides the text, triggers the exit and
 * raises SceneLoadingEffectorOpen.
 */
using UnityEngine;
using Holoville.HOTween;

public class SceneLoadingEffector : MonoBehaviour
{
    public UIPanel textContainer;
    public UILabel lblTextLoadingNotice;
    public Animator anim;
    public GameObject rootPanel;
    bool isShakingCamera;
    public static event System.Action SceneLoadingEffectorOpen;
    void Awake()
    {
        // Keeps the overlay alive across the scene switch; LoadSceneManager destroys it
        // afterwards.
        DontDestroyOnLoad(this);   
    }
    void Start()
    {
        textContainer.gameObject.SetActive(false);

        bool _isLivedVersion = GameProgressManager.GetInstance().isLivedVersion();
        if(_isLivedVersion) {
            showLoadingText();
        }
    }
    public void showLoadingText()
    {
        // A null notice hides the text panel instead of showing an empty label.
        string text = BRANELOR_LoadingNotice.instance.get_notice();
        if (text != null)
        {
            if (textContainer != null)
            {
                textContainer.gameObject.SetActive(true);
            }
            lblTextLoadingNotice.text = text;
        }
        else
        {
            if (textContainer != null)
            {
                textContainer.gameObject.SetActive(false);
            }
        }
    }
    public void hideLoadingText()
    {
        if (textContainer != null)
        {
            textContainer.gameObject.SetActive(false);
        }
    }
    public void cutin()
    {
        anim.SetTrigger("cutin");
    }
    public void shakeCamera()
    {
        // Default shake: 0.2 seconds with an amount of 2 on each axis.
        shakeCamera(0.2f, Vector3.one * 2);
    }
    public void cutout()
    {
        hideLoadingText();
        anim.SetTrigger("cutout");
        if (SceneLoadingEffectorOpen != null)
        {
            SceneLoadingEffectorOpen();
        }
    }

    public void shakeCamera(float duration, Vector3 amount)
    {
        // New shakes are ignored until the running one completes.
        if (isShakingCamera == true)
        {
            return;
        }

        // When the shake completes, OnDidShakeCamera clears the flag and snaps the panel back to
        // local position zero, so the panel should rest at the origin.
        HOTween.Shake(rootPanel.transform,
        duration,
        new TweenParms()
            .Prop("localPosition", amount)
            .OnComplete(OnDidShakeCamera),
        5,
        0.12f
        );
        isShakingCamera = true;
    }
    void OnDidShakeCamera()
    {
        isShakingCamera = false;
        rootPanel.transform.localPosition = Vector3.zero;
    }
}
