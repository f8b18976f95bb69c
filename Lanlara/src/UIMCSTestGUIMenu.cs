using UnityEngine;

public class UIMCSTestGUIMenu : MonoBehaviour
{
	public Lanlara.Util.PlacementBase testPlacement1;
	public Lanlara.Util.PlacementBase testPlacement2;
	public Lanlara.Util.PlacementBase testPlacement3;
	private float rx, ry;
	private float native_width = 480, native_height = 800;
	private bool isPortrait = false;

	public Lanlara.Util.PlacementBase tapjoyVideoPlacement;
	public Lanlara.Util.PlacementBase tapjoyOfferwallPlacement;

	
	void Start ()
	{
		// The orientation result is overwritten right away, so the reference size is always the
		// landscape 800 x 480.
		isPortrait = Screen.orientation == ScreenOrientation.Portrait;
		isPortrait = false;
		if (!isPortrait){
			native_width = 800;
			native_height = 480;
		}
	}

	void OnGUI()
	{
	}
}
