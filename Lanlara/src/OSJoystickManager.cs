/*
 * Singleton that shows or hides the main touch layer of PigeonCoopToolkit's TouchInput. The layer
 * is visible and active only while isRunning is true and OS_ControlInput is in joystick mode;
 * other combinations hide and deactivate all layers. isRunning is set by toggleJoyStickActive,
 * setRunning and input-mode changes. openBlind enables the auto-battle button that Start disables.
 */
using UnityEngine;
using DorroRix;

public class OSJoystickManager : MonoSingletonBase<OSJoystickManager>
{
    public bool isRunning;
    
    public Animator blindAnimator;

    public OS_AutoBattleBtn autoBattleBtn;

    void Start()
    {
        // Starts hidden with auto battle disabled; nothing shows until setRunning,
        // toggleJoyStickActive(true) or a switch to joystick mode.
        isRunning = false;
        autoBattleBtn.GetComponent<UIButton>().isEnabled = false;
        updateInputControl();
    }

    void OnEnable()
    {
        OS_ControlInput.onInputModeChanged += HandleonInputModeChanged;
    }

    /// <summary>
    /// Applies the new mode directly and sets isRunning from it, so switching to joystick mode
    /// shows the joystick even after an earlier toggleJoyStickActive(false).
    /// </summary>
    void HandleonInputModeChanged()
    {
        if (OS_ControlInput.instance.inputMode == OS_ControlInput.INPUT_MODE.joystick)
        {
            PigeonCoopToolkit.TIM.TouchInput.SetVisible(PigeonCoopToolkit.TIM.LayerID.MainLayer);
            PigeonCoopToolkit.TIM.TouchInput.SetActive(PigeonCoopToolkit.TIM.LayerID.MainLayer);
            isRunning = true;
        }
        else
        {
            PigeonCoopToolkit.TIM.TouchInput.SetAllInactive();
            PigeonCoopToolkit.TIM.TouchInput.SetAllInvisible();
            isRunning = false;
        }
    }

    void OnDisable()
    {
        OS_ControlInput.onInputModeChanged -= HandleonInputModeChanged;
    }

    void updateInputControl()
    {
        // When not running, the layer is hidden and deactivated.
        if (isRunning)
        {
            if (OS_ControlInput.instance.inputMode == OS_ControlInput.INPUT_MODE.joystick)
            {
                PigeonCoopToolkit.TIM.TouchInput.SetVisible(PigeonCoopToolkit.TIM.LayerID.MainLayer);
                PigeonCoopToolkit.TIM.TouchInput.SetActive(PigeonCoopToolkit.TIM.LayerID.MainLayer);
            }
            else
            {
                PigeonCoopToolkit.TIM.TouchInput.SetAllInactive();
                PigeonCoopToolkit.TIM.TouchInput.SetAllInvisible();
            }
        }
        else
        {
            PigeonCoopToolkit.TIM.TouchInput.SetAllInactive();
            PigeonCoopToolkit.TIM.TouchInput.SetAllInvisible();
        }
    }

    /// <summary>
    /// Both branches store the flag and re-apply it; e.g. active true outside joystick mode still
    /// hides every layer, because updateInputControl also checks the mode.
    /// </summary>
    public void toggleJoyStickActive(bool active)
    {
        if (active)
        {
            isRunning = true;
            updateInputControl();
        }        
        else
        {
            isRunning = false;
            updateInputControl();

        }
    }

    /// <summary>
    /// Reset joystick runing status for the joystick mode only
    /// </summary>
    public void setRunning()
    {
        // Outside joystick mode this does nothing and leaves isRunning unchanged.
        if (OS_ControlInput.instance.inputMode == OS_ControlInput.INPUT_MODE.joystick)
        {
            isRunning = true;
            updateInputControl(); 
        }
    }
    /// <summary>
    /// Opens the blind through the UIPanelBlind on the animator's object, then lets the player use
    /// auto battle.
    /// </summary>
    public void openBlind()
    {
        blindAnimator.GetComponent<UIPanelBlind>().open();
        autoBattleBtn.GetComponent<UIButton>().isEnabled = true;
    }

}
