// Stand-in for Unity's physics: colliders and bodies keep their fields; 2D trigger contacts, overlaps and raycasts are computed from the colliders' shapes, 3D queries find nothing.
using System;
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
        public bool isTrigger { get; set; }

        // The shape's centre in the object's own space.
        public Vector2 offset { get; set; }

        // The body the collider moves with: the first one on the object or above it.
        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }

        // The shape in world space as a circle (radius < 0 for a box given by its half extents).
        internal virtual void Shape(out Vector2 center, out float radius, out Vector2 half)
        {
            Vector3 scale = Scale();
            center = transform.position + transform.rotation * new Vector3(offset.x * scale.x, offset.y * scale.y, 0f);
            radius = 0f;
            half = new Vector2(0f, 0f);
        }

        internal Vector3 Scale()
        {
            Vector3 scale = Vector3.one;
            for (Transform t = transform; t != null; t = t.parent)
                scale = new Vector3(scale.x * Math.Abs(t.localScale.x), scale.y * Math.Abs(t.localScale.y), 1f);
            return scale;
        }
    }

    // Its box turns with nothing: the world box is the scaled size around the centre.
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1f, 1f);

        internal override void Shape(out Vector2 center, out float radius, out Vector2 half)
        {
            base.Shape(out center, out radius, out half);
            Vector3 scale = Scale();
            radius = -1f;
            half = new Vector2(size.x * scale.x / 2f, size.y * scale.y / 2f);
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        internal override void Shape(out Vector2 center, out float r, out Vector2 half)
        {
            base.Shape(out center, out r, out half);
            Vector3 scale = Scale();
            r = radius * Mathf.Max(scale.x, scale.y);
        }
    }

    public class Rigidbody2D : Component
    {
        public bool isKinematic { get; set; }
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
        // The project's layer collision settings: the bullet layers touch only the side they hit
        // (the player's bullets the enemy forces and breakable props, the enemy's bullets the
        // player's forces on Default); every other pair of layers touches.
        static readonly int[] s_CollidesWith = BuildCollisionMatrix();

        // Trigger pairs in contact after the last step.
        static readonly HashSet<(Collider2D, Collider2D)> s_Contacts = new HashSet<(Collider2D, Collider2D)>();

        static int[] BuildCollisionMatrix()
        {
            int[] matrix = new int[32];
            for (int i = 0; i < 32; i++)
                matrix[i] = ~0;
            int player = LayerMask.NameToLayer("PLAYER_BULLETS");
            int enemy = LayerMask.NameToLayer("ENEMY_BULLETS");
            Only(matrix, player, (1 << LayerMask.NameToLayer("ENEMY_FORCES")) | (1 << LayerMask.NameToLayer("PROP_BREAKABLE")));
            Only(matrix, enemy, 1 << LayerMask.NameToLayer("Default"));
            return matrix;
        }

        static void Only(int[] matrix, int layer, int mask)
        {
            for (int i = 0; i < 32; i++)
            {
                bool touches = (mask & (1 << i)) != 0;
                matrix[layer] = touches ? matrix[layer] | (1 << i) : matrix[layer] & ~(1 << i);
                matrix[i] = touches ? matrix[i] | (1 << layer) : matrix[i] & ~(1 << layer);
            }
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2)
        {
            return (s_CollidesWith[layer1] & (1 << layer2)) == 0;
        }

        // The physics step of a frame (after FixedUpdate): two colliders on active objects, at
        // least one a trigger and one with a body, whose layers touch and whose shapes overlap
        // are in contact; a pair that was not in contact at the last step gets OnTriggerEnter2D
        // on both objects.
        internal static void Simulate()
        {
            List<Collider2D> all = Live(~0);
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            List<(Collider2D, Collider2D)> entered = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider2D a = all[i], b = all[j];
                    if (!a.isTrigger && !b.isTrigger)
                        continue;
                    Rigidbody2D ba = a.attachedRigidbody, bb = b.attachedRigidbody;
                    if ((ba == null && bb == null) || ba == bb || GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer) || !Overlap(a, b))
                        continue;
                    now.Add((a, b));
                    if (!s_Contacts.Contains((a, b)))
                        entered.Add((a, b));
                }
            s_Contacts.Clear();
            s_Contacts.UnionWith(now);
            foreach ((Collider2D a, Collider2D b) in entered)
            {
                if (a == null || b == null)
                    continue;
                a.gameObject.SendMessage("OnTriggerEnter2D", b, SendMessageOptions.DontRequireReceiver);
                if (a != null && b != null)
                    b.gameObject.SendMessage("OnTriggerEnter2D", a, SendMessageOptions.DontRequireReceiver);
            }
        }

        internal static void Reset()
        {
            s_Contacts.Clear();
        }

        static List<Collider2D> Live(int layerMask)
        {
            List<Collider2D> found = new List<Collider2D>();
            foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
                if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0)
                    found.Add(c);
            return found;
        }

        static bool Overlap(Collider2D a, Collider2D b)
        {
            a.Shape(out Vector2 ca, out float ra, out Vector2 ha);
            b.Shape(out Vector2 cb, out float rb, out Vector2 hb);
            if (ra >= 0f && rb >= 0f)
                return Sq(ca.x - cb.x) + Sq(ca.y - cb.y) <= Sq(ra + rb);
            if (ra < 0f && rb < 0f)
                return Math.Abs(ca.x - cb.x) <= ha.x + hb.x && Math.Abs(ca.y - cb.y) <= ha.y + hb.y;
            return ra < 0f ? CircleInBox(cb, rb, ca, ha) : CircleInBox(ca, ra, cb, hb);
        }

        static bool CircleInBox(Vector2 c, float r, Vector2 box, Vector2 half)
        {
            float dx = c.x - Mathf.Clamp(c.x, box.x - half.x, box.x + half.x);
            float dy = c.y - Mathf.Clamp(c.y, box.y - half.y, box.y + half.y);
            return dx * dx + dy * dy <= r * r;
        }

        static float Sq(float v)
        {
            return v * v;
        }

        // The nearest collider of the masked layers that the ray enters within distance (one it
        // starts inside counts at 0).
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            Vector2 d = direction.normalized;
            Collider2D best = null;
            float bestT = distance;
            foreach (Collider2D c in Live(layerMask))
            {
                c.Shape(out Vector2 center, out float r, out Vector2 half);
                float t = r >= 0f ? RayCircle(origin, d, center, r) : RayBox(origin, d, center, half);
                if (t >= 0f && t <= bestT)
                {
                    best = c;
                    bestT = t;
                }
            }
            return new RaycastHit2D(best);
        }

        static float RayCircle(Vector2 o, Vector2 d, Vector2 c, float r)
        {
            float mx = o.x - c.x, my = o.y - c.y;
            float b = mx * d.x + my * d.y;
            float k = mx * mx + my * my - r * r;
            if (k <= 0f)
                return 0f;
            float disc = b * b - k;
            return b > 0f || disc < 0f ? -1f : -b - MathF.Sqrt(disc);
        }

        static float RayBox(Vector2 o, Vector2 d, Vector2 c, Vector2 half)
        {
            float tmin = 0f, tmax = float.PositiveInfinity;
            float[] os = { o.x - c.x, o.y - c.y }, ds = { d.x, d.y }, hs = { half.x, half.y };
            for (int i = 0; i < 2; i++)
            {
                if (Math.Abs(ds[i]) < 1e-6f)
                {
                    if (Math.Abs(os[i]) > hs[i])
                        return -1f;
                    continue;
                }
                float t1 = (-hs[i] - os[i]) / ds[i], t2 = (hs[i] - os[i]) / ds[i];
                tmin = Mathf.Max(tmin, Mathf.Min(t1, t2));
                tmax = Mathf.Min(tmax, Mathf.Max(t1, t2));
            }
            return tmin <= tmax ? tmin : -1f;
        }

        // The enabled 2D colliders on active objects of the masked layers whose shape reaches
        // within radius of point.
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask)
        {
            List<Collider2D> found = new List<Collider2D>();
            foreach (Collider2D c in Live(layerMask))
            {
                c.Shape(out Vector2 center, out float r, out Vector2 half);
                if (r >= 0f ? Sq(center.x - point.x) + Sq(center.y - point.y) <= Sq(r + radius) : CircleInBox(point, radius, center, half))
                    found.Add(c);
            }
            return found.ToArray();
        }
    }
}
