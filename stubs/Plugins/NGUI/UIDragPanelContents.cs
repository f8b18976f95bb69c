// Stand-in for NGUI's UIDragPanelContents: lets dragging an item scroll its panel (old name); only referenced by type here.
using UnityEngine;

public class UIDragPanelContents : MonoBehaviour
{
}
