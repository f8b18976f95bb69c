/*
 * Replays the thumbnail's sprite animation from the start after a random wait of 0.8 to 2 seconds,
 * and draws a new wait after each replay.
 */
using UnityEngine;

public class OS_UI_Commander_thumb : MonoBehaviour {

	public UISprite commander_thumb;
	public UISpriteAnimation spriteAnimation;
	
    float elapsed;
    float interval;
    
	void setCommanderInfo(OS_PD_CommanderInfo ci) {

        // The commander's DB record, found by its id, supplies the face sprite name.
        OS_DB_Commander dbCommander = OS_CommanderDB.instance.getDB(ci.commander_id);
		commander_thumb.spriteName = dbCommander.faceSprite;

	}
		
	// Use this for initialization
	void Start () {
        interval = Random.Range(0.8f, 2.0f);
        elapsed = 0f;
	}

	// Update is called once per frame
	void Update () {
        elapsed += Time.deltaTime;
        
        // The timer resets to zero and a fresh random interval is chosen, so the replays do not
        // settle into a fixed rhythm.
        if (elapsed > interval) {
            spriteAnimation.ResetToBeginning();
            elapsed = 0f;
            interval = Random.Range(0.8f, 2.0f);
        }
	}
}
