/*
 * Slides an object between an off-screen start point, taken from pos, and its placed position.
 * Start records the placed position and moves the object to the start. cutIn tweens it back to the
 * placed position. cutOut hides the text and tweens it out. Each move waits a random 0 to 0.3
 * seconds and lasts a random 0.2 to durationMax seconds.
 */
using UnityEngine;
using System.Collections;

public class LoadingSceneAnimation : MonoBehaviour {
    public enum DIR
    {
        up, down
    }
    public Vector3 originalPosition;
    public Vector3 startPosition;
    public DIR direction;
	public float kMoveOffset;
    public float durationMax;
    public float duration;
    public GameObject pos;
    public Transform textContainer;
	// Use this for initialization
	void Start () {
        originalPosition = transform.position;
        startPosition = pos.transform.position;
        transform.position = startPosition;
	}
    public void cutIn()
    {
        StartCoroutine(coCutIn());
    }
    public void cutOut()
    {
        StartCoroutine(coCutOut());
    }
    IEnumerator coCutIn()
    {
        yield return new WaitForSeconds(Random.Range(0, 0.3f));
        duration = Random.Range(0.2f, durationMax);
        // ignoretimescale keeps the slide running even when the game time scale is zero.
        iTween.MoveTo(gameObject, iTween.Hash("position", originalPosition, "time", duration, "easetype", "spring", "ignoretimescale", true));
    }
    IEnumerator coCutOut()
    {
        textContainer.gameObject.SetActive(false);

        yield return new WaitForSeconds(Random.Range(0, 0.3f));
        duration = Random.Range(0.2f, durationMax);
        iTween.MoveTo(gameObject, iTween.Hash("position", startPosition, "time", duration, "ignoretimescale", true));
    }
}
