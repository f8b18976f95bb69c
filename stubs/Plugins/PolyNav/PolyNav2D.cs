// Stand-in for PolyNav's PolyNav2D: the current 2D navigation map; no obstacle polygons exist here, so every point is walkable.
using UnityEngine;

public class PolyNav2D : MonoBehaviour
{
    // The map in use: the last one to wake.
    public static PolyNav2D current;

    void Awake()
    {
        current = this;
    }

    // Builds the map from its polygons (there are none here, so the map is open ground).
    public void GenerateMap()
    {
    }

    public bool PointIsValid(Vector3 point)
    {
        return true;
    }
}
