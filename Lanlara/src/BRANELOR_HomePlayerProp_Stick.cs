/*
 * Replaces this object's children with a stick preview prefab chosen by two-digit index, e.g. 12
 * loads stick_12. The prefab is placed at the origin, scaled to 0.7, and given a fixed tilt of
 * 330, 180 and 340 degrees.
 */
using System;
using UnityEngine;

public class BRANELOR_HomePlayerProp_Stick : MonoBehaviour
{
	public void setPlayerProp(int activeIndex)
	{
		foreach (Transform transform in base.transform)
		{
			UnityEngine.Object.Destroy(transform.gameObject);
		}
		GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>((GameObject)Resources.Load("__Game/prefab/home character preview/stick_" + activeIndex.ToString("00")));
		BRANELORSysUtil.makeChild(gameObject, base.gameObject);
		gameObject.transform.localPosition = Vector3.zero;
		gameObject.transform.localScale = Vector3.one * 0.7f;
		gameObject.transform.localRotation = Quaternion.Euler(new Vector3(330f, 180f, 340f));
	}
}
