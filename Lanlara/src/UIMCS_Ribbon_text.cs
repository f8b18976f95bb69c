/*
 * Sets this object's UILabel to one entry of the ribbon_text list under Event_ribbon[dataKey].
 */
using UnityEngine;
using System.Collections;

public class UIMCS_Ribbon_text : MonoBehaviour {
	
	public string dataKey;
	private string subKey = "ribbon_text";
	public int index;
		
	// Use this for initialization
	void Start () {
		ArrayList texts = (GameProgressManager.GetInstance().Event_ribbon[dataKey] as Hashtable)[subKey] as ArrayList;
		// index is 1-based, so index 1 reads the first text.
		string text = texts[index-1] as string;
		this.GetComponent<UILabel>().text = text;
	}
}
