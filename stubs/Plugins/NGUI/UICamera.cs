// Stand-in for NGUI's UICamera: marks a camera that sends UI events; mainCamera is the first such camera.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    static readonly List<UICamera> list = new List<UICamera>();

    // The camera of the first enabled UICamera, or null when there is none.
    public static Camera mainCamera
    {
        get
        {
            list.RemoveAll(c => c == null); // destroyed without being disabled
            return list.Count > 0 ? list[0].GetComponent<Camera>() : null;
        }
    }

    protected void OnEnable()
    {
        list.Add(this);
    }

    protected void OnDisable()
    {
        list.Remove(this);
    }
}
