/*
 * Shows a card of supply box items, one child panel per item, collected in Awake. SetInfo fills
 * the panels and hides the unused ones. The showPicked coroutine then hides the filled panels,
 * plays a flip animation and reveals each panel in turn with a shrinking scale tween and a sound.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class SupplyBoxCardPanel : MonoBehaviour {
	public UIMCS_SupplyBoxItemPanel[] itemPanels;
	public List<SupplyBoxItem> items;
	public UITable table;
	public GameObject frontSide;
	
	private void Awake(){
		itemPanels = GetComponentsInChildren<UIMCS_SupplyBoxItemPanel>();
	}
	
	public void SetInfo(List<SupplyBoxItem> items){
		this.items = items;
		for(int i=0; i<items.Count; i++){
			itemPanels[i].setInfo(this.items[i]);
		}

		// Counts down from index 2 to items.Count; with one item, panels 2 and 1 are hidden.
		for(int i=2;i>items.Count-1;i--){
			itemPanels[i].gameObject.SetActive(false);
		}
		table.Reposition();
	}
	
	void Start () {
		
	}
	
	public IEnumerator showPicked(){
		
		table.Reposition();
		yield return null;
		for(int i=0;i<items.Count;i++){
			itemPanels[i].gameObject.SetActive(false);
		}
		
		GetComponentInChildren<Animator>().SetTrigger("show_flip");
		yield return new WaitForSeconds(0.5f);
		for(int i=0;i<items.Count;i++){
			itemPanels[i].gameObject.SetActive(true);
			// From tweens the scale from (2,2,0) down to the panel's current scale.
			HOTween.From(itemPanels[i].transform, 0.75f, new TweenParms().Prop("localScale", new Vector3(2,2,0)).Ease(EaseType.EaseOutQuad));
			
			AudioController.Play("sfx_commander_picked_alert_popup");
			// No pause follows the last item.
			if(i<items.Count-1){
				yield return new WaitForSeconds(0.75f);
			}
		}
		
		yield return null;
	}

	public void bringForntTopMost(){
		var root = GameObject.FindGameObjectWithTag("TAG_GUI_ROOT_ANCHOR").transform;
		// Raises frontSide's depth by 1000, then renumbers the panel depths under the GUI root.
		NGUITools.AdjustDepth(frontSide, 1000);
		NGUITools.NormalizePanelDepths(root.gameObject);
	}
	
	public void showUnpicked(){
		AudioController.Play("sfx_whip");
		table.Reposition();
		GetComponentInChildren<Animator>().SetTrigger("show_unchosen");
	}
}
