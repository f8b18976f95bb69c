/*
 * Shows one commander's stats in a popup list and handles its selection. load stores the inventory
 * id, resolves the commander's DB entry once, fetches player data and draws the labels.
 * Player-data and SL-upgrade events refetch and redraw while the cell is enabled. Selection relies
 * on the static lastSelectedCommanderInventoryId, which all cells share. doDefault selects the
 * primary commander when none has been chosen yet, and otherwise the last one chosen. Empty cells
 * return early from drawing, refreshing and defaulting.
 */
using UnityEngine;

public class BRANELORPlayerPropWindowCell : MonoBehaviour
{

    /// <summary>
    /// Static, so a subscriber hears selections from every cell and receives the selected inventory
    /// id.
    /// </summary>
    public static event System.Action<string> OnCommanderCellSelected; 

    public GameProgressManager.PLAYER_PROP prop;

    public OS_DB_Commander db;
    public OS_PD_CommanderInfo pd_commander;

    public UIMCS_TogglablePanel uiSelected;
    public UISprite imgPropThumb;
    public UISprite imgActivePropFrame;
    public GameObject uiUpgradeInProgress;
    public UILabel propName;
    public UILabel lblHPval;
    public UILabel cpVal;
    public UILabel lblLVval;
    public UILabel lblSpecialLevelVal;
    
    public UILabel lblCPval;
    public UISlider prgLevel;
    public UILabel lblLevelPercentVal;
    public UILabel unitCnt;
    public UILabel lblAttackPower;
    public GameObject activeCommanderSelectedFrame;
    public UISprite starLevel;

    /// <summary>
    /// Static, so the value is shared by all cells and lasts across grid rebuilds; a rebuilt list
    /// reselects the same commander.
    /// </summary>
    public static string lastSelectedCommanderInventoryId = null;

    public UILabel lblSkillVal;
    public GameObject pnlContents;
    public UISprite spriteRank;

    private string inventory_id;

    private bool isNullCell;

    void Start()
    {
        print("start dodefault");
        doDefault();
    }

    void OnEnable()
    {
        OS_PlayerData.OnPlayerDataUpdated += HandleOnPlayerDataUpdated;
        OS_PD_CommanderInfo.OnCommanderSLUpgradeFinished += HandleOnCommanderSLUpgradeFinished;
    }


    void OnDisable()
    {
        OS_PlayerData.OnPlayerDataUpdated -= HandleOnPlayerDataUpdated;
        OS_PD_CommanderInfo.OnCommanderSLUpgradeFinished -= HandleOnCommanderSLUpgradeFinished;
    }

    /// <summary>
    /// Empty cells have no inventory id, so they ignore data updates.
    /// </summary>
    void HandleOnPlayerDataUpdated()
    {
        if (isNullCell)
        {
            return;
        }
        fetchPlayerData();
        doDrawCell();
    }

    private void HandleOnCommanderSLUpgradeFinished(string commander_id, float new_level)
    {
        if (isNullCell)
        {
            return;
        }
        fetchPlayerData();
        doDrawCell();
    }

    /// <summary>
    /// Looks the commander up again by inventory id each time, so the cell draws from the current
    /// player-data object.
    /// </summary>
    void fetchPlayerData()
    {
        pd_commander = OS_PlayerData.instance.getCommander(inventory_id);
    }
    

    /// <summary>
    /// inventory_id must be set before fetchPlayerData, which reads it. The DB entry is resolved
    /// here only, while pd_commander is refreshed on every event.
    /// </summary>
    public void load(string inventory_id) 
    {
        this.inventory_id = inventory_id;
        db = OS_CommanderDB.instance.getDB(OS_PlayerData.instance.getCommander(inventory_id).commander_id);
        fetchPlayerData();
        doDrawCell();
    }

    /// <summary>
    /// Called from Start and also through the popup's doDefault broadcast. A cell that ends up
    /// selected runs the full OnCellSelected path.
    /// </summary>
    public void doDefault()
    {
        if (isNullCell)
        {
            return;
        }
        bool selected = false;
        if (lastSelectedCommanderInventoryId == null)
        {
            selected = OS_CommanderDB.instance.isPrimaryCommander(pd_commander);
            uiSelected.SetToggle(selected);
        }
        else
        {
            selected = pd_commander.inventory_id.Equals(lastSelectedCommanderInventoryId);
            uiSelected.SetToggle(selected);
        }

        if (selected)
        {
            OnCellSelected();
        }
    }

    void doDrawCell()
    {
        if (isNullCell)
        {
            return;
        }
        // Star sprites are one-based with two digits: star_level 0 gives "star_01", and 2 gives
        // "star_03".
        starLevel.spriteName = string.Format("star_{0:00}", (int)db.star_level + 1);
        propName.text = db.CommanderName;
        // Uses an NGUI color tag to show the number in yellow; level 12 gives "LV[FFFF00]12[-]".
        lblLVval.text = string.Format("LV[FFFF00]{0}[-]", OS_CommanderDB.instance.getCommanderLevel(pd_commander));
        lblHPval.text = string.Format("{0:0}", OS_CommanderDB.instance.getCommanderLife(pd_commander));
        imgPropThumb.spriteName = db.faceSprite;

        lblCPval.text = string.Format("{0:0}", OS_CommanderDB.instance.getCommanderCP(pd_commander));

        prgLevel.value = OS_CommanderDB.instance.getCommanderLevelProgressPercentVal(pd_commander);
        // The progress value is a fraction that feeds the slider directly. The label scales it by
        // 100 and rounds, so 0.456 gives "46%". It shows "MAX" instead when the commander is fully
        // levelled.
        lblLevelPercentVal.text = OS_CommanderDB.instance.isFullLevelUp(pd_commander) ? "MAX" : string.Format("{0:0}%", OS_CommanderDB.instance.getCommanderLevelProgressPercentVal(pd_commander) * 100);

        lblSpecialLevelVal.text = OS_CommanderDB.instance.getCommanderSpecialLevelReadable((int)pd_commander.SpecialLevelEffective);

        unitCnt.text = string.Format("{0:0}",OS_CommanderDB.instance.getCommanderUnitCount(pd_commander));
        // Shows at most one decimal: 12.34 gives "12.3", and 12 gives "12".
        lblAttackPower.text = string.Format("{0:0.#}", OS_CommanderDB.instance.getCommanderAttackPower(pd_commander));

        activeCommanderSelectedFrame.SetActive(OS_CommanderDB.instance.isPrimaryCommander(pd_commander));
        uiUpgradeInProgress.SetActive(pd_commander.isUpgradeInProgress());

        // Combines the special skill name with its bonus, for example "<name> +15%".
        lblSkillVal.text = 
            string.Format("{0} +{1}%", OS_SkillEffectiveManager.getSkillName(db.special_skill),
            OS_CommanderDB.instance.getCommanderSpecialSkillVal(pd_commander)
            );

        OS_UnitRankManager.instance.setRankIcon(spriteRank, OS_UnitRankManager.instance.getRankIcon(pd_commander.commander_id, (int)pd_commander.SpecialLevelEffective));

        // Takes the first UIMCS_SkillIconsPanel found under this cell.
        GetComponentInChildren<UIMCS_SkillIconsPanel>().setInventoryId(inventory_id);
    }

    public void OnCellSelected()
    {

        // The parent's children include this cell, so every cell, this one too, is cleared before
        // this one is toggled on.
        foreach (BRANELORPlayerPropWindowCell cell in transform.parent.GetComponentsInChildren<BRANELORPlayerPropWindowCell>())
        {
            cell.doDeselectCell();
        }
        uiSelected.SetToggle(true);

        print("OnCommanderCellSelected" + (OnCommanderCellSelected == null));
        // Checked against null because the event may have no subscribers.
        if (OnCommanderCellSelected != null)
        {
            OnCommanderCellSelected(inventory_id);
        }
        // Recorded after the event fires, so handlers still see the previous id in the static
        // field.
        lastSelectedCommanderInventoryId = inventory_id;
    }

    public void doDeselectCell()
    {
        uiSelected.SetToggle(false);
    }

    /// <summary>
    /// isNullCell makes drawing, data refreshes and doDefault all return early for this cell.
    /// </summary>
    public void setNullCell()
    {
        pnlContents.SetActive(false);
        isNullCell = true;
    }
}
