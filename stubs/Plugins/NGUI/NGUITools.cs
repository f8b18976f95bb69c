// Stand-in for NGUI's NGUITools: helpers to add children, switch objects on and off, find parents and order depths.
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
    // Instantiates the prefab under the parent: local position zero, no rotation, scale one, the parent's layer.
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab) as GameObject;
        if (go != null && parent != null)
        {
            Transform t = go.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    public static void SetActive(GameObject go, bool state)
    {
        if (go != null) go.SetActive(state);
    }

    // The first T on the object or on one of its parents, nearest first.
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null) return null;
        return FindInParents<T>(go.transform);
    }

    public static T FindInParents<T>(Transform trans) where T : Component
    {
        for (Transform t = trans; t != null; t = t.parent)
        {
            T comp = t.GetComponent<T>();
            if (comp != null) return comp;
        }
        return null;
    }

    // Adds the adjustment to the depth of the panels under go; when there are none, to its widgets.
    public static void AdjustDepth(GameObject go, int adjustment)
    {
        AdjustDepthOf(go, adjustment);
    }

    // Puts go above everything else: its depth is raised, then the depths are numbered again from 0.
    public static void BringForward(GameObject go)
    {
        if (go == null) return;
        if (AdjustDepthOf(go, 1000))
        {
            NormalizeDepths(Object.FindObjectsOfType<UIPanel>());
        }
        else
        {
            NormalizeDepths(Object.FindObjectsOfType<UIWidget>());
        }
    }

    // Numbers the depths of the panels under root again from 0, keeping their order (equal depths stay equal).
    public static void NormalizePanelDepths(GameObject root)
    {
        if (root == null) return;
        NormalizeDepths(root.GetComponentsInChildren<UIPanel>(true));
    }

    // True when go had panels (they were adjusted), false when its widgets were.
    static bool AdjustDepthOf(GameObject go, int adjustment)
    {
        if (go == null) return false;
        UIPanel[] panels = go.GetComponentsInChildren<UIPanel>(true);
        if (panels.Length > 0)
        {
            foreach (UIPanel p in panels) p.depth += adjustment;
            return true;
        }
        foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>(true)) w.depth += adjustment;
        return false;
    }

    static void NormalizeDepths(UIPanel[] panels)
    {
        int[] depths = Renumber(System.Array.ConvertAll(panels, p => p.depth));
        for (int i = 0; i < panels.Length; ++i) panels[i].depth = depths[i];
    }

    static void NormalizeDepths(UIWidget[] widgets)
    {
        int[] depths = Renumber(System.Array.ConvertAll(widgets, w => w.depth));
        for (int i = 0; i < widgets.Length; ++i) widgets[i].depth = depths[i];
    }

    // Replaces each depth by its rank among the distinct depths: 0, 1, 2...
    static int[] Renumber(int[] depths)
    {
        List<int> distinct = new List<int>(depths);
        distinct.Sort();
        int count = 0;
        for (int i = 0; i < distinct.Count; ++i)
        {
            if (i == 0 || distinct[i] != distinct[count - 1]) distinct[count++] = distinct[i];
        }
        distinct.RemoveRange(count, distinct.Count - count);
        int[] result = new int[depths.Length];
        for (int i = 0; i < depths.Length; ++i) result[i] = distinct.BinarySearch(depths[i]);
        return result;
    }
}
