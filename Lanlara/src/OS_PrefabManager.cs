/*
 * Spawns pooled prefabs by key. Awake registers each PrefabInfo from fx in a table, and genPrefab
 * plays the entry's sound, instantiates through ObjectPoolController and parents the result. NGUI
 * entries must have a parent; they are reset to unit scale at the parent's origin and can be
 * raised above other panels.
 */
using UnityEngine;
using System.Collections;


public class OS_PrefabManager : MonoBehaviour {
	public static OS_PrefabManager instance;
	public PrefabInfo[] fx;

	Hashtable pTable;
	// Use this for initialization
	void Awake() {
		instance = this;
		pTable = new Hashtable();
		foreach (PrefabInfo pInfo in fx) {
			// Hashtable.Add throws on a duplicate key, so each key in fx must be unique.
			pTable.Add(pInfo.key, pInfo);
		}
	}
	
	void Start () {
	}
	
	public GameObject genPrefab(string key, Vector3 pos) {
		// The key must be one registered in Awake.
		PrefabInfo pInfo = pTable[key] as PrefabInfo;
		if (!pInfo.fx_snd.Equals(string.Empty)) {
			AudioController.Play(pInfo.fx_snd);
		}
		if (pInfo.isGUI_Component) {
			if (pInfo.parent != null) {
				GameObject ret = ObjectPoolController.Instantiate(pInfo.prefab.gameObject, pos, Quaternion.identity);
				ret.transform.parent = pInfo.parent;
				ret.transform.localScale = Vector3.one;
				ret.transform.localPosition = Vector3.zero;
				if (pInfo.bringTopMost) {
					// Raises the new object's depths by 1000, then renormalizes the panel depths
					// under the object tagged TAG_GUI_ROOT_ANCHOR.
					NGUITools.AdjustDepth(ret, 1000);
					NGUITools.NormalizePanelDepths(GameObject.FindWithTag("TAG_GUI_ROOT_ANCHOR"));
				}
				return ret;
			} else {
				Debug.LogError("NGUI prefab shuould be created with parent");
				return null;
			}
		} else {
			GameObject ret = ObjectPoolController.Instantiate(pInfo.prefab.gameObject, pos, Quaternion.identity);
			if (pInfo.parent != null) {
				ret.transform.parent = pInfo.parent;
			}
			return ret;
		}
	}
}

[System.Serializable]
public class PrefabInfo {
	public string key;
	public PoolableObject prefab;			// 생성할 프리팹
	public Transform parent;			// 부모로 설정할 곳
	public string fx_snd;			// 재생할 사운드
	public bool isGUI_Component;	// NGUI 컴포넌트인지 체크 BLZ-145
	public bool bringTopMost;		// NGUI 가장 위로 체크 BLZ-145
}
