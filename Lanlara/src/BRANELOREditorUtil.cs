#pragma warning disable 219

using UnityEngine;


using DorroRix;


public class BRANELOREditorUtil : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}


    public static void deleteChilds(Transform parent)
    {
        // Walks backwards so destroying a child never shifts the indices still to be visited.
        for (int i = parent.childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(parent.GetChild(i).gameObject);
        }
    }
}
