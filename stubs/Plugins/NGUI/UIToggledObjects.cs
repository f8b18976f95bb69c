// Stand-in for NGUI's UIToggledObjects: while its toggle is on the objects of activate are shown and those of deactivate hidden, the other way round while it is off.
using System.Collections.Generic;
using UnityEngine;

public class UIToggledObjects : MonoBehaviour
{
    public List<GameObject> activate = new List<GameObject>();
    public List<GameObject> deactivate = new List<GameObject>();

    void Awake()
    {
        GetComponent<UIToggle>().onChange.Add(new EventDelegate(Toggle));
    }

    public void Toggle()
    {
        if (!enabled) return;
        bool on = UIToggle.current.value;
        foreach (GameObject go in activate) go.SetActive(on);
        foreach (GameObject go in deactivate) go.SetActive(!on);
    }
}
