/*
 * Shows one ribbon image and its caption from the Event_ribbon entry at dataKey, or hides itself
 * when that image name is empty.
 */
using UnityEngine;
using System.Collections;

public class UIMCS_Ribbon_img : MonoBehaviour {
	
	public string dataKey;
	private string subKey = "ribbon_img";
	public int index;
	public UILabel lblText;
	
	// Use this for initialization
	void Start () {
		ArrayList img = (GameProgressManager.GetInstance().Event_ribbon[dataKey] as Hashtable)["ribbon_img"] as ArrayList;
		
		// The caption list key is subKey plus "_text", which makes "ribbon_img_text".
		ArrayList texts = (GameProgressManager.GetInstance().Event_ribbon[dataKey] as Hashtable)[subKey+"_text"] as ArrayList;
		
		// index is 1-based, so index 1 reads element 0 of both lists.
		string imgSpriteName = img[index-1] as string;
		
		string text = texts[index-1] as string;
		
		// An empty name hides the object, leaving the label text untouched.
		if(!imgSpriteName.Equals(string.Empty)) {
			this.GetComponent<UISprite>().spriteName = imgSpriteName;
			lblText.text = text;
		}else{
			this.gameObject.SetActive(false);
		}
	}
}
