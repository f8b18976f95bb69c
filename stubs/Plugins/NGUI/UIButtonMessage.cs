// Stand-in for NGUI's UIButtonMessage: on a click sends functionName to target (or its own object) with SendMessage.
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
    public GameObject target;
    public string functionName;

    // Unity message sent by the UI camera (or a test) when the object is clicked; ignored while disabled.
    void OnClick()
    {
        if (!enabled || string.IsNullOrEmpty(functionName)) return;
        GameObject receiver = target != null ? target : gameObject;
        receiver.SendMessage(functionName, SendMessageOptions.DontRequireReceiver);
    }
}
