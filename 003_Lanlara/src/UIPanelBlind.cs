using UnityEngine;
using System.Collections;

public class UIPanelBlind : MonoBehaviour {
	
	public UILabel lblLevelName;

	/// <summary>
	/// The label stays blank for 1.2 s, then the level name is typed in at 6 characters per second.
	/// </summary>
	IEnumerator Start ()
	{
		lblLevelName.text = string.Empty;
		
		yield return new WaitForSeconds(1.2f);
		
		lblLevelName.text = OS_LevelResourceManager.instance.getActiveLevelName();
		
		TypewriterEffect t = lblLevelName.gameObject.AddComponent<TypewriterEffect>();
		t.charsPerSecond = 6;
	}

	public void open(){
		StartCoroutine(coOpen());
	}		
	

	/// <summary>
	/// Text is cleared one second after the open animation starts.
	/// </summary>
	IEnumerator coOpen(){
		GetComponent<Animator>().SetTrigger("open");
		yield return new WaitForSeconds(1);
		lblLevelName.text = string.Empty;
	}
}
