/*
 * Replaces this object's children with a character preview prefab chosen by two-digit index, e.g.
 * 3 loads character_03. The prefab is placed at the parent's origin with unit scale and no
 * rotation.
 */
using System;
using UnityEngine;

public class BRANELOR_HomePlayerProp_Char : MonoBehaviour
{
	public void setPlayerProp(int charIndex)
	{
		foreach (Transform transform in base.transform)
		{
			// Destroy takes effect at the end of the frame, so the old children still exist during
			// this call.
			UnityEngine.Object.Destroy(transform.gameObject);
		}
		GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>((GameObject)Resources.Load("__Game/prefab/home character preview/character_" + charIndex.ToString("00")));
		BRANELORSysUtil.makeChild(gameObject, base.gameObject);
		gameObject.transform.localPosition = Vector3.zero;
		gameObject.transform.localScale = Vector3.one;
		gameObject.transform.localRotation = Quaternion.identity;
	}
}
