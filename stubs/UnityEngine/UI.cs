// Stand-in for Unity's uGUI Image: a UI graphic that keeps its material.
namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Material material { get; set; }
    }
}
