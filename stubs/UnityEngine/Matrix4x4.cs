// Stand-in for Unity's Matrix4x4: a 4x4 transformation matrix (row r, column c in mRC).
namespace UnityEngine
{
    public struct Matrix4x4
    {
        public float m00, m01, m02, m03;
        public float m10, m11, m12, m13;
        public float m20, m21, m22, m23;
        public float m30, m31, m32, m33;

        // Translation, then rotation, then scale: the matrix of T * R * S.
        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
        {
            float xx = q.x * q.x, yy = q.y * q.y, zz = q.z * q.z;
            float xy = q.x * q.y, xz = q.x * q.z, yz = q.y * q.z;
            float wx = q.w * q.x, wy = q.w * q.y, wz = q.w * q.z;
            Matrix4x4 m = new Matrix4x4();
            m.m00 = (1f - 2f * (yy + zz)) * s.x;
            m.m01 = 2f * (xy - wz) * s.y;
            m.m02 = 2f * (xz + wy) * s.z;
            m.m03 = pos.x;
            m.m10 = 2f * (xy + wz) * s.x;
            m.m11 = (1f - 2f * (xx + zz)) * s.y;
            m.m12 = 2f * (yz - wx) * s.z;
            m.m13 = pos.y;
            m.m20 = 2f * (xz - wy) * s.x;
            m.m21 = 2f * (yz + wx) * s.y;
            m.m22 = (1f - 2f * (xx + yy)) * s.z;
            m.m23 = pos.z;
            m.m33 = 1f;
            return m;
        }
    }
}
