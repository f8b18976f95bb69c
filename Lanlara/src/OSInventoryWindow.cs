/*
 * Builds the inventory grid once, on Start. It adds one cell, cloned from the prefab, for each
 * entry in the player's item dictionary, then adds dummyCnt empty cells. Each cell goes under the
 * child UITable, which is repositioned after every add.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class OSInventoryWindow : MonoBehaviour {

	UITable table;
	public int dummyCnt;
	public OSCellInventoryItem cellPrefab;

	// Use this for initialization
	void Start () {
		// The table must be found before updateContents, since every cell is parented to it.
		table = GetComponentInChildren<UITable>();
		updateContents();
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	void updateContents()
	{
		StartCoroutine( coFillGrid() );
	}

	/// <summary>
	/// The coroutine never yields before its end, so the grid is filled within the StartCoroutine
	/// call. Cells are never removed, so a second run appends to the existing ones.
	/// </summary>
	IEnumerator coFillGrid()
	{
		foreach( KeyValuePair<string, OS_InvetoryItemInfo> entry in OS_PlayerData.instance.items )
		{
			OS_InvetoryItemInfo itemInfo = entry.Value;

			GameObject tObj = NGUITools.AddChild( table.gameObject, cellPrefab.gameObject );
			tObj.SetActive(true);
			tObj.GetComponent<OSCellInventoryItem>().setInventoryInfo( itemInfo );
			table.Reposition();
		}

		for( int i=0 ;i < dummyCnt; i++ )
		{
			GameObject tObj = NGUITools.AddChild( table.gameObject, cellPrefab.gameObject );
			tObj.SetActive(true);
			tObj.GetComponent<OSCellInventoryItem>().setInventoryInfo( null );
			table.Reposition();
		}

		yield break;
	}
}
