/*
 * Shows a brief combo banner. Each combo event resets the panel and sets its text, and Update then
 * fades it in while it rises, fades it out, and hides it.
 */
using UnityEngine;


public class BRANELORComboPanel : MonoBehaviour
{
    public UIPanel panel;
    public UILabel lblText;
    public static BRANELORComboPanel instance;

    #region properties
    float elapsed = 0f;
    bool needMove = false;
    #endregion

    #region Activity Methods
    void OnEnable()
    {
    }


    void OnDisable()
    {
    }
    #endregion
    // Use this for initialization
    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        panel.alpha = 0f;
        lblText.text = string.Empty;
    }

    void Update()
    {
        // Timing example: the first 0.5 s adds 2 alpha per second and reaches about 1, the next
        // 0.3 s removes 3.33 per second and returns to about 0, and then alpha is forced to
        // exactly 0.
        if (needMove)
        {
            if (elapsed < 0.5f)
            {
                panel.alpha += 2.0f * Time.deltaTime;
                iTween.MoveBy(panel.gameObject, iTween.Hash("y", 0.2f, "time", 0.5f, "easetype", "spring"));
            }
            else if (elapsed < 0.5f + 0.3f)
            {
                panel.alpha -= 3.3333333f * Time.deltaTime;
            }
            else
            {
                needMove = false;
                elapsed = 0f;
                panel.alpha = 0f;
            }

            elapsed += Time.deltaTime;
        }
    }

   

    #region event methods

    void OnEventCombo(int comboCount)
    {
        panel.alpha = 0f;
        
        // Stopping running tweens and resetting position and scale lets a new combo restart the
        // rise from the origin. For example, a count of 5 shows "5COMBO".
        iTween.Stop(panel.gameObject);
        panel.transform.localPosition = Vector3.zero;
        panel.transform.localScale = Vector3.one * 0.8f;

        lblText.text = string.Format("{0}COMBO", comboCount);
        
        needMove = true;
        elapsed = 0f;
    }
    #endregion
}
