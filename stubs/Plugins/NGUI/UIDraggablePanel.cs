// Stand-in for NGUI's UIDraggablePanel: the old name of a scroll view; only referenced by type here.
using UnityEngine;

public class UIDraggablePanel : MonoBehaviour
{
}
