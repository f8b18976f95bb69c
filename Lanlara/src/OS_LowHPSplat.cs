/*
 * Shows a low-health overlay whose panel alpha and blinking follow the life of the current
 * commander. Two static events, one for commander creation and one for a new election, both store
 * the commander and mark that one has existed. Update then picks one of three states: a live
 * commander, a commander that was set and is now null, or no commander yet.
 */
using UnityEngine;

public class OS_LowHPSplat : MonoBehaviour {
    public UIPanel pnl;
    public float alphaMax;
    public UIAlphaBlinkM blink;
    public OS_Commander commander;
    /// <summary>
    /// Tells the case where a commander existed and is now gone (overlay fully on) apart from the
    /// case where none has appeared yet (overlay off).
    /// </summary>
    bool hasCommanderOnce;
    float commander_life_per;

    void OnEnable()
    {
        print("OS_LowHPSplat OnEnable");
        // These handlers are subscribed in OnEnable and removed in OnDisable, so a disabled splat
        // gets no commander updates.
        OS_Commander.OnCommanderCreated += onCommandCreated;
        OS_GameController.OnNewCommanderElected += HandleOnNewCommanderElected;
    }

    void OnDisable()
    {
        OS_Commander.OnCommanderCreated -= onCommandCreated;
        OS_GameController.OnNewCommanderElected -= HandleOnNewCommanderElected;
    }

    void onCommandCreated(OS_Commander new_commander)
    {
        commander = new_commander;
        hasCommanderOnce = true;
    }
    void HandleOnNewCommanderElected(OS_Commander new_commander) {
        commander = new_commander;
        hasCommanderOnce = true;
    }

    void Awake()
    {
        pnl = GetComponent<UIPanel>();
        blink = GetComponent<UIAlphaBlinkM>();
        alphaMax = 1.0f;
    }

    void Update()
    {
        if (commander != null) {
            commander_life_per = commander.lifeInPercent();
            if (commander_life_per < 0.3f) {
                // The alpha rises as life falls below 30%, divided by 0.15. Traces: life 0.25
                // gives 0.05/0.15 ≈ 0.33, life 0.15 gives 1.0, and life 0.05 gives about 1.67.
                alphaMax = (0.3f - commander_life_per) / (0.2f - 0.05f);
                pnl.alpha = alphaMax;
                blink.enabled = true;
            } else {
                pnl.alpha = 0f;
                blink.enabled = false;
            }
        } else if (hasCommanderOnce) {
            // Once the commander is gone, the panel and the blink widget are both forced fully
            // opaque, but the blink component is left in its last enabled state.
            pnl.alpha = 1f;
            blink.widget.alpha = 1f;
        } else {
            pnl.alpha = 0f;
            blink.enabled = false;
        }
    }
}
