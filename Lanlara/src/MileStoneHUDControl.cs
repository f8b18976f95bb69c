/*
 * Fades a milestone HUD in and out by changing panelAlpha. It starts fully transparent with
 * panel1st inactive. coFadeInAnimation waits 0.5 s, then raises alpha at 2 per second, taking
 * about half a second. hideMileStoneHUD stops any running fade and lowers alpha back to zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MileStoneHUDControl : MonoBehaviour
{
	public UIPanel panelAlpha;

	public UILabel name;

	public UISlider progress;

	public KKProfileImgLoader imgLoader;

	public UISprite thumbDefault;

	public float checkInterval;

	private float elapsed;

	public int startScore;

	public int targetScore;

    private bool needUpdateProgress;

    public UIPanel panelInfo;

    public UIPanel panel1st;

	private void Start()
	{
        needUpdateProgress = false;
        NGUITools.SetActive(panel1st.gameObject, false);
        this.panelAlpha.alpha = 0f;
	}

	private void Update()
	{
		this.elapsed += Time.deltaTime;
		if (this.needUpdateProgress && this.elapsed > this.checkInterval)
		{
			this.elapsed = 0f;
		}
	}

	public void setNextTarget(int currentRank)
	{
	}

	private IEnumerator coFadeInAnimation()
	{
		yield return new WaitForSeconds(0.5f);
		while (this.panelAlpha.alpha < 1f)
		{
			this.panelAlpha.alpha += Time.deltaTime * 2f;
			yield return null;
		}
		yield break;
	}

	public void hideMileStoneHUD()
	{
		// StopCoroutine with a name stops only coroutines that were started with that same name.
		base.StopCoroutine("coHideMilestoneHUD");
		base.StopCoroutine("coFadeInAnimation");
		base.StartCoroutine("coHideMilestoneHUD");
	}

	private IEnumerator coHideMilestoneHUD()
	{
		while (this.panelAlpha.alpha > 0f)
		{
			// At 2 per second, fading out from full opacity takes about 0.5 s.
			this.panelAlpha.alpha -= Time.deltaTime * 2f;
			yield return null;
		}
		yield break;
	}
}
