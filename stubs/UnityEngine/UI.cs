// Stand-in for Unity's uGUI Image and its base UIBehaviour: a UI graphic that keeps its material.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
    }
}

namespace UnityEngine.UI
{
    public class Image : UnityEngine.EventSystems.UIBehaviour
    {
        public Material material { get; set; }
    }
}
