/*
 * Static helpers for a friends query string, message boxes, loading overlays, label updates and
 * ranking grid cells. Each loading overlay lives in a static field, so one instance is shared
 * across callers and created from a Resources prefab on first demand.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;
using DorroRix;

public class LanteZoTools : MonoBehaviour
{
    #region Properties
    private static UIMCSLoadingPanel loadingPanel;
    private static UIMCSLoadingPanel loadingWaitPurchasePanel;
    #endregion

    #region Instantiate
    public static void setupLanteZo()
    {
    }

    public static string getCustomMessageTemplateID()
    {
        return string.Empty;
    }
    #endregion

    #region Facebook
    public static string friends_qry(Dictionary<string, Hashtable> appFriends)
    {
        return friends_qry(appFriends, true);
    }

    public static string friends_qry(Dictionary<string, Hashtable> appFriends, bool includeMe)
    {
        StringBuilder qry = new StringBuilder();

        // Only {3} appears in the format, so the output starts with the friend count alone. The
        // other arguments are still evaluated, so the BRANELORServerUtil and OS_ClientVersion
        // instances must exist.
        qry.AppendFormat(
            "&friends_count={3}",
            BRANELORServerUtil.instance.uid
            , DorroRixSettings.config.app_id
            , OS_ClientVersion.instance.ClientVersion + BRANELORServerUtil.instance.get_api_tail()
            , (appFriends.Count + (includeMe ? 1 : 0)).ToString()
        );

        // Friends are numbered from 1 in dictionary key order. For example, keys a and b with
        // includeMe give &friends_count=3&friend_1=a&friend_2=b&friend_3= followed by the player's
        // uid.
        int i = 1;
        foreach (string key in appFriends.Keys)
        {
            qry.AppendFormat("&friend_{0}={1}", i.ToString(), key);
            i++;
        }

        if (includeMe)
        {
            qry.AppendFormat("&friend_{0}={1}", i.ToString(), BRANELORServerUtil.instance.uid);
        }

        return qry.ToString();
    }
    #endregion

    #region Common UI
    public static UIMCSMessageBox createMsgBox(string title, string body, string btnPositiveTitle, string btnNegativeTitle)
    {
        // Each call instantiates a new box from the prefab, and every "<br>" in the body becomes a
        // newline.
        UIMCSMessageBox res = (UnityEngine.Object.Instantiate(Resources.Load("UI/panel message box")) as GameObject).GetComponent<UIMCSMessageBox>();
        res.setText(title, body.Replace("<br>", "\n"), btnPositiveTitle, btnNegativeTitle);
        return res;
    }

    public static UIMCSMessageBox createMsgBox(string title, string body, string btnPositiveTitle, string btnNegativeTitle, float z)
    {
        UIMCSMessageBox res = (UnityEngine.Object.Instantiate(Resources.Load("UI/panel message box")) as GameObject).GetComponent<UIMCSMessageBox>();
        res.setText(title, body.Replace("<br>", "\n"), btnPositiveTitle, btnNegativeTitle);
        return res;
    }

    public static void setLoading(bool loading)
    {
        // Showing reuses an existing panel by reactivating it. Hiding destroys it and clears the
        // field, so the next show builds a new one.
        if (loading)
        {
            if (loadingPanel == null)
            {
                loadingPanel = (Instantiate(Resources.Load("UI/panel loading")) as GameObject).GetComponent<UIMCSLoadingPanel>();
            }
            else
            {
                loadingPanel.gameObject.SetActive(true);
            }
        }
        else
        {
            if (loadingPanel != null)
            {
                Destroy(loadingPanel.gameObject);
                loadingPanel = null;
            }
        }
    }

    public static void setLoadingWaitPurchase(bool loading)
    {
        if (loading)
        {
            // Same lazy creation as setLoading, but for the purchase-wait overlay.
            if (loadingWaitPurchasePanel == null)
            {
                loadingWaitPurchasePanel = (Instantiate(Resources.Load("UI/panel loading wait purchase")) as GameObject).GetComponent<UIMCSLoadingPanel>();
            }
            else
            {
                loadingWaitPurchasePanel.gameObject.SetActive(true);
            }
        }
        else
        {
            if (loadingWaitPurchasePanel != null)
            {
                Destroy(loadingWaitPurchasePanel.gameObject);
            }
        }
    }
    #endregion

    #region utilities
    public static void updateAllLabels(UILabel[] labels, string val)
    {
        // Null entries are skipped, so an array with unassigned slots does not throw.
        foreach (UILabel lbl in labels)
        {
            if (lbl != null)
            {
                lbl.text = val;
            }
        }
    }

    /******************************************
    ranking cell
    ranking cell
    ******************************************/
    public static void addSquareCell(UIGrid grid, GameObject RankingCellPrefab)
    {
        // AddChild instantiates the prefab as a child of the grid, and the cell is then flagged
        // with the square mode.
        Cell_BattleRanking cell = NGUITools.AddChild(grid.gameObject, RankingCellPrefab).GetComponent<Cell_BattleRanking>();
        cell.special_cell_mode = Cell_BattleRanking.SPECIAL_CELL_MODE.square;
    }

    public static void addInviteCell(UIGrid grid, GameObject RankingCellPrefab)
    {
        // Same as addSquareCell, but flags the cell with the invite mode.
        Cell_BattleRanking cell = NGUITools.AddChild(grid.gameObject, RankingCellPrefab).GetComponent<Cell_BattleRanking>();
        cell.special_cell_mode = Cell_BattleRanking.SPECIAL_CELL_MODE.invite;
    }
    #endregion
}
