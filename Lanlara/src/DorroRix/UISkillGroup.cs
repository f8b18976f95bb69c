/*
 * Keeps the list of chain groups that the skill buttons and the skill panel query. Each new button
 * is placed after its left neighbour: it joins the neighbour's group when their skill types match
 * and that group holds fewer than three buttons, and otherwise it starts a new group.
 * UISkillChainGroup holds the buttons of one chain and reports their count as the chain level.
 * When consumed, it fires each member's effect and then removes itself from the shared list.
 */
using UnityEngine;
using System.Collections.Generic;

namespace DorroRix
{
public class UISkillGroup : MonoSingletonBase<UISkillGroup> {
	
	public List<UISkillChainGroup> groups;
	
	
	public void tryAddingToChain(UISkillBtn previous, UISkillBtn current){
		BRANELORSysUtil.p(" >> p:" + previous + " c:"+ current);
		
		// When there is no predecessor, for example in the first slot, the button always starts
		// its own group.
		if(previous == null && current != null){
			createNewGroup(current);
		}
		else if(previous != null && current != null){
			if(previous.canChain(current)){
				UISkillChainGroup group = getChainGroup(previous);
				
				if(group.isFull()){
					createNewGroup(current);
				}
				else{
					group.addSkillBtn(current);
					// All groups are redrawn, not just the one that grew, so that every chain's
					// visuals are refreshed.
					redrawChain();
				}
			}
			else{
				createNewGroup(current);
			}
		}
	}
	
	
	/// <summary>
	/// Each button's chain visuals are hidden before the groups are forgotten, so a rebuild starts
	/// from a blank display.
	/// </summary>
	public void clear(){
		
		foreach( UISkillChainGroup g in groups){
			foreach(UISkillBtn item in g.skillBtns){
				item.clearChain();
			}
		}
		
		groups.Clear();
	}
	
	void createNewGroup(UISkillBtn btn){
		UISkillChainGroup newGroup = new UISkillChainGroup();
		newGroup.addSkillBtn(btn);
		groups.Add(newGroup);
	}
	
	/// <summary>
	/// This is a linear search over all groups and returns null when the button belongs to none.
	/// </summary>
	public UISkillChainGroup getChainGroup(UISkillBtn btn){
		foreach(UISkillChainGroup g in groups){
			if(g.hasSkillBtnInGroup(btn))
				return g;
		}
		
		return null;
	}
	
	void redrawChain(){
		foreach(UISkillChainGroup g in groups){
			g.redrawChain();
		}
	}
	
	/// <summary>
	/// Only the group's entry is dropped here, because its buttons destroy themselves through their
	/// own coroutines.
	/// </summary>
	public void onSkillConsumed(UISkillChainGroup chainGroup){
		
		groups.Remove(chainGroup);
		
	}
	
}


[System.Serializable]
public class UISkillChainGroup{
	public List<UISkillBtn> skillBtns;
	/// <summary>
	/// This cap of three is what isFull tests and what limits chain levels to 1 through 3.
	/// </summary>
	static int maxSkillNumInChain = 3;
	
	public bool isFull(){
		return skillBtns.Count >= maxSkillNumInChain;
	}
	
	public bool hasSkillBtnInGroup(UISkillBtn btn){
		return skillBtns.Contains(btn);
	}	
	
	public void addSkillBtn(UISkillBtn btn){
		// The list is created lazily so that a group built with new starts empty and fills on its
		// first add.
		if( skillBtns == null)
			skillBtns = new List<UISkillBtn>();

		skillBtns.Add(btn);
	}
	
	public void redrawChain(){
		// The loop stops before the last button, so a chain of three calls drawChain on the first
		// two only. Each of those calls lights the whole group anyway.
		for (int i = 0; i < skillBtns.Count - 1; i++)
		{
			skillBtns[i].drawChain();
		}
			
	}
	
	public int chainLevel(){
		return skillBtns.Count;
	}
	
	public void onSkillConsumed(){
		for (int i = 0; i < skillBtns.Count; i++)
		{
			skillBtns[i].effectConsumeSkill();
		}
		
		UISkillGroup.instance.onSkillConsumed(this);
			
	}	
}
	
}
