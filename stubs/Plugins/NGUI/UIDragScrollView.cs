// Stand-in for NGUI's UIDragScrollView: lets dragging an item scroll its scroll view; only referenced by type here.
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
}
