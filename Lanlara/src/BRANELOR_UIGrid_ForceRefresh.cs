/*
 * On its first Update, repositions the UIGrid on this object three times: twice in that frame and
 * once more on the following frame. Later Updates do nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BRANELOR_UIGrid_ForceRefresh : MonoBehaviour
{
	private bool repositioned;

	private void Start()
	{
	}

	private void Update()
	{
		if (!this.repositioned)
		{
			// The flag is set first, so the coroutine starts only once.
			this.repositioned = true;
			base.GetComponent<UIGrid>().Reposition();
			base.StartCoroutine(this.coUpdate());
		}
	}

	private IEnumerator coUpdate()
	{
		base.gameObject.SetActive(true);
		base.GetComponent<UIGrid>().Reposition();
		yield return null;
		base.gameObject.SetActive(true);
		base.GetComponent<UIGrid>().Reposition();
		yield break;
	}
}
