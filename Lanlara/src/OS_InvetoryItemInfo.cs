/*
 * Serializable record holding an item identifier, a count and a time value.
 */
using UnityEngine;
using System;

[Serializable]
public class OS_InvetoryItemInfo {
	public string item_id;
	public int cnt;
	public double time;
}
