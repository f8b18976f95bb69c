/*
 * Stores boolean user preferences through PlayerPrefsX under a fixed key prefix, and runs
 * coroutine dialogs that show message panels. Awake loads each preference declared in the
 * inspector. get and set work only for those declared keys. Each dialog creates a UIMCSMessageBox
 * by panel name, fills its text from TextManager, waits on its show coroutine and closes it. When
 * asked to pause, it sets Time.timeScale to 0 for the duration of the dialog.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;

[System.Serializable]
public class userpref
{
	public string key;
	public bool val;
}

//this is very simple manager of the user's preference
public class OS_PlayerCoachManager : MonoBehaviour {
	
	/// <summary>
	/// Prepended to every preference key in storage.
	/// </summary>
	private const string _OS_UP_Header = "DF_OS_USERPREF_";
	
	public static OS_PlayerCoachManager instance;
	
	public userpref[] userprefs;
	private Hashtable _userprefs;
	
	// Use this for initialization
	void Awake ()
	{
		instance = this;
		
		_userprefs = new Hashtable();
		
		foreach(userpref pref in userprefs)
		{
			// Duplicate keys throw here. Stored values replace the inspector's val.
			_userprefs.Add(pref.key, pref);
			pref.val = PlayerPrefsX.GetBool(_OS_UP_Header+pref.key);
		}
	}
	
	public bool getUserpref(string key)
	{
		// An undeclared key makes the as-cast null, so this throws NullReferenceException;
		// setUserpref behaves the same way.
		return (_userprefs[key] as userpref).val;
	}
	
	public void setUserpref(string key, bool val)
	{
		(_userprefs[key] as userpref).val = val;
		
		PlayerPrefsX.SetBool(_OS_UP_Header+key, val);
	}
	
	
	/// <summary>
	/// The paused path calls show() with no argument. The unpaused path passes 2.5f and leaves time
	/// running.
	/// </summary>
	public IEnumerator commDialogCommander(string text_key, bool pause, bool center)
	{
		UIMCSMessageBox m2 = BRANELORSysUtil.createUI<UIMCSMessageBox>(center? "Panel z Comm Commander (middle)" : "Panel z Comm Commander");
		m2.setText(string.Empty, TextManager.GetText(text_key), string.Empty, string.Empty);
		if(pause)
		{
			pauseGame();
			yield return StartCoroutine(m2.show());
			m2.close();
			// Sets timeScale to 1, not to whatever value it had before the pause.
			resumeGame();
		}else{
			yield return StartCoroutine(m2.show(2.5f));
			m2.close();
		}
	}
	
	public IEnumerator commDialogOperator(string text_key, OS_CommDialogOperator.OPERATOR_FACE face, bool pause, bool center)
	{
		UIMCSMessageBox m2 = BRANELORSysUtil.createUI<UIMCSMessageBox>(center? "Panel z Comm Oper (middle)" : "Panel z Comm Oper");
		m2.setText(string.Empty, TextManager.GetText(text_key), string.Empty, string.Empty);
		m2.GetComponent<OS_CommDialogOperator>().setFace(face);
		
		if(pause)
		{
			pauseGame();
			yield return StartCoroutine(m2.show());
			m2.close();
			resumeGame();
		}else{
			yield return StartCoroutine(m2.show(2.5f));
			m2.close();
		}
	}
	
	public IEnumerator instructionDialog(UIMCS_OpertorDialog.FACE_EXPRESSION faceEx, int dialog_index, string text_key)
	{
		// Defaults to pausing with no black block screen.
		yield return StartCoroutine(instructionDialog(faceEx, dialog_index, text_key, true, false));
	}
	
	public IEnumerator instructionDialog(UIMCS_OpertorDialog.FACE_EXPRESSION faceEx, int dialog_index, string text_key, bool pause, bool blackBlockScreen)
	{
		UIMCSMessageBox m2 = BRANELORSysUtil.createUI<UIMCSMessageBox>("Panel z Comm Operator");
		m2.GetComponent<UIMCS_OpertorDialog>().setFaceExpression(faceEx);
		m2.GetComponent<UIMCS_OpertorDialog>().setDialogIndex(dialog_index);
		m2.GetComponent<UIMCS_OpertorDialog>().setBlockSprite(blackBlockScreen);
		m2.setText(string.Empty, TextManager.GetText(text_key), string.Empty, string.Empty);
		
		if(pause)
		{
			pauseGame();
			yield return StartCoroutine(m2.show());
			m2.close();
			resumeGame();
		}else{
			// Both branches call show() the same way and differ only in pausing.
			yield return StartCoroutine(m2.show());
			m2.close();
		}
	}
	
	public IEnumerator commDialogCommander(string text_key, bool pause)
	{
		yield return StartCoroutine(commDialogCommander(text_key, pause, false));
	}
	
	public IEnumerator commDialogOperator(string text_key, OS_CommDialogOperator.OPERATOR_FACE face, bool pause)
	{
		yield return StartCoroutine(commDialogOperator(text_key, face, pause, false));
	}
	
	public void pauseGame()
	{
		Time.timeScale = 0;
	}
	
	public void resumeGame()
	{
		Time.timeScale = 1;
	}
}
