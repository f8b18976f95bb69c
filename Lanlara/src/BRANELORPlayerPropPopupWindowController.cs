/*
 * Fills a popup grid with one cell per commander in the player's inventory. A rebuild runs at
 * Start and on each OS_PlayerData.OnPlayerDataUpdated while the popup is enabled. The rebuild
 * coroutine clears the old cells and adds one cell per frame. It pads to at least two cells with
 * an empty cell, then broadcasts doDefault so the right cell selects itself.
 */
using UnityEngine;
using System.Collections;

public class BRANELORPlayerPropPopupWindowController : MonoBehaviour
{
    public GameProgressManager.PLAYER_PROP propType;
    public UIGrid grid;

    void OnEnable()
    {
        // Subscribed in OnEnable and removed in OnDisable, so only an enabled popup rebuilds on
        // data changes.
        OS_PlayerData.OnPlayerDataUpdated += onUpdateData;
    }

    private void HandleOnUnitUpgradeFinished(string obj)
    {
        onUpdateData();
    }

    void OnDisable()
    {
        OS_PlayerData.OnPlayerDataUpdated -= onUpdateData;
    }


    void Start()
    {
        onUpdateData();
    }

    /// <summary>
    /// Tracks the running rebuild so a new update can stop it before starting another.
    /// </summary>
    private Coroutine fillGridRoutine;

    private void onUpdateData()
    {
        // Stopping the previous rebuild keeps two coroutines from adding cells to the same grid at
        // once.
        if (fillGridRoutine != null)
            StopCoroutine(fillGridRoutine);
        fillGridRoutine = StartCoroutine(coFillGrid());
    }

    private IEnumerator coFillGrid()
    {
        // Removes old cells first, so a rebuild never stacks new cells on top of stale ones.
        BRANELORSysUtil.deleteChildren<BRANELORPlayerPropWindowCell>(grid.transform);
        

        int cellCnt = 0;
        foreach (var commander in OS_PlayerData.instance.inventoryCommanders)
        {
            addCell(commander.inventory_id);
            cellCnt++;
            // Repositions after each add and yields a frame, spreading cell creation over several
            // frames.
            grid.Reposition();
            yield return null;
        }
        // Pads short lists: one commander gives one real cell plus one empty cell; zero commanders
        // gives just the empty cell.
        if (cellCnt < 2)
        {
            addNullCell();
            grid.Reposition();
            yield return null;
        }
        
        
        // Sent only after every cell exists, so each cell's doDefault can decide whether it is the
        // selected one.
        grid.BroadcastMessage("doDefault", SendMessageOptions.DontRequireReceiver);
        UIScrollView scrollView = NGUITools.FindInParents<UIScrollView>(grid.gameObject);

    }


    public void addCell(string inventory_id)
    {
        // The prefab name depends on propType: "player_prop_window_cell_" followed by the enum
        // name.
        BRANELORPlayerPropWindowCell cell =
            BRANELORSysUtil.createUI<BRANELORPlayerPropWindowCell>(
                "player_prop_window_cell_" + propType.ToString()
                );

        BRANELORSysUtil.makeChild(cell.gameObject, grid.gameObject);

        // Resets the local transform after parenting, so the grid alone decides where the cell
        // sits.
        cell.gameObject.transform.localPosition = Vector3.zero;
        cell.gameObject.transform.localRotation = Quaternion.identity;
        cell.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);

        // load runs after the cell is parented, ahead of the grid's Reposition.
        cell.load(inventory_id);
    }

    public void addNullCell()
    {
        BRANELORPlayerPropWindowCell cell =
            BRANELORSysUtil.createUI<BRANELORPlayerPropWindowCell>(
                "player_prop_window_cell_" + propType.ToString()
                );

        BRANELORSysUtil.makeChild(cell.gameObject, grid.gameObject);

        cell.gameObject.transform.localPosition = Vector3.zero;
        cell.gameObject.transform.localRotation = Quaternion.identity;
        cell.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);

        // Turns the cell into a placeholder with its contents hidden and no commander data.
        cell.setNullCell();
    }

    void onClickAddNewCommander()
    {
        KakaoLBManager.instance.onMenuStripBuyNewCommander();
    }
}
