/*
 * Animates one reel of a prize spin. Each step puts a new icon on cellTop and slides the reel down
 * with iTween. When the slide completes, the icon is copied to cellBottom and the reel snaps back
 * to centerY, so it seems to scroll forever. After stop() each step lasts 0.1 s longer, and once
 * the step time reaches stopTime a final spring-eased step lands on the goal icon. The stopped
 * wheel then shows the prize name and either stops nextWheel, chaining the reels, or reports
 * completion to spinBox.
 */
using UnityEngine;
using System.Collections;

public class SpinWheelControl : MonoBehaviour {
	// general
	public float cellHeight;
	public float iconWidth;
	float centerY;

	public UISprite cellTop;
	public UISprite cellBottom;

	int topSpriteNmIndexRnd;

	string[] spinicon_nm = new string[] {"BK_GUI_coin_02","BK_GUI_coin_03","BK_GUI_coin_04","BK_GUI_coin_05",
												"BK_GUI_item_04","BK_GUI_item_05","BK_GUI_item_06","BK_GUI_item_07"
															 };
	bool needStop = false;

	float spinStepTime;

	public bool hasSound;

	public SpinWheelControl nextWheel;

	int iconCount;

	public UIMCSSpinBox spinBox;

	bool isLastStep = false;

	public float stopTime;

	public int goalIndex;
	public UILabel itemNm;

	// Use this for initialization
	void Start () {
		centerY = this.transform.localPosition.y;
		iconCount = spinBox.prizeCount;
		setSprite(cellBottom, Random.Range(0, iconCount));
		itemNm.text = string.Empty;

	}

	public void setPrizeIndex(int n) {
		goalIndex = n;
	}

	void doSpin() {
		needStop = false;
		isLastStep = false;
		itemNm.text = string.Empty;
		spinStepTime = 0.1f;
		setSprite(cellBottom, Random.Range(0, iconCount));
		spin(spinStepTime);
	}

	void spin(float time) {
		if (!isLastStep) {
			topSpriteNmIndexRnd = Random.Range(0, iconCount);
		} else {
			// goalIndex is used as 1-based here, so a goalIndex of 3 shows spinicon_nm[2].
			topSpriteNmIndexRnd = goalIndex - 1;
		}

		setSprite(cellTop, topSpriteNmIndexRnd);

		if (!isLastStep) {
			iTween.MoveBy(gameObject, iTween.Hash("y", -cellHeight * 0.0025f, "islocal", true, "time", time, "easetype", "linear", "oncompletetarget", gameObject, "oncomplete", "onSpinStep"));
		} else {
			iTween.MoveBy(gameObject, iTween.Hash("y", -cellHeight * 0.0025f, "islocal", true, "time", time * 1.6f, "easetype", "spring", "oncompletetarget", gameObject, "oncomplete", "onSpinStep"));
		}

		if (hasSound) {
			if (!isLastStep) {
				AudioController.Play("slot_wheel");
			} else {
				AudioController.Play("slot_btn", 0.7f, 0.0f, 0.0f);
			}
		}
	}


	void onSpinStep() {
		setSprite(cellBottom, topSpriteNmIndexRnd);
		
		gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x,  centerY, gameObject.transform.localPosition.z);
		
		if (needStop) {
			// Example: with stopTime 0.5, steps after stop() take about 0.2, 0.3 and 0.4 s. Then
			// the 0.5 step fails the check below and starts the final step.
			spinStepTime += 0.1f;
		}

		if (spinStepTime < stopTime) {
			spin(spinStepTime);
		} else {
			if (!isLastStep) {
				isLastStep = true;
				spin(spinStepTime);
				StartCoroutine(coStopSound()); 
			} else {
				onWheelStop();
			}
		}
	}

	void setSprite(UISprite sprite, int n) {
		sprite.spriteName = spinicon_nm[n].ToString();
		sprite.transform.localScale = new Vector3(iconWidth, iconWidth, 1.0f);
	}

	public void stop() {
		needStop = true;
	}

	IEnumerator coStopSound() {
		yield return new WaitForSeconds(0.3f);
		AudioController.Play("slot_stop");
		AudioController.Play("slot_btn");
	}
	void onWheelStop() {
		// The text key zero-pads goalIndex to two digits, so 7 gives SPIN_PRIZE_NM_07.
		itemNm.text = TextManager.GetText("SPIN_PRIZE_NM_" + goalIndex.ToString("00"));
		if (nextWheel != null)
			nextWheel.stop();
		else
			spinBox.onCompleteSpin();

	}

}
