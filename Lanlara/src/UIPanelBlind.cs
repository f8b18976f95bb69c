using UnityEngine;
using System.Collections;

public class UIPanelBlind : MonoBehaviour {
	
	public UILabel lblLevelName;

	bool isNameShown;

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
		yield return new WaitForSeconds(lblLevelName.text.Length / 6f);
		isNameShown = true;
	}

	public void open(){
		StartCoroutine(coOpen());
	}		
	

	/// <summary>
	/// The blind opens once the level name has been typed; the text is cleared one second after
	/// the open animation starts.
	/// </summary>
	IEnumerator coOpen(){
		while (!isNameShown)
			yield return null;
		GetComponent<Animator>().SetTrigger("open");
		yield return new WaitForSeconds(1);
		lblLevelName.text = string.Empty;
	}
}
