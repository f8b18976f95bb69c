/*
 * Singleton that checks the mailbox count about once a second. It shows the count label and the
 * new-message panel only while mail is waiting. setNewMail separately starts or stops an iTween
 * attention effect.
 */
using UnityEngine;

public class MessageCountControl : MonoBehaviour
{
	public UILabel lblCount;

	public UIPanel panelShowNewMessageOnly;

	public static MessageCountControl instance;

	public iTweenEvent tween;

	public bool isPlaying;

	/// <summary>
	/// Starts at infinity, so the first Update checks the mailbox immediately.
	/// </summary>
	private float elapsed = float.PositiveInfinity;

	private float checkInterval = 1f;

	private void Awake()
	{
		MessageCountControl.instance = this;
	}

	private void Start()
	{
		this.isPlaying = false;
	}

	private void Update()
	{
		this.elapsed += Time.deltaTime;
		if (this.elapsed > this.checkInterval)
		{
			int count = RemoteLevelLoadManager.instance.Mailbox.Count;
			if (count > 0)
			{
				this.lblCount.text = count.ToString();
				this.lblCount.gameObject.SetActive(true);
				this.panelShowNewMessageOnly.gameObject.SetActive(true);
			}
			else
			{
				this.lblCount.text = count.ToString();
				this.lblCount.gameObject.SetActive(false);
				this.panelShowNewMessageOnly.gameObject.SetActive(false);
			}
			this.elapsed = 0f;
		}
	}

	public void setNewMail(bool newMail)
	{
		if (newMail)
		{
			// isPlaying prevents restarts. Calls made while the tween object is inactive are
			// ignored and leave isPlaying unchanged.
			if (!this.isPlaying && this.tween != null && this.tween.gameObject.activeInHierarchy)
			{
				this.isPlaying = true;
				this.tween.Play();
			}
		}
		else if (this.isPlaying && this.tween != null && this.tween.gameObject.activeInHierarchy)
		{
			this.isPlaying = false;
			this.tween.Stop();
			// Puts the tweened object back at its local origin after stopping.
			this.tween.gameObject.transform.localPosition = Vector3.zero;
		}
	}
}
