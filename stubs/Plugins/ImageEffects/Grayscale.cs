// Stand-in for Unity Standard Assets' Grayscale image effect: a component that is turned on and off; nothing is drawn here.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class Grayscale : MonoBehaviour
    {
    }
}
