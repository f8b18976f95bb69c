// Stand-in for NGUI's UIGrid: lays its children out in cells of cellWidth x cellHeight, maxPerLine to a line.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : UIWidgetContainer
{
    public enum Arrangement
    {
        Horizontal,
        Vertical,
    }

    // Horizontal: cells fill a row left to right, then the next row down; Vertical: a column top to bottom, then the next column.
    public Arrangement arrangement = Arrangement.Horizontal;
    // Cells on a line before starting the next one; 0 means a single line.
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    // Children are placed in the order of their names.
    public bool sorted;
    // Inactive children take no cell.
    public bool hideInactive = true;

    void Start()
    {
        Reposition();
    }

    // Sets each child's local position to its cell (keeping its z).
    public void Reposition()
    {
        List<Transform> children = new List<Transform>();
        Transform t = transform;
        for (int i = 0; i < t.childCount; ++i)
        {
            Transform child = t.GetChild(i);
            if (hideInactive && !child.gameObject.activeSelf) continue;
            children.Add(child);
        }
        if (sorted) children.Sort((a, b) => string.CompareOrdinal(a.name, b.name));

        int x = 0;
        int y = 0;
        foreach (Transform child in children)
        {
            float z = child.localPosition.z;
            child.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * x, -cellHeight * y, z)
                : new Vector3(cellWidth * y, -cellHeight * x, z);

            if (++x >= maxPerLine && maxPerLine > 0)
            {
                x = 0;
                ++y;
            }
        }
    }
}
