// Stand-in for Unity's physics: colliders and bodies keep their fields; queries find nothing except Physics2D.OverlapCircleAll.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        bool m_Enabled = true;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
    }

    public class BoxCollider : Collider
    {
    }

    public class Collider2D : Behaviour
    {
    }

    public class BoxCollider2D : Collider2D
    {
    }

    public class CircleCollider2D : Collider2D
    {
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
    }

    public static class Physics
    {
        // Nothing is simulated, so no ray hits anything.
        public static bool Raycast(Ray ray, float maxDistance, int layerMask)
        {
            return false;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            return false;
        }
    }

    public static class Physics2D
    {
        // Nothing is simulated, so the hit's collider is null.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            return new RaycastHit2D(null);
        }

        // The enabled 2D colliders on active objects of the masked layers whose transform
        // position lies within radius of point.
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask)
        {
            List<Collider2D> found = new List<Collider2D>();
            foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
            {
                if (!c.enabled || !c.gameObject.activeInHierarchy)
                    continue;
                if ((layerMask & (1 << c.gameObject.layer)) == 0)
                    continue;
                Vector3 p = c.transform.position;
                float dx = p.x - point.x;
                float dy = p.y - point.y;
                if (dx * dx + dy * dy <= radius * radius)
                    found.Add(c);
            }
            return found.ToArray();
        }
    }
}
