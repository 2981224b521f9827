// Stand-in for the game engine's Quaternion (UnityEngine): a stored rotation, made from Euler angles.
using System.Globalization;

namespace UnityEngine
{
    /// <summary>
    /// There is no operator for rotating a Vector3 and no eulerAngles, Angle or Slerp, which
    /// Unity's Quaternion provides.
    /// </summary>
    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity
        {
            get { return new Quaternion(0f, 0f, 0f, 1f); }
        }

        public static Quaternion Euler(float x, float y, float z)
        {
            double rx = x * System.Math.PI / 360.0, ry = y * System.Math.PI / 360.0, rz = z * System.Math.PI / 360.0;
            double cx = System.Math.Cos(rx), sx = System.Math.Sin(rx);
            double cy = System.Math.Cos(ry), sy = System.Math.Sin(ry);
            double cz = System.Math.Cos(rz), sz = System.Math.Sin(rz);
            // Applied in the order z, then x, then y.
            return new Quaternion(
                (float)(sx * cy * cz + cx * sy * sz),
                (float)(cx * sy * cz - sx * cy * sz),
                (float)(cx * cy * sz - sx * sy * cz),
                (float)(cx * cy * cz + sx * sy * sz));
        }

        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
                a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        public override string ToString()
        {
            return "(" + x.ToString("F1", CultureInfo.InvariantCulture) + ", " + y.ToString("F1", CultureInfo.InvariantCulture) + ", " + z.ToString("F1", CultureInfo.InvariantCulture) + ", " + w.ToString("F1", CultureInfo.InvariantCulture) + ")";
        }
    }
}
