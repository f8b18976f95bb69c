// Stand-in for NGUI's UIImageButton: a button drawn with sprites; its clicks are handled by a UIButtonMessage beside it.
using UnityEngine;

public class UIImageButton : MonoBehaviour
{
}
