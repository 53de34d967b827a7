using System;

namespace Brume
{
	/// <summary>
	/// Rotation quaternion. Keys read from .x files have W negated against Direct3D's
	/// (BrumeXMesh); BrumeMatrix.RotationQuaternion undoes it.
	/// </summary>
	public struct BrumeQuaternion
	{
		public float X;
		public float Y;
		public float Z;
		public float W;

		public BrumeQuaternion(float x, float y, float z, float w) { X = x; Y = y; Z = z; W = w; }

		/// <summary>
		/// Spherical interpolation along the shorter arc: t = 0 gives left and t = 1 gives right.
		/// </summary>
		public static BrumeQuaternion Slerp(BrumeQuaternion left, BrumeQuaternion right, float t)
		{
			float cos = left.X * right.X + left.Y * right.Y + left.Z * right.Z + left.W * right.W;
			float sign = 1f;
			if (cos < 0f)
			{
				cos = -cos;
				sign = -1f;
			}

			float l = 1f - t, r = t;
			// Close quaternions fall back to a linear blend, which avoids dividing by sin(0).
			if (cos < 0.9999f)
			{
				float angle = (float)Math.Acos(cos);
				float sin = (float)Math.Sin(angle);
				l = (float)Math.Sin((1f - t) * angle) / sin;
				r = (float)Math.Sin(t * angle) / sin;
			}
			r *= sign;

			BrumeQuaternion q = new BrumeQuaternion(l * left.X + r * right.X, l * left.Y + r * right.Y,
				l * left.Z + r * right.Z, l * left.W + r * right.W);
			float length = (float)Math.Sqrt(q.X * q.X + q.Y * q.Y + q.Z * q.Z + q.W * q.W);
			if (length != 0f)
			{
				q.X /= length;
				q.Y /= length;
				q.Z /= length;
				q.W /= length;
			}
			return q;
		}
	}//struct BrumeQuaternion
}
