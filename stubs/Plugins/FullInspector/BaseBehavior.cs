// Stand-in for FullInspector's BaseBehavior<TSerializer>: a MonoBehaviour base whose fields a serializer would restore in Awake (Unity's own field values are kept here).
using UnityEngine;

namespace FullInspector
{
    public class BaseBehavior<TSerializer> : MonoBehaviour
    {
        protected virtual void Awake()
        {
        }
    }
}
