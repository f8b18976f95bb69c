/*
 * Draws a debug button that calls OS_GameController.forceClear.
 */
using UnityEngine;
using System.Text;

public class OS_DEV_GUI : MonoBehaviour {
	
	/// <summary>
	/// Design resolution. OnGUI scales every rect by the ratio computed once in Start, so on a
	/// 1600x960 screen the button at (10, 200) lands at (20, 400).
	/// </summary>
	private float native_width = 800f;
	private float native_height = 480f;
	private float rx;
	private float ry;
	
	public bool showPlayTime;
	private StringBuilder playTime;
	private StringBuilder speed;
	private StringBuilder exp;
	
	void Start () {
		rx = Screen.width / native_width;
		ry = Screen.height / native_height;
		playTime = new StringBuilder(); 
		speed = new StringBuilder();
		exp = new StringBuilder();
	}
	
	void OnGUI() {
		GUI.matrix = Matrix4x4.TRS(new Vector3(0, 0, 0), Quaternion.identity, new Vector3(rx, ry, 1));
		
		if (GUI.Button(new Rect(10, 200, 120, 40), "Clear Immediately"))
		{
			OS_GameController.instance.forceClear();
			
			return;
		}
	}
}
