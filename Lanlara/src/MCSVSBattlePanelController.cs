/*
 * Runs the team setup panel before a versus battle. It fills a stock table with the player's
 * commanders and ally units, and a team table with the current team, rebuilding the team when
 * player data or the team changes. Closing or starting the game first syncs the team to the
 * server. Starting also fetches an opponent if none is ready, sets VS mode, picks a stage and
 * hands off to LanteZoManager. Equipping items goes through the server, and the two sonicrush
 * items are kept mutually exclusive.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MCSVSBattlePanelController : MonoBehaviour
{
    /// <summary>
    /// When true, the game starts through doStartGame instead of onGameStart.
    /// </summary>
    public bool startSkipServerTicket = false;
    public UIMCS_VSTeamTable gridTeam;
    public UIMCS_VSTeamSockTable gridStock;
    public OS_VSOpponentPanel opponentPanel;
    bool revenge;

    /// <summary>
    /// Both events rebuild only the team table; the stock table is built once, in Start.
    /// </summary>
    public void OnEnable()
    {
        OS_PlayerData.OnPlayerDataUpdated +=HandleOnPlayerDataUpdated;
        OS_TeamManager.OnTeamChanged +=HandleOnTeamChanged;
    }

    public void setRevengeUid(string uid)
    {
        // Marks the team manager as revenge before the opponent panel fetches that player.
        OS_TeamManager.instance.isRevenge = true;
        opponentPanel.retrieve_targeted_opponent(uid);
    }

    public void OnDisable()
    {
        OS_PlayerData.OnPlayerDataUpdated -= HandleOnPlayerDataUpdated;
        OS_TeamManager.OnTeamChanged -= HandleOnTeamChanged;
    }

    private void restoreLastSelections()
    {
        print("restoreLastSelections");
    }

    void HandleOnPlayerDataUpdated()
    {
        StartCoroutine(loadTeam());
    }


	void Start ()
	{
        restoreLastSelections();
        StartCoroutine(loadStock());
        StartCoroutine(loadTeam());
	}

    void HandleOnTeamChanged()
    {
		StartCoroutine(this.loadTeam());
    }

    private void checkSaveMyteam()
    {
        OS_TeamManager.instance.syncMyTeamToServerIfNeeded();
    }

    public void onClickClose()
    {
        checkSaveMyteam();
        GetComponent<UIMCSMessageBox>().cancelDialog();
    }

    IEnumerator loadStock()
    {
        print(">>>>>>>>>>>>>>  loadStock:");
        gridStock.reset();
		LanteZoTools.setLoading(true);
		// Lets a frame pass after the loading indicator turns on, before the tables are filled.
		yield return null;
		OS_PD_CommanderInfo[] array = OS_PlayerData.instance.inventoryCommanders;
		for (int i = 0; i < array.Length; i++)
		{
			OS_PD_CommanderInfo comm = array[i];
			this.gridStock.addCell(comm);
		}
        var tableUnit = OS_UnitAbilityManager.instance.ally_units;
        // Commanders are added first and units after them, which sets their order in the stock
        // table.
        foreach (var unit_id in tableUnit)
        {
            gridStock.addCell(unit_id);
        }

        gridStock.GetComponent<UITable>().Reposition();
		yield return null;
		LanteZoTools.setLoading(false);
    }

    IEnumerator loadTeam()
    {
		// Waits one frame before rebuilding. Each run calls reset, then adds commanders followed
		// by units.
		yield return null;
		this.gridTeam.reset();
		foreach (OS_TeamMemberCommander memc in OS_TeamManager.instance.my_team.commanders)
		{
			this.gridTeam.addCell(memc);
		}
		foreach (OS_TeamMemberUnit memu in OS_TeamManager.instance.my_team.units)
		{
			this.gridTeam.addCell(memu);
		}
		yield break;
    }

    public void onGameStart()
    {
        // The team is synced before the opponent check and before the game starts.
        checkSaveMyteam();
        StartCoroutine(coOnGameStart());
    }

    IEnumerator coOnGameStart()
    {
        // Waits for the opponent fetch only when no opponent is ready yet.
        if (!opponentPanel.isOpponentReady)
        {
            yield return StartCoroutine(opponentPanel.coOnClickRetrieveVSInfo(false));
        }
        OS_TeamManager.instance.setStartModeVS();
        OS_LevelResourceManager.instance.pickRandomVSStage();

        if (startSkipServerTicket)
        {
            LanteZoManager.instance.doStartGame();
        }
        else
        {
            LanteZoManager.instance.onGameStart();
        }
        yield break;
    }

    void OnClickItemIcon(EquipTag.ITEM_TAG itemTag, int panelItemsIndex)
    {
        onNeedUpdateState();
    }

    bool isEquipSystemNoticed()
    {
        // A stored 1 means the equip notice was already shown; the default is 0.
        return SecuredPlayerPrefs.GetInt("DF_EQUIP_ITEM_NOTICED", 0) == 1;
    }

    void setEquipSystemNoticed()
    {
        SecuredPlayerPrefs.SetInt("DF_EQUIP_ITEM_NOTICED", 1);
        SecuredPlayerPrefs.Save();
    }

    void doWarnNoticeOnce()
    {
        // The flag is saved before the alert is shown, so the notice appears at most once.
        if (!isEquipSystemNoticed())
        {
            setEquipSystemNoticed();
            KakaoLBManager.instance.alert(TextManager.GetText("EQUIP_INFO_NOTICE_TITLE"),
                TextManager.GetText("EQUIP_INFO_NOTICE_BODY"));
        }
    }

    void onNeedUpdateState()
    {
        // Sent to this object and all its children; objects without a receiver are skipped
        // silently.
        gameObject.BroadcastMessage("onNeedUpdateContents", SendMessageOptions.DontRequireReceiver);
    }

    public IEnumerator coSelectItem(EquipTag.ITEM_TAG itemTag, bool selected, bool showLoading)
    {
		// Enum names become query keys, e.g. selecting sonicrush_1km gives "&sonicrush_1km=1".
		string qry = "&" + itemTag + "=" + ((!selected) ? "0" : "1");
		MCSWWW www = new MCSWWW(BRANELORServerUtil.instance.getURL_item_select(qry));
		if (showLoading)
		{
			LanteZoTools.setLoading(true);
		}
		yield return base.StartCoroutine(BRANELORServerUtil.instance.coRequestWWW(www));
		if (www.wwwStatus == MCSWWW.WWW_STATUS.ok)
		{
			// Local equip state changes only when the server request succeeds.
			if (selected)
			{
				GameProgressManager.GetInstance().setItemEquip(itemTag);
				// Equipping one sonicrush item unequips the other through a nested call with no
				// loading indicator. That call deselects, so it cannot recurse further.
				if (itemTag == EquipTag.ITEM_TAG.sonicrush_1km)
				{
					yield return base.StartCoroutine(this.coSelectItem(EquipTag.ITEM_TAG.sonicrush_2km, false, false));
				}
				else if (itemTag == EquipTag.ITEM_TAG.sonicrush_2km)
				{
					yield return base.StartCoroutine(this.coSelectItem(EquipTag.ITEM_TAG.sonicrush_1km, false, false));
				}
                doWarnNoticeOnce();
			}
			else
			{
				GameProgressManager.GetInstance().setItemUnequip(itemTag);
			}
            
		}
		// The indicator is hidden on failure as well as success.
		if (showLoading)
		{
			LanteZoTools.setLoading(false);
		}
		yield break;
    }

    public void onClickRanking()
    {
        StartCoroutine(coOnClickRanking());
    }

    IEnumerator coOnClickRanking()
    {
		RankingPopupPanelController box = BRANELORSysUtil.createUI<RankingPopupPanelController>("panel ranking popup");
        yield return StartCoroutine(box.show());
		box.close();
    }

    public void onClickSpawnFriend()
    {
        
    }

    public void onClickAddTeamSlot()
    {
        StartCoroutine(LanteZoManager.instance.coOnClickAddTeamSlots());
    }

	private void onClickPvpRanking()
	{
		StartCoroutine(KakaoLBManager.instance.onClickPvpRanking());
	}
}
