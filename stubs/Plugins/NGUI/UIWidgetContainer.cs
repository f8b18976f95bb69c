// Stand-in for NGUI's UIWidgetContainer: the common base of grids, tables, toggles and buttons.
using UnityEngine;

public class UIWidgetContainer : MonoBehaviour
{
}
