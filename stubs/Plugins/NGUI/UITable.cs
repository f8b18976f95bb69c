// Stand-in for NGUI's UITable: lays its children out in rows of `columns` cells, each sized by the widgets it holds, with padding around each.
using System.Collections.Generic;
using UnityEngine;

public class UITable : UIWidgetContainer
{
    // Cells on a row before starting the next one; 0 means a single row.
    public int columns;
    // Space left on each side of a cell.
    public Vector2 padding;
    // Children are placed in the order of their names.
    public bool sorted;
    // Inactive children take no cell.
    public bool hideInactive = true;

    void Start()
    {
        Reposition();
    }

    // Sets each child's local position (keeping its z): rows go down, cells go right; a column is as
    // wide as its widest cell, a row as tall as its tallest.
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
        if (children.Count == 0) return;

        int cols = columns > 0 ? columns : children.Count;
        int rows = (children.Count + cols - 1) / cols;
        float[][] bounds = new float[children.Count][];
        float[] colWidth = new float[cols];
        float[] rowHeight = new float[rows];
        for (int i = 0; i < children.Count; ++i)
        {
            bounds[i] = BoundsOf(children[i]);
            colWidth[i % cols] = Mathf.Max(colWidth[i % cols], bounds[i][1] - bounds[i][0]);
            rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], bounds[i][3] - bounds[i][2]);
        }

        float top = 0f;
        for (int row = 0; row < rows; ++row)
        {
            float left = 0f;
            for (int col = 0; col < cols && row * cols + col < children.Count; ++col)
            {
                int i = row * cols + col;
                Transform child = children[i];
                float x = left + padding.x - bounds[i][0];
                float y = -(top + padding.y) - bounds[i][3];
                child.localPosition = new Vector3(x, y, child.localPosition.z);
                left += colWidth[col] + padding.x * 2f;
            }
            top += rowHeight[row] + padding.y * 2f;
        }
    }

    // { xMin, xMax, yMin, yMax } of what the child's active widgets cover, around the child's own
    // position and in the table's units (each widget's centre taken through the transforms between).
    static float[] BoundsOf(Transform child)
    {
        float[] b = null;
        foreach (UIWidget w in child.GetComponentsInChildren<UIWidget>())
        {
            Vector3 center = Vector3.zero;
            Vector3 scale = Vector3.one;
            for (Transform node = w.transform; node != child; node = node.parent)
            {
                center = node.localPosition + Vector3.Scale(center, node.localScale);
                scale = Vector3.Scale(scale, node.localScale);
            }
            center = Vector3.Scale(center, child.localScale);
            scale = Vector3.Scale(scale, child.localScale);
            float halfW = w.width * 0.5f * System.Math.Abs(scale.x);
            float halfH = w.height * 0.5f * System.Math.Abs(scale.y);
            if (b == null)
            {
                b = new float[] { center.x - halfW, center.x + halfW, center.y - halfH, center.y + halfH };
            }
            else
            {
                b[0] = Mathf.Min(b[0], center.x - halfW);
                b[1] = Mathf.Max(b[1], center.x + halfW);
                b[2] = Mathf.Min(b[2], center.y - halfH);
                b[3] = Mathf.Max(b[3], center.y + halfH);
            }
        }
        return b ?? new float[4];
    }
}
