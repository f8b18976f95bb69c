/*
 * Hides the characters at Start. After delay seconds with autoPlay on, or whenever play() is
 * called, it shows them one at a time, 0.1 s apart, each sliding in with a spring tween. Once more
 * than destroy seconds have passed since an automatic start, the characters are deactivated again
 * every frame.
 */
using System.Collections;
using UnityEngine;

public class BRANELOR_CharactersAnimationPanel : MonoBehaviour
{
	public Transform[] characters;

	public float delay;

	public float destroy;

	public string direction;

	public float amount;

	public bool autoPlay;

	private float elapsed;

	private bool fired;

	private float firedTime;

	private void Start()
	{
		this.fired = false;
		this.elapsed = 0f;
		Transform[] array = this.characters;
		for (int i = 0; i < array.Length; i++)
		{
			Transform transform = array[i];
			transform.gameObject.SetActive(false);
		}
	}

	private void Update()
	{
		this.elapsed += Time.deltaTime;
		if (this.autoPlay && !this.fired && this.elapsed > this.delay)
		{
			this.fired = true;
			this.firedTime = 0f;
			base.StartCoroutine(this.doAnimation());
		}
		if (this.fired)
		{
			this.firedTime += Time.deltaTime;
		}
		// firedTime stays 0 until fired is set, so with a positive destroy nothing is hidden
		// before the animation starts.
		if (this.firedTime - this.destroy > 0f)
		{
			Transform[] array = this.characters;
			for (int i = 0; i < array.Length; i++)
			{
				Transform transform = array[i];
				transform.gameObject.SetActive(false);
			}
		}
	}

	private IEnumerator doAnimation()
	{
		// Setting fired here means play() also starts the destroy timer and stops autoPlay from
		// starting a second run.
		this.fired = true;
		Transform[] array = this.characters;
		for (int i = 0; i < array.Length; i++)
		{
			Transform c = array[i];
			c.gameObject.SetActive(true);
			// direction is used as an iTween hash key with amount as its value. MoveFrom tweens
			// from that value to the current position over 0.3 s.
			iTween.MoveFrom(c.gameObject, iTween.Hash(new object[]
			{
				this.direction,
				this.amount,
				"time",
				0.3f,
				"easetype",
				"spring"
			}));
			yield return new WaitForSeconds(0.1f);
		}
		yield break;
	}

	public void play()
	{
		base.StartCoroutine(this.doAnimation());
	}
}
