/*
 * Builds signed request URLs and drives a stage-select panel. OSURL seeds a dictionary with fixed
 * client and server parameters and accepts extra key/value pairs. It signs the key-sorted query
 * and appends that signature to the URL. The panel picks the area of the most recently played
 * level in Awake. Start then loads that area's stages into the grid over several frames, and each
 * tab switch restarts the load. Stage choices arrive through a static event that is subscribed
 * only while the panel is enabled, and item equip changes are applied locally only after the
 * server replies ok.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using System.Text;

namespace DorroRix
{
	public class OSURL
	{
		/// <summary>
		/// Holds every query parameter. Keys must be unique because entries are added with Add.
		/// </summary>
		private Dictionary<string, string> dic;
		public OSURL()
		{
			dic = new Dictionary<string, string>();
			dic.Add("uid", BRANELORServerUtil.instance.uid);
			dic.Add("app_id", DorroRixSettings.config.app_id);
			dic.Add("ver", OS_ClientVersion.instance.ClientVersion + BRANELORServerUtil.instance.get_api_tail());
			dic.Add("server_hash", RemoteLevelLoadManager.instance.IxvovanApiServer);
			dic.Add("d_ver", RemoteLevelLoadManager.instance.dataVer);
			dic.Add("lang", BRANELORSysUtil.getISOSysLang());
			dic.Add("current_time", OSTimeManager.instance.CurrentTime);
		}

		/// <summary>
		/// Expects alternating key, value arguments, so ("stage", 3) adds stage=3. Keys must be
		/// strings. A null value becomes an empty string. A key already present, including any of
		/// the seeded ones, makes Add throw.
		/// </summary>
		public static OSURL addInfo(params object[] values)
		{
			OSURL url = new OSURL();
			for (int i = 0; i < values.Length; i += 2)
			{
				BRANELORSysUtil.p(values[i] + ":" + values[i + 1]);
				url.dic.Add((string)values[i], values[i + 1] != null ? values[i + 1].ToString() : string.Empty);
			}
			return url;
		}

		public string getURL(string api_id)
		{
			// The signature is hashed over the unencoded query, while the URL carries the encoded
			// one, so the server must decode before it checks.
			string sig = getSignature(dic);
			// Any ".php" in the api id is removed before the extension is added back, so
			// "stage_list.php" and "stage_list" give the same path.
			string url = string.Format("http://{0}/{1}.php?{2}&sig={3}",
				  BRANELORServerUtil.instance._login_server,
				  api_id.Replace(".php", string.Empty),
				  getSortedQuery(dic, true), WWW.EscapeURL(sig));
			return url;

		}

		private string getSignature(Dictionary<string, string> dic)
		{
			string query = getSortedQuery(dic);
			return BRANELORSysUtil.genHash(query);
		}

		private string getSortedQuery(Dictionary<string, string> dic, bool urlEncoded = false)
		{
			StringBuilder builder = new StringBuilder();
			// Sorting by key fixes the order regardless of insertion, e.g. uid=7 then app_id=a
			// gives "app_id=a&uid=7".
			foreach (KeyValuePair<string, string> param in dic.OrderBy(key => key.Key))
			{
				if (builder.Length != 0)
				{
					builder.Append("&");
				}
				builder.AppendFormat("{0}={1}", param.Key, urlEncoded ? WWW.EscapeURL(param.Value) : param.Value);
			}
			return builder.ToString();
		}
	}
}

public class BRANELORStageSelectPanelController : MonoBehaviour
{
	public bool startSkipServerTicket;

	public UIMCS_StageSelectGrid grid;
	public OS_UIStageSelectDetailInfo detailInfo;
	public GameObject blockLockPanel;
	public UIButton btnStart;

	public GameObject pnlUnlockedOnly;
	public GameObject pnlLockedOnly;
	/// <summary>
	/// Index into levelAreaInfos for the area being shown. Set by restoreLastSelections and
	/// onTabSelected.
	/// </summary>
	int battleArea;
	int stageArea;
	/// <summary>
	/// Kept so that a tab switch can stop a load still in progress before it starts a new one.
	/// </summary>
	Coroutine loadingRoutine;

	/// <summary>
	/// Must be paired with the removal in OnDisable, because the static event would otherwise keep
	/// calling a disabled or destroyed panel.
	/// </summary>
	public void OnEnable()
	{
		UIMCS_CellStageSelect.OnStageSelect += HandleOnStageSelect;
		this.onContentsUpdated();
	}

	void HandleOnStageSelect(OS_LevelInfo levelInfo)
	{
		OS_LevelResourceManager.instance.activeLevelInfo = levelInfo;
		detailInfo.SetStageInfo(levelInfo);
		// Locked stages can still be selected and shown, but start is disabled and only the
		// locked-state panel is visible.
		btnStart.isEnabled = levelInfo.unlocked;
		pnlUnlockedOnly.SetActive(levelInfo.unlocked);
		pnlLockedOnly.SetActive(!levelInfo.unlocked);
	}


	private void onContentsUpdated()
	{
	}

	public void OnDisable()
	{
		UIMCS_CellStageSelect.OnStageSelect -= HandleOnStageSelect;
	}

	private void restoreLastSelections()
	{
		int i = 0;
		var selectedLevel = OS_LevelResourceManager.instance.getLevelInfo(OS_PlayerData.instance.playerExtra.recently_played_level_id);
		if (selectedLevel != null)
		{
			foreach (OS_LevelAreaInfo levelArea in OS_LevelResourceManager.instance.levelAreaInfos)
			{
				// The index counts entries up to the matching area. If no area matches, battleArea
				// keeps its previous value.
				if (levelArea.Area_id.Equals(selectedLevel.Area_id))
				{
					battleArea = i;
					break;
				}
				i++;
			}
		}
		else
		{
			battleArea = 0;
			stageArea = 0;
		}
	}




	/// <summary>
	/// Runs before Start, so loadingStages already reads the restored area index.
	/// </summary>
	void Awake()
	{
		restoreLastSelections();
	}

	private System.Collections.IEnumerator Start()
	{
		OS_RequestCommander.instance.reset();
		loadingRoutine = StartCoroutine(loadingStages());
		yield return null;
	}

	public void onTabSelected()
	{
		// The handler fires for the toggle turning off as well, so only the newly selected tab
		// reloads.
		if (UIToggle.current.value)
		{
			battleArea = UIToggle.current.GetComponent<UI_BattelAreaTab>().battleAreaIndex;
			if (loadingRoutine != null)
			{
				// Without this, two loads would reset and fill the same grid at once.
				StopCoroutine(loadingRoutine);
			}
			loadingRoutine = StartCoroutine(loadingStages());
		}
	}

	IEnumerator loadingStages()
	{
		grid.reset();
		OS_LevelAreaInfo areaInfo = OS_LevelResourceManager.instance.levelAreaInfos[battleArea];

		for (int i = 0; i < areaInfo.levelInfos.Count; i++)
		{
			grid.addCell(i, areaInfo.levelInfos[i]);
			// Yields after cells 0, 5, 10 and so on, so a 12-stage area is filled across three
			// frames.
			if (i%5==0)
			{
				yield return null;
			}
		}
		yield return null;
		yield return null;
		// The grid is repositioned only after the cells exist, and the scroll view is reset after
		// that so it measures the laid-out cells. The default selection comes last.
		grid.GetComponent<UIGrid>().Reposition();
		yield return null;
		grid.transform.parent.GetComponent<UIScrollView>().ResetPosition();
		
		yield return null;
		grid.defaultSelect();
		blockLockPanel.SetActive(!areaInfo.unlocked);
	}

	public void onGameStart()
	{
		OS_TeamManager.instance.setStartModeStory();
		LanteZoManager.instance.openMissionTeamSelect();
	}

	private void OnClickItemIcon(EquipTag.ITEM_TAG itemTag, int panelItemsIndex)
	{
		onNeedUpdateState();
	}

	bool isEquipSystemNoticed()
	{
		return SecuredPlayerPrefs.GetInt("DF_EQUIP_ITEM_NOTICED", 0) == 1;
	}
	void setEquipSystemNoticed()
	{
		SecuredPlayerPrefs.SetInt("DF_EQUIP_ITEM_NOTICED", 1);
		SecuredPlayerPrefs.Save();
	}

	/// <summary>
	/// The flag is written before the alert, so the notice appears only the first time this stored
	/// flag is unset.
	/// </summary>
	void doWarnNoticeOnce()
	{
		if (!isEquipSystemNoticed())
		{
			setEquipSystemNoticed();
			KakaoLBManager.instance.alert(TextManager.GetText("EQUIP_INFO_NOTICE_TITLE"), TextManager.GetText("EQUIP_INFO_NOTICE_BODY"));
		}
	}

	private void onNeedUpdateState()
	{
		// DontRequireReceiver lets the broadcast pass with no error when no child handles it.
		gameObject.BroadcastMessage("onNeedUpdateContents", SendMessageOptions.DontRequireReceiver);
	}

	public IEnumerator coSelectItem(EquipTag.ITEM_TAG itemTag, bool selected, bool showLoading)
	{
		// Builds a fragment such as "&sonicrush_5km=1" for the item-select URL.
		string qry = "&" + itemTag.ToString() + "=" + (selected ? "1" : "0");
		MCSWWW www = new MCSWWW(BRANELORServerUtil.instance.getURL_item_select(qry));
		yield return StartCoroutine(BRANELORServerUtil.instance.coRequestWWW(www));
		// Local equip state changes only on an ok response. On failure nothing is updated.
		if (www.wwwStatus == MCSWWW.WWW_STATUS.ok)
		{
			if (selected)
			{
				GameProgressManager.GetInstance().setItemEquip(itemTag);
				// Equipping 5km unequips 2km, and equipping 2km unequips 1km. Each step is a
				// separate server request that is awaited before moving on.
				if (itemTag == EquipTag.ITEM_TAG.sonicrush_5km)
				{
					yield return StartCoroutine(coSelectItem(EquipTag.ITEM_TAG.sonicrush_2km, false, false));
				}
				else if (itemTag == EquipTag.ITEM_TAG.sonicrush_2km)
				{
					yield return StartCoroutine(coSelectItem(EquipTag.ITEM_TAG.sonicrush_1km, false, false));
				}
				doWarnNoticeOnce();
			}
			else
			{
				GameProgressManager.GetInstance().setItemUnequip(itemTag);
			}
		}			
	}

	public void onClickRanking()
	{
		StartCoroutine(coOnClickRanking());
	}
	/// <summary>
	/// The popup is closed only after its show coroutine finishes.
	/// </summary>
	IEnumerator coOnClickRanking()
	{
		RankingPopupPanelController box = BRANELORSysUtil.createUI<RankingPopupPanelController>("panel ranking popup");
		yield return StartCoroutine(box.show());
		box.close();
	}
}
