/*
 * Singleton that shakes its own localPosition with HOTween. New requests are ignored while a shake
 * runs, and the object snaps back to zero when the shake ends.
 */
using Holoville.HOTween;
using Holoville.HOTween.Core;
using DorroRix;
using UnityEngine;

public class BRANELOR_Shakable : MonoSingletonBase<BRANELOR_Shakable>
{
	private bool isShakingCamera;

	public void shakeCamera(float duration, Vector3 amount)
	{
		// Requests made during a shake are dropped rather than queued.
		if (this.isShakingCamera)
		{
			return;
		}
		HOTween.Shake(base.transform, duration, new TweenParms().Prop("localPosition", amount).OnComplete(new TweenDelegate.TweenCallback(this.OnDidShakeCamera)), 5f, 0.12f);
		this.isShakingCamera = true;
	}

	private void OnDidShakeCamera()
	{
		this.isShakingCamera = false;
		// Assumes the object rests at its parent's origin.
		base.transform.localPosition = Vector3.zero;
	}
}
