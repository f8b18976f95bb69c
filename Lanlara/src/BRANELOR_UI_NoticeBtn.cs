/*
 * openNoticeListPopup creates the notice list popup, waits for its show coroutine to finish, then
 * closes it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BRANELOR_UI_NoticeBtn : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}

	private IEnumerator openNoticeListPopup()
	{
        NoticeListPopupPanelController box = BRANELORSysUtil.createUI<NoticeListPopupPanelController>("panel notice list popup");
        yield return StartCoroutine(box.show());
        box.close();
		yield break;
	}
}
