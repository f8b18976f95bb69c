/*
 * Receives title animation events, plays the matching sound effects and shakes the root panel with
 * HOTween. Shakes do not stack: a call that arrives while one is running is ignored. When a shake
 * finishes, the panel snaps back to a local position of zero, so the panel is assumed to rest at
 * the origin.
 */
using UnityEngine;
using Holoville.HOTween;

public class OS_PanelTitleAnimationListener : MonoBehaviour
{
    public GameObject rootPanel;
    public float duration;
    public Vector3 amount;

    bool isShakingCamera;

    public void onEventTitleLogoBegin()
    {
        AudioController.Play("sfx_game_start_bullet_animation");
    }

    public void onEventTitleLogoEnd()
    {
        shakeCamera(duration, amount);
    }

    public void onEventBulletHole_01()
    {
        shakeCamera(duration, amount);
    }

    public void onEventBulletHole_02()
    {
        AudioController.Play("sfx_title_bullet_hole");
        shakeCamera(duration, amount);
    }

    public void onEventBulletHole_03()
    {
        AudioController.Play("sfx_title_bullet_hole");
        shakeCamera(duration, amount);
    }

    public void shakeCamera(float duration, Vector3 amount)
    {
        if (isShakingCamera)
            return;

        HOTween.Shake(rootPanel.transform, duration,
            new TweenParms ()
                .Prop("localPosition", amount)
                .OnComplete(OnDidShakeCamera), 5, 0.12f);
        
        // Set after the tween is created, and cleared only by the completion callback.
        isShakingCamera = true;
    }

    void OnDidShakeCamera()
    {
        isShakingCamera = false;
        // Snaps back to zero so the shake leaves no residual offset.
        rootPanel.transform.localPosition = Vector3.zero;
    }

}
