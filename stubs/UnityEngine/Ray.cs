// Stand-in for Unity's Ray, Ray2D, RaycastHit and RaycastHit2D: rays and what a raycast reports.
namespace UnityEngine
{
    public struct Ray
    {
        Vector3 m_Origin;
        Vector3 m_Direction;

        // The direction is normalised.
        public Ray(Vector3 origin, Vector3 direction)
        {
            m_Origin = origin;
            m_Direction = direction.normalized;
        }

        public Vector3 origin { get { return m_Origin; } }
        public Vector3 direction { get { return m_Direction; } }
    }

    public struct Ray2D
    {
        Vector2 m_Origin;
        Vector2 m_Direction;

        // The direction is normalised.
        public Ray2D(Vector2 origin, Vector2 direction)
        {
            m_Origin = origin;
            m_Direction = ((Vector3)direction).normalized;
        }

        public Vector2 origin { get { return m_Origin; } }
        public Vector2 direction { get { return m_Direction; } }
    }

    // What Physics.Raycast reports; nothing is ever hit here, so it holds nothing.
    public struct RaycastHit
    {
    }

    public struct RaycastHit2D
    {
        Collider2D m_Collider;

        internal RaycastHit2D(Collider2D collider)
        {
            m_Collider = collider;
        }

        // The collider hit, or null when the ray hit nothing.
        public Collider2D collider { get { return m_Collider; } }
    }
}
