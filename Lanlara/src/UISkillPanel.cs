/*
 * Spawns skill buttons on a timer into a fixed row of slots. Each new button is tweened from a
 * spawn point to the first empty slot and chained to its left neighbour through UISkillGroup. When
 * a button is consumed, its slot is cleared, and coReposition shifts later buttons left and then
 * rebuilds every chain from the new slot order. Generation runs only while isRunning is set, and
 * game end calls Deactivate, which stops it and disables the buttons already on screen. In VS mode
 * the panel switches itself off at Start.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using DorroRix;

public class UISkillPanel : MonoSingletonBase<UISkillPanel> {

	public float skillGenRateBase = 1;
	
	public UITable table;
	
	public UISkillBtn skillBtnPrefab;
	public UIPanel panelBtns;
	
	public Transform ePos;
	public Transform sPos;
	
	public int skillMaxCount = 5;
	
	/// <summary>
	/// Slot i maps to table child i, and null marks an empty slot. The array is sized to
	/// skillMaxCount in Start.
	/// </summary>
	public UISkillBtn[] slots;
	
	public float genTimeBase;
	public float genTimeRandomMin;
	public float gentTimeRandomMax;
	
	private UISkillGroup skillGroup;
	
	public string sfxGenSkill;
	
	private bool isRunning;
	
	/// <summary>
	/// This is the wait, in seconds, before the next spawn, and elapsed counts up toward it.
	/// </summary>
	private float nextGenTime;
	
	private float elapsed;

	void OnEnable(){
		UISkillBtn.OnSkillConsumed += HandleOnSkillConsumed;
		OS_GameController.OnGameEnded += OS_GameController_OnGameEnded;
	}

	void OS_GameController_OnGameEnded ()
	{
		Deactivate();
	}
	
	void HandleOnSkillConsumed (UISkillBtn obj)
	{
		// Only the first slot holding the button is cleared, and the button destroys itself.
		for (int i = 0; i < slots.Length; i++)
		{
			if(slots[i] == obj)
			{
				slots[i] = null;
				break;
			}
		}
		
		// Consuming a chain fires this once per button, so one reposition coroutine starts per
		// consumed button.
		StartCoroutine(coReposition());
	}

	void OnDisable(){
		UISkillBtn.OnSkillConsumed -= HandleOnSkillConsumed;
		OS_GameController.OnGameEnded -= OS_GameController_OnGameEnded;
	}

	// Use this for initialization
	void Awake () {
		base.Awake();
		skillGroup = GetComponent<UISkillGroup>();
		Activate();
	}
	
	public void Activate(){
		isRunning = true;
	}
	
	public void Shutdown(){
		gameObject.SetActive(false);
	}
	public void Deactivate(){
		isRunning = false;
		
		foreach(UISkillBtn btn in panelBtns.GetComponentsInChildren<UISkillBtn>()){
			// Buttons stay on screen but stop responding to clicks.
			btn.GetComponent<UIButton>().isEnabled = false;
		}
	}
	
	// Use this for initialization
	void Start () {
		
		if(OS_GameController.instance.isVSMode)
		{
			// Returning here skips slot setup entirely, so the panel never spawns in VS mode.
			this.gameObject.SetActive(false);
			return;
		}
		
		
		// The table's first child is the template. With skillMaxCount 5, four clones are added,
		// giving five slot positions that line up with the slots array.
		GameObject orignal = table.transform.GetChild(0).gameObject;

		for(int i =0; i < skillMaxCount - 1; i++)
		{
			GameObject clone = Instantiate(orignal) as GameObject;
			clone.transform.parent = table.transform;
			clone.transform.localScale = Vector3.one;
		}
		
		slots = new UISkillBtn[skillMaxCount];
		table.Reposition();
		
		table.GetComponent<UI_CenterChildren>().repositionNow = true;
		
		// Only this first wait is multiplied by skillGenRateBase. With genTimeBase 3, a rate of 1
		// and a random range from 0 to 2, it falls between 3 and 5 s.
		nextGenTime = (genTimeBase * skillGenRateBase) + Random.Range(genTimeRandomMin, gentTimeRandomMax);
	}
	
	// Update is called once per frame
	void Update () {
		if(isRunning)
		{
			elapsed += Time.deltaTime;
			if (elapsed > nextGenTime)
			{
				// Elapsed time is zeroed, so any overshoot past nextGenTime is dropped. The timer
				// also resets when genSkill skips because every slot is full.
				elapsed = 0;
				nextGenTime = genTimeBase + Random.Range(genTimeRandomMin, gentTimeRandomMax);
				genSkill();
			}
		}
	}
	
	public void tutorialGenSkill(){
		genSkill(true);
	}
	
	public void tutorialConsumeSkill(){
		// This takes the first UISkillBtn found under the panel.
		UISkillBtn tobeConsumed = GetComponentInChildren<UISkillBtn>();
		tobeConsumed.OnClickSkill();
	}
	
	void genSkill(bool disableBtnAtCreation = false){
			
		if(!isSlotFull())
		{
			DorroRix.UISkillBtn newBtn = BRANELORSysUtil.instantiateUIPrefab<DorroRix.UISkillBtn>( this.panelBtns.transform, skillBtnPrefab.gameObject,  getGenPosition());
			newBtn.setSkill(OSSkillManager.instance.pickSkill());
			
			if(disableBtnAtCreation)
			{
				// Turning off the collider leaves the tutorial button unclickable, so
				// tutorialConsumeSkill can trigger it from code.
				newBtn.GetComponentInChildren<BoxCollider>().enabled = false;
			}
			
			// The destination is read before fillSlot, so both pick the same first empty index.
			Vector3 destination = getDestinationPosition();
			
			HOTween.To(newBtn.transform, 0.2f, new TweenParms().Prop("position", destination).Ease(EaseType.EaseOutBack));
			
			
			fillSlot(newBtn);
			
			addToChainGroup(newBtn);
			
			AudioController.Play(sfxGenSkill);
		}

	}
	
	Vector3 getGenPosition(){
		// The spawn point takes its x from sPos, its y from ePos and a z of 0.
		return new Vector3(sPos.position.x, ePos.position.y, 0);
	}
	
	Vector3 getDestinationPosition(){
		// This returns -1 when every slot is full, but genSkill checks isSlotFull first.
		int emptyIndex = getEmptySlotIndex();
		
		Transform destinationTransform = table.transform.GetChild(emptyIndex);
		
		return destinationTransform.position;
	}
	
	void fillSlot(UISkillBtn btn){
		for ( int i =0; i < slots.Length; i++){
			if(slots[i] == null)
			{
				slots[i] = btn;
				break;
			}
		}
	}
	
	void addToChainGroup(UISkillBtn btn){
		// The predecessor is the button in the slot to the left. Slot 0 passes null, which always
		// starts a new group.
		for ( int i =0; i < slots.Length; i++){
			if(slots[i] == btn)
			{
				if(i == 0){
					skillGroup.tryAddingToChain(null, btn);
				}
				else
				{
					skillGroup.tryAddingToChain(slots[i-1], btn);
				}
				break;
			}
		}
	}
	
	void refreshChain(){

		// Groups are rebuilt left to right, so each button's neighbour is already grouped when the
		// button is added.
		skillGroup.clear();
		
		for ( int i =0; i < slots.Length; i++){
			if(slots[i] != null){
				addToChainGroup(slots[i]);
			}
		}
	}
	
	int getEmptySlotIndex(){
		for ( int i =0; i < slots.Length; i++){
		
			if(slots[i] == null)
			{
				return i;
			}
		}
		
		return -1;
	}

	
	bool isSlotFull(){
		return getEmptySlotIndex() == -1;
	}
	
	IEnumerator coReposition(){
		// Waiting one frame lets every button consumed in the same frame clear its slot before any
		// shifting starts.
		yield return null;
		
		// Each pass moves a button at most one slot left. For example, [null, B, null, C] becomes
		// [B, null, C, null], and later coroutines close any remaining gaps.
		for ( int i =1; i < slots.Length; i++){
			
			if(slots[i] != null && slots[i-1] == null)
			{
				
				slots[i-1] = slots[i];			
				slots[i] = null;
				
				Vector3 toPos = table.transform.GetChild(i-1).position;
				
				HOTween.To(slots[i-1].transform, 0.2f, new TweenParms().Prop("position", toPos).Ease(EaseType.EaseOutBack));
				
				// Yielding after each move staggers the tweens one frame apart.
				yield return null;
			}
		}
		
		// Chains are recomputed because the buttons' left neighbours have changed.
		refreshChain();
	}
	
}
