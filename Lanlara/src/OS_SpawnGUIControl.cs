/*
 * Fills the child spawn buttons in order from the active mission team's units and sets any extra
 * buttons to empty. It then resets every button one frame later at start, after each spawn and
 * after each allied loss, which puts them back into charging.
 */
using UnityEngine;


public class OS_SpawnGUIControl : MonoBehaviour
{
    public OS_SpawnButton[] btns;

    void OnEnable()
    {
        OS_SpawnButton.OnCharge += onCharge;

        OS_SpawnButton.OnSpawn += onSpawn;

        OS_ForcesController.onAlliesDestroyed += OnAlliesDestoryed;
    }

    void OnDisable()
    {
        OS_SpawnButton.OnCharge -= onCharge;

        OS_SpawnButton.OnSpawn -= onSpawn;

        OS_ForcesController.onAlliesDestroyed -= OnAlliesDestoryed;
    }

    void Start()
    {
        arrangeSpawnButtons();
        StartCoroutine(resetBtns());
    }

    void arrangeSpawnButtons()
    {
        OS_MissionTeamInfo team = OS_PlayerData.instance.mission_team.getActiveTeam();

        btns = GetComponentsInChildren<OS_SpawnButton>();

        for (int i = 0; i < btns.Length; i++)
        {
            if (team.units.Count > i)
            {
                btns[i].setUnitInfo(team.units[i]);
            }
            else
            {
                btns[i].setUnitInfo(null);
            }
        }
    }

    void onCharge(OS_SpawnButton btn)
    {
    }
    void onSpawn(OS_SpawnButton btn)
    {
        StartCoroutine(resetBtns());
    }
    /// <summary>
    /// The one-frame wait moves the reset out of the event call and into the next frame.
    /// </summary>
    System.Collections.IEnumerator resetBtns()
    {
        yield return null;

        foreach (OS_SpawnButton aBtn in GetComponentsInChildren<OS_SpawnButton>())
        {
            aBtn.reset();
        }
    }

    void OnAlliesDestoryed()
    {
        StartCoroutine(resetBtns());
    }
}
