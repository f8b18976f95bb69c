/*
 * Exposes the activity indicator panel, slider and skill label through a static instance and hides
 * the panel on Awake. Create takes a skill type and has an empty body.
 */
using UnityEngine;
using DorroRix;

public class BRANELORIntervalActivityFactory : MonoBehaviour
{
    #region UI Variables
    public UIPanel panelActityIndicator;
    public UISlider slider;
    public UILabel lblSkillType;
    #endregion

    public static BRANELORIntervalActivityFactory instance;


    void Awake()
    {
        instance = this;
        panelActityIndicator.gameObject.SetActive(false);
    }

    // Use this for initialization
    void Start()
    {

    }

    public void Create(GameProgressManager.EXTRA_SKILL_TYPE skillType)
    {
        
    }
}
