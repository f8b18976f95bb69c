// Stand-in for Unity's ScriptableObject: base class of data assets that are not on a GameObject.
namespace UnityEngine
{
    public class ScriptableObject : Object
    {
    }
}
