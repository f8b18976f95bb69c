/*
 * Animates one reel made of two stacked sprites. Each step moves the reel down slightly with
 * iTween. When the move completes, the top sprite is copied to the bottom, the reel snaps back to
 * its start height and a new random top sprite is picked, which gives a looping scroll. After
 * stop(), each step lasts 0.1 s longer than the one before. Once the step time reaches stopTime, a
 * final spring-eased step lands on goalIndex, the prize name is shown, and either the next wheel
 * is stopped or the spin box is told the spin is complete.
 */
using UnityEngine;
using System.Collections;

public class SpaceSpinWheelControl : MonoBehaviour {
	public float cellHeight = 289.0f;

	private float centerY;							// y position > 0 is top

	public UISprite cellTop;						
	public UISprite cellBottom;

	private int topSpriteNmIndexRnd;


	/// <summary>
	/// Indexed by prize index, so iconCount and goalIndex must stay below these six entries.
	/// </summary>
	private  string[]  spinicon_nm = new string[]   {"sh_space_success",
													 "sh_space_fail",
													 "sh_space_fail",
													 "sh_space_success",
													 "sh_space_fail",
													 "sh_space_success" };

	private bool	needStop;

	private float	spinStepTime;

	public  bool		hasSound = false;



	public SpinWheelControl nextWheel;
	private int	iconCount;
	public UIMCSSpaceSpinBox spinBox;
	private bool isLastStep;
	public float stopTime;
	public int goalIndex;
	public UILabel itemNm;

	void Start()
	{
		// Resting height that onSpinStep snaps back to after every step.
		centerY = gameObject.transform.localPosition.y;
        // Random picks use Random.Range(0, iconCount), whose integer upper bound is exclusive.
        iconCount = spinBox.prizeCount;
		setSprite (cellBottom,Random.Range(0,iconCount));

		itemNm.text = string.Empty;
	}
	public void setPrizeIndex(int n){

		goalIndex = n;
	}
	private void doSpin()
	{
		needStop = false;
		isLastStep = false;

		itemNm.text = string.Empty;
		spinStepTime = 0.1f;

		setSprite (cellBottom,Random.Range(0,iconCount));

		spin (spinStepTime);
	}
	
	private void spin(float time)
	{
		if(!isLastStep){
			topSpriteNmIndexRnd = Random.Range(0,iconCount);
		}else{
			topSpriteNmIndexRnd = goalIndex;
		}
		setSprite (cellTop, topSpriteNmIndexRnd);
		 
		if(!isLastStep){
			// Moves by cellHeight × 0.0025; with the default 289 that is about 0.72 local units
			// down.
			iTween.MoveBy(gameObject,iTween.Hash("y", 
		                                 -cellHeight * 0.0025f, 
		                                 "islocal",true,
		                                 "time",time,
		                                 "easetype", "linear", 
		                                 "oncompletetarget",gameObject,
		                                 "oncomplete","onSpinStep"));
		}else{
			// The last step takes 1.6 times as long; a step time of 0.5 s gives 0.8 s.
			iTween.MoveBy(gameObject,iTween.Hash("y", 
			                                     -cellHeight * 0.0025f, 
			                                     "islocal",true,
			                                     "time",time*1.6f,
			                                     "easetype", "spring", 
			                                     "oncompletetarget",gameObject,
			                                     "oncomplete","onSpinStep"));
		}
		if(hasSound){
			if(!isLastStep){
				AudioController.Play("slot_wheel");
			}else{
				AudioController.Play("slot_btn",0.7f,0,0);
			}
		}
	}

	private void onSpinStep()
	{

		setSprite (cellBottom, topSpriteNmIndexRnd);
		
		gameObject.transform.localPosition = new Vector3 (gameObject.transform.localPosition.x, centerY, gameObject.transform.localPosition.z);
		
		// Before stop() every step stays at 0.1 s. With stopTime 0.5, steps after stop() take 0.2,
		// 0.3 and 0.4 s, then a final step is made at 0.5 s. The next completion calls
		// onWheelStop.
		if(needStop)
		{
			spinStepTime += 0.1f;
		}
		
		// apply spin
		if(spinStepTime < stopTime)
		{
			spin(spinStepTime);
		}
		else if (!isLastStep)
		{
			isLastStep = true;
			spin(spinStepTime);
			// The stop sounds play 0.3 s after the final step begins.
			StartCoroutine(coStopSound());

		}
		else{
			onWheelStop();
		}
	}
	private void setSprite(UISprite sprite, int n)
	{

		sprite.spriteName = spinicon_nm[n].ToString();

        sprite.transform.localScale = new Vector3(cellHeight, cellHeight, 1);
      
		sprite.MakePixelPerfect ();
		
	}
	
	public void stop()
	{													
		// Only raises a flag; slowing starts at the next completed step.
		needStop = true;

	}

	private IEnumerator coStopSound(){

		yield return new WaitForSeconds(0.3f);

		AudioController.Play("slot_stop");
		AudioController.Play("slot_btn");
	}
	private void onWheelStop()
	{
        // The text key uses a two-digit index, so goalIndex 3 gives SPIN_SPACE_PRIZE_NM_03.
        itemNm.text = TextManager.GetText("SPIN_SPACE_PRIZE_NM_" + goalIndex.ToString("00"));
             
        // Stopping chains from wheel to wheel; only the last wheel reports completion to the spin
        // box.
        if (nextWheel != null)
		{
			nextWheel.stop();
		}
		else
		{
			spinBox.onCompleteSpin ();
		}
	}
}
