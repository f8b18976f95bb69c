/*
 * One HUD button for spawning an allied unit. setUnitInfo makes it empty or puts it in charging
 * for a unit type. While charging, Update redraws a radial fill of the commander's cp against the
 * unit's price, and it switches to ready once the commander has room, can afford the unit and
 * still has stock. A ready click raises OnSpawn, flashes the icon and holds the spawning state
 * until reset puts the button back to charging. All checks read the commander from
 * OS_ForcesController.
 */
using System.Collections;
using UnityEngine;

public class OS_SpawnButton : MonoBehaviour
{
    /// <summary>
    /// Plain static delegates, not events. OnCharge fires when the button becomes ready, OnSpawn
    /// when a ready button is pressed.
    /// </summary>
    public static System.Action<OS_SpawnButton> OnCharge;
    public static System.Action<OS_SpawnButton> OnSpawn;

    public enum STATE
    {
        locked,
        charging,
        ready,
        spawning,
        empty
    }

    public Color chargingColor;
    public Color readyColor;
    public OS_LifeMover.UNIT_TYPE alliesType;

    public float autoSpawnPriority;

    public STATE state;

    public UISprite foreground;
    public UISprite background;
    public UISprite locked;

    public UILabel lblCnt;
    public UILabel lblPrice;

    public UISprite frameSprite;
    public UISprite spriteEmpty;

    void Awake()
    {
        foreground.fillDirection = UIBasicSprite.FillDirection.Radial360;
        foreground.invert = true;

        // Starts as empty, so Update and reset do nothing until setUnitInfo runs.
        state = STATE.empty;
    }

    OS_UA_Unit ua;
    OS_PD_UnitLevel playerDataUserLevel;

    /// <summary>
    /// Sprite names follow "u_&lt;unit_id&gt;_shop". The price label is blank when the player has
    /// no data for this unit.
    /// </summary>
    void updateContents()
    {
        ua = OS_UnitAbilityManager.instance.getUnit(alliesType.ToString());

        playerDataUserLevel = OS_PlayerData.instance.getUnit(alliesType.ToString());

        foreground.spriteName = "u_" + ua.unit_id + "_shop";
        background.spriteName = "u_" + ua.unit_id + "_shop";

        background.GrayScale(true);

        price = OS_UnitAbilityManager.instance.getUnit(alliesType.ToString()).cpPrice;

        if (isUnitUnLocked())
        {
            lblPrice.text = price.ToString("0");
        }
        else
        {
            lblPrice.text = string.Empty;
        }

        lblCnt.text = "0/0";

        locked.gameObject.SetActive(false);
        spriteEmpty.gameObject.SetActive(false);
    }

    float price;
    float elapsed;

    void Update()
    {
        // Only the charging state can change here. Ready, spawning and locked buttons wait for
        // reset.
        if (state == STATE.empty) return;

        if (OS_ForcesController.instance.commander != null)
        {
            if (state == STATE.charging)
            {
                updateFill();
                if (!isCommanderUnitCountFull() && isAffordable() && !isUnitOutOfStock())
                {
                    state = STATE.ready;
                    StartCoroutine(readyEffect());

                    AudioController.Play(sfx_ready);

                    toggleFrame(true);
                    if (OnCharge != null)
                    {
                        OnCharge(this);
                    }
                }
            }
        }
        else
        {
            foreground.fillAmount = 0;
            toggleFrame(false);
        }
    }

    void toggleFrame(bool on)
    {
        frameSprite.GrayScale(!on);
    }

    /// <summary>
    /// Any non-empty state returns to charging, including locked, which updateFill may set again.
    /// </summary>
    public void reset()
    {
        if (state == STATE.empty)
            return;

        state = STATE.charging;

        updateFill();
    }

    /// <summary>
    /// The checks run in order: a full squad, then no stock, then a price above cpMax each show an
    /// empty fill. Otherwise an affordable unit shows a full fill, and an unaffordable one shows a
    /// partial fill: cp 30 against price 40 gives 0.75.
    /// </summary>
    void updateFill()
    {
        if (state == STATE.empty) return;

        if (OS_ForcesController.instance.commander == null)
        {
            foreground.fillAmount = 0f;
            toggleFrame(false);
            return;
        }

        if (isCommanderUnitCountFull())
        {
            foreground.fillAmount = 0;
            toggleFrame(false);
        }
        else if (isUnitOutOfStock())
        {
            foreground.fillAmount = 0;
            toggleFrame(false);
        }
        else if (canCharge())
        {
            if (isAffordable())
            {
                foreground.color = readyColor;
                foreground.fillAmount = 1f;
                toggleFrame(true);
            }
            else
            {
                foreground.color = chargingColor;
                foreground.fillAmount = OS_ForcesController.instance.commander.cp / price;
                toggleFrame(false);
            }
        }
        else
        {
            foreground.fillAmount = 0;
            toggleFrame(false);
        }
        if (playerDataUserLevel != null)
        {
            // Shows current/owned count, with the owned count drawn in yellow through a colour
            // code.
            lblCnt.text = string.Format("{0:0}[FFFF00]/{1:0}", ua.currentCount, playerDataUserLevel.unit_count);
        }
        else
        {
            lblCnt.text = string.Empty;
            locked.gameObject.SetActive(true);
            toggleFrame(false);
            // With no player data the unit is treated as locked, which stops Update from making it
            // ready.
            state = STATE.locked;
        }
    }

    public bool isUnitUnLocked()
    {
        return playerDataUserLevel != null;
    }

    /// <summary>
    /// autoSpawn skips the spawn manager's gate and the error sound. Only a ready button spawns,
    /// and creating the unit is left to OnSpawn handlers.
    /// </summary>
    public void onClickSpawn(bool autoSpawn = false)
    {
        if(!autoSpawn && OS_SpawnManager.instance.CanSpawn == false)
        {
            AudioController.Play(sfx_no_spawn);
            return;
        }
        if (state == STATE.spawning)
        {
            return;
        }
        if (state == STATE.ready)
        {
            if (OnSpawn != null) OnSpawn(this);

            AudioController.Play(sfx_spawn);

            state = STATE.spawning;
            StartCoroutine(coDoSpawningEffect());

        }
        else if(!autoSpawn)
        {
            AudioController.Play(sfx_no_spawn);
        }
    }

    IEnumerator readyEffect()
    {
        yield return null;
    }

    public string sfx_spawn;
    public string sfx_no_spawn;
    public string sfx_ready;
    /// <summary>
    /// Two short bright flashes, 0.1 s each with 0.05 s between. The state stays spawning after the
    /// flashes end.
    /// </summary>
    IEnumerator coDoSpawningEffect()
    {
        foreground.Bright(true);
        yield return new WaitForSeconds(0.1f);
        foreground.Bright(false);
        yield return new WaitForSeconds(0.05f);
        foreground.Bright(true);
        yield return new WaitForSeconds(0.1f);
        foreground.Bright(false);
        yield return null;
    }

    bool isAffordable()
    {
        if(price <= OS_ForcesController.instance.commander.cp)
            return true;
        return false;
    }
    bool canCharge()
    {
        if(price <= OS_ForcesController.instance.commander.cpMax)
            return true;
        return false;
    }

    /// <summary>
    /// Subtracts one from the allies count before comparing: 6 allies with unitCountMax 5 counts as
    /// full.
    /// </summary>
    bool isCommanderUnitCountFull()
    {
        if (OS_ForcesController.instance.alliesCount() - 1 >= OS_ForcesController.instance.commander.unitCountMax)
            return true;
        return false;
    }

    /// <summary>
    /// A locked unit counts as out of stock.
    /// </summary>
    bool isUnitOutOfStock()
    {
        if (!isUnitUnLocked())
            return true;
        if (ua.currentCount >= playerDataUserLevel.unit_count)
            return true;
        return false;
    }

    void setBtnEmpty()
    {
        state = STATE.empty;
        background.gameObject.SetActive(false);
        foreground.gameObject.SetActive(false);
        spriteEmpty.gameObject.SetActive(true);
        locked.gameObject.SetActive(false);
        lblCnt.gameObject.SetActive(false);
        lblPrice.gameObject.SetActive(false);

        toggleFrame(false);
    }

    void setBtnActive(string unit_id)
    {
        // Parsing ignores case. An id that matches no UNIT_TYPE name makes Enum.Parse throw.
        alliesType = (OS_LifeMover.UNIT_TYPE)System.Enum.Parse(typeof(OS_LifeMover.UNIT_TYPE), unit_id, true);
        state = STATE.charging;
        updateContents();
    }

    public void setUnitInfo(string unit_id)
    {
        if(unit_id != null)
        {
            setBtnActive(unit_id);
        }
        else
        {
            setBtnEmpty();
        }
    }
}
