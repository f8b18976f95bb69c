// Stand-in for Unity's Transform: parent/children hierarchy and local/world position, rotation and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        Vector3 m_LocalPosition = Vector3.zero;
        Quaternion m_LocalRotation = Quaternion.identity;
        Vector3 m_LocalScale = Vector3.one;

        internal Transform()
        {
        }

        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.m_Parent != null)
                    t = t.m_Parent;
                return t;
            }
        }

        public int childCount
        {
            get { return m_Children.Count; }
        }

        /// <summary>
        /// An out-of-range index throws the List's ArgumentOutOfRangeException here, whereas Unity
        /// throws a UnityException reporting the child is out of bounds.
        /// </summary>
        public Transform GetChild(int index)
        {
            return m_Children[index];
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == m_Parent)
                return;
            for (Transform t = p; t != null; t = t.m_Parent)
                if (t == this)
                {
                    Debug.LogError("SetParent: cannot make " + name + " a child of itself or of its children");
                    return;
                }
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = LossyScale();
            if (m_Parent != null)
                m_Parent.m_Children.Remove(this);
            m_Parent = p;
            if (p != null)
                p.m_Children.Add(this);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                Vector3 ps = p != null ? p.LossyScale() : Vector3.one;
                m_LocalScale = new Vector3(Div(worldScale.x, ps.x), Div(worldScale.y, ps.y), Div(worldScale.z, ps.z));
            }
            if (m_GameObject != null && !m_GameObject.m_Destroyed)
                m_GameObject.RefreshHierarchy();
        }

        // Direct child by name, or a "a/b" path of child names.
        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                t = t.FindChild(part);
                if (t == null)
                    return null;
            }
            return t;
        }

        internal Transform FindChild(string childName)
        {
            foreach (Transform c in m_Children)
                if (c.name == childName)
                    return c;
            return null;
        }

        /// <summary>
        /// Enumerates a snapshot array of the children, so reparenting or destroying children
        /// inside a foreach does not disturb the loop; Unity's enumerator reads children by index
        /// live, so there the same changes can skip or repeat a child.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return m_Children.ToArray().GetEnumerator();
        }

        // This transform and all below it, depth first (a copy: callers may change the hierarchy meanwhile).
        internal List<Transform> Subtree()
        {
            List<Transform> list = new List<Transform>();
            AddSubtree(list);
            return list;
        }

        void AddSubtree(List<Transform> list)
        {
            list.Add(this);
            foreach (Transform c in m_Children)
                c.AddSubtree(list);
        }

        public Vector3 localPosition
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return m_LocalRotation; }
            set { m_LocalRotation = value; }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        public Vector3 position
        {
            get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
            set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
            set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 localEulerAngles
        {
            get { return m_LocalRotation.eulerAngles; }
            set { m_LocalRotation = Quaternion.Euler(value); }
        }

        public Vector3 right
        {
            get { return rotation * new Vector3(1f, 0f, 0f); }
        }

        public Vector3 up
        {
            get { return rotation * new Vector3(0f, 1f, 0f); }
        }

        public Vector3 forward
        {
            get { return rotation * new Vector3(0f, 0f, 1f); }
        }

        // Local point -> world point through this transform and all its parents.
        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = m_LocalRotation * Vector3.Scale(m_LocalScale, point) + m_LocalPosition;
            return m_Parent == null ? p : m_Parent.TransformPoint(p);
        }

        /// <summary>
        /// Internal in this stub, while Unity exposes InverseTransformPoint publicly; a zero local
        /// scale axis maps to 0 here through Div instead of dividing by zero.
        /// </summary>
        internal Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = m_Parent == null ? point : m_Parent.InverseTransformPoint(point);
            p = Quaternion.Inverse(m_LocalRotation) * (p - m_LocalPosition);
            return new Vector3(Div(p.x, m_LocalScale.x), Div(p.y, m_LocalScale.y), Div(p.z, m_LocalScale.z));
        }

        public Vector3 TransformDirection(Vector3 direction)
        {
            return rotation * direction;
        }

        public Vector3 TransformDirection(float x, float y, float z)
        {
            return TransformDirection(new Vector3(x, y, z));
        }

        public void Translate(Vector3 translation)
        {
            Translate(translation, Space.Self);
        }

        public void Translate(Vector3 translation, Space relativeTo)
        {
            if (relativeTo == Space.World)
                position = position + translation;
            else
                position = position + TransformDirection(translation);
        }

        public void Rotate(Vector3 eulerAngles)
        {
            Rotate(eulerAngles, Space.Self);
        }

        public void Rotate(Vector3 eulerAngles, Space relativeTo)
        {
            Quaternion q = Quaternion.Euler(eulerAngles);
            if (relativeTo == Space.Self)
                m_LocalRotation = m_LocalRotation * q;
            else
                rotation = q * rotation;
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            Rotate(new Vector3(xAngle, yAngle, zAngle), Space.Self);
        }

        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo)
        {
            Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo);
        }

        /// <summary>
        /// Multiplies local scales component-wise up the parent chain and ignores every rotation,
        /// so it matches Unity's lossyScale only when no rotated ancestor has non-uniform scale;
        /// SetParent with worldPositionStays inherits the same approximation.
        /// </summary>
        Vector3 LossyScale()
        {
            Vector3 s = m_LocalScale;
            return m_Parent == null ? s : Vector3.Scale(m_Parent.LossyScale(), s);
        }

        static float Div(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }
    }
}
