/*
 * A skill button that consumes its skill when clicked, with a level read from the chain group that
 * holds it, and then has every button in that group play the consume effect, raise OnSkillConsumed
 * and destroy itself. UISkillGroup calls drawChain when a chain grows; after a short delay the
 * chain sprite appears, and for chains longer than one the frames and sprites of every member are
 * tinted by chain level. Awake and clearChain hide all chain and consume visuals.
 */
using UnityEngine;
using System.Collections;

namespace DorroRix
{
public class UISkillBtn : MonoBehaviour {
	public OSSkillDB.SKILL_TYPE skillType;
	
	public UIPanel animChainActiveFrame;
	public UIPanel animChainActiveEffect;
	public UISpriteAnimation animConsume;
	
	public UIPanel panelBtn;
	public UIPanel spriteChain;
	
	public Color[] chainColors;
	
	/// <summary>
	/// Set on the first click and never reset, so each button can consume its skill only once.
	/// </summary>
	private bool consumed = false;
	public static event System.Action<UISkillBtn> OnSkillConsumed;


	
	void Awake(){
		animChainActiveFrame.gameObject.SetActive(false);
		animChainActiveEffect.gameObject.SetActive(false);
		animConsume.gameObject.SetActive(false);
		spriteChain.gameObject.SetActive(false);			
	}
	
	public void OnClickSkill(){
		if(!consumed)
		{
			consumed = true;
			print("OnClickSkill");
			// The group is read before consuming because its size becomes the chain level passed
			// to consumeSkill.
			UISkillChainGroup chainGroup = UISkillGroup.instance.getChainGroup(this);
			OSSkillManager.instance.consumeSkill(this, chainGroup.chainLevel());
			chainGroup.onSkillConsumed();
		}
	}
	
	public void effectConsumeSkill(){
		animConsume.gameObject.SetActive(true);
		if (OnSkillConsumed != null)
			OnSkillConsumed(this);
		
		StartCoroutine(coDestroy());
	}
	
	public void clearChain(){
		animChainActiveFrame.gameObject.SetActive(false);
		animChainActiveEffect.gameObject.SetActive(false);
		animConsume.gameObject.SetActive(false);
		spriteChain.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// The button panel is hidden 0.2 s after the consume effect starts, and the whole object is
	/// destroyed 0.25 s after that.
	/// </summary>
	IEnumerator coDestroy(){
		yield return new WaitForSeconds(0.2f);
		panelBtn.gameObject.SetActive(false);
		
		yield return new WaitForSeconds(0.25f);
		
		Destroy(gameObject);
	}

	public bool canChain(UISkillBtn next){
		// Buttons chain only when their skill types match.
		return this.skillType == next.skillType;
	}
	
	public void drawChain(){
		StartCoroutine(coDrawChain());
	}
	
	IEnumerator coDrawChain(){
		yield return new WaitForSeconds(0.2f);
		UISkillChainGroup group = UISkillGroup.instance.getChainGroup(this);
		
		spriteChain.gameObject.SetActive(true);
		
		// A lone button shows the plain chain sprite, and only groups of two or more get tinted.
		if(group != null && group.chainLevel() > 1)
		{
			var widgets = spriteChain.GetComponentsInChildren<UIWidget>();
			for (int j = 0; j < widgets.Length; j++)
			{
				var w = widgets[j];
				// Colours are picked by chain level minus one, so a chain of three buttons uses
				// chainColors[2].
				w.color = chainColors[group.chainLevel() - 1];
			}
			
			// Every member of the group is lit, not just this button, so each redraw leaves the
			// whole chain uniformly coloured.
			foreach (var item in group.skillBtns) 
			{
				item.animChainActiveFrame.gameObject.SetActive(true);
				var children = item.animChainActiveFrame.GetComponentsInChildren<UIWidget>();
				
				for (int i = 0; i < children.Length; i++)
				{
					var child = children[i];
					child.color = chainColors[group.chainLevel() - 1];
				}
				
				item.animChainActiveEffect.gameObject.SetActive(true);

			}
		}
	}
	
	public void setSkill(OSSkillDB.SKILL_TYPE sKILL_TYPE){
		OSSkillDB skillDB = OSSkillManager.instance.getSkillDB(sKILL_TYPE);
		skillType = skillDB.skill_type;
		
		// The button's normal sprite is swapped to the sprite name stored in the skill's database
		// entry.
		GetComponentInChildren<UIButton>().normalSprite = skillDB.skill_sprite_nm;
	}
}
}
