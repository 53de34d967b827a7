using System;

namespace Brume
{
	/// <summary>
	/// 4x4 matrix in the Direct3D conventions: row vectors, so a point is transformed by
	/// v * M, translation sits in row 4 and a * b applies a first, then b.
	/// </summary>
	public struct BrumeMatrix
	{
		public float M11, M12, M13, M14;
		public float M21, M22, M23, M24;
		public float M31, M32, M33, M34;
		public float M41, M42, M43, M44;

		public static BrumeMatrix Identity
		{
			get
			{
				BrumeMatrix m = new BrumeMatrix();
				m.M11 = 1f;
				m.M22 = 1f;
				m.M33 = 1f;
				m.M44 = 1f;
				return m;
			}
		}

		public static BrumeMatrix operator * (BrumeMatrix left, BrumeMatrix right)
		{
			BrumeMatrix m;
			m.M11 = left.M11 * right.M11 + left.M12 * right.M21 + left.M13 * right.M31 + left.M14 * right.M41;
			m.M12 = left.M11 * right.M12 + left.M12 * right.M22 + left.M13 * right.M32 + left.M14 * right.M42;
			m.M13 = left.M11 * right.M13 + left.M12 * right.M23 + left.M13 * right.M33 + left.M14 * right.M43;
			m.M14 = left.M11 * right.M14 + left.M12 * right.M24 + left.M13 * right.M34 + left.M14 * right.M44;
			m.M21 = left.M21 * right.M11 + left.M22 * right.M21 + left.M23 * right.M31 + left.M24 * right.M41;
			m.M22 = left.M21 * right.M12 + left.M22 * right.M22 + left.M23 * right.M32 + left.M24 * right.M42;
			m.M23 = left.M21 * right.M13 + left.M22 * right.M23 + left.M23 * right.M33 + left.M24 * right.M43;
			m.M24 = left.M21 * right.M14 + left.M22 * right.M24 + left.M23 * right.M34 + left.M24 * right.M44;
			m.M31 = left.M31 * right.M11 + left.M32 * right.M21 + left.M33 * right.M31 + left.M34 * right.M41;
			m.M32 = left.M31 * right.M12 + left.M32 * right.M22 + left.M33 * right.M32 + left.M34 * right.M42;
			m.M33 = left.M31 * right.M13 + left.M32 * right.M23 + left.M33 * right.M33 + left.M34 * right.M43;
			m.M34 = left.M31 * right.M14 + left.M32 * right.M24 + left.M33 * right.M34 + left.M34 * right.M44;
			m.M41 = left.M41 * right.M11 + left.M42 * right.M21 + left.M43 * right.M31 + left.M44 * right.M41;
			m.M42 = left.M41 * right.M12 + left.M42 * right.M22 + left.M43 * right.M32 + left.M44 * right.M42;
			m.M43 = left.M41 * right.M13 + left.M42 * right.M23 + left.M43 * right.M33 + left.M44 * right.M43;
			m.M44 = left.M41 * right.M14 + left.M42 * right.M24 + left.M43 * right.M34 + left.M44 * right.M44;
			return m;
		}

		/// <summary>
		/// Replaces the matrix by its inverse. A singular matrix (determinant 0) is left as it is.
		/// </summary>
		public void Invert()
		{
			// Cofactors through the 2x2 minors of the two upper and the two lower rows.
			float s0 = M11 * M22 - M21 * M12, s1 = M11 * M23 - M21 * M13, s2 = M11 * M24 - M21 * M14;
			float s3 = M12 * M23 - M22 * M13, s4 = M12 * M24 - M22 * M14, s5 = M13 * M24 - M23 * M14;
			float c5 = M33 * M44 - M43 * M34, c4 = M32 * M44 - M42 * M34, c3 = M32 * M43 - M42 * M33;
			float c2 = M31 * M44 - M41 * M34, c1 = M31 * M43 - M41 * M33, c0 = M31 * M42 - M41 * M32;

			float det = s0 * c5 - s1 * c4 + s2 * c3 + s3 * c2 - s4 * c1 + s5 * c0;
			if (det == 0f)
			{
				return;
			}
			float inv = 1f / det;

			BrumeMatrix m;
			m.M11 = ( M22 * c5 - M23 * c4 + M24 * c3) * inv;
			m.M12 = (-M12 * c5 + M13 * c4 - M14 * c3) * inv;
			m.M13 = ( M42 * s5 - M43 * s4 + M44 * s3) * inv;
			m.M14 = (-M32 * s5 + M33 * s4 - M34 * s3) * inv;
			m.M21 = (-M21 * c5 + M23 * c2 - M24 * c1) * inv;
			m.M22 = ( M11 * c5 - M13 * c2 + M14 * c1) * inv;
			m.M23 = (-M41 * s5 + M43 * s2 - M44 * s1) * inv;
			m.M24 = ( M31 * s5 - M33 * s2 + M34 * s1) * inv;
			m.M31 = ( M21 * c4 - M22 * c2 + M24 * c0) * inv;
			m.M32 = (-M11 * c4 + M12 * c2 - M14 * c0) * inv;
			m.M33 = ( M41 * s4 - M42 * s2 + M44 * s0) * inv;
			m.M34 = (-M31 * s4 + M32 * s2 - M34 * s0) * inv;
			m.M41 = (-M21 * c3 + M22 * c1 - M23 * c0) * inv;
			m.M42 = ( M11 * c3 - M12 * c1 + M13 * c0) * inv;
			m.M43 = (-M41 * s3 + M42 * s1 - M43 * s0) * inv;
			m.M44 = ( M31 * s3 - M32 * s1 + M33 * s0) * inv;
			this = m;
		}

		/// <summary>
		/// Appends a scaling: the matrix becomes this * Scaling(x, y, z).
		/// </summary>
		public void Scale(float x, float y, float z)
		{
			this = this * Scaling(x, y, z);
		}

		/// <summary>
		/// Appends a uniform scaling on the three axes.
		/// </summary>
		public void Scale(float size)
		{
			Scale(size, size, size);
		}

		/// <summary>
		/// Replaces the matrix by the reflection about the plane (A, B, C, D), taken as
		/// Ax + By + Cz + D = 0 and normalized first.
		/// </summary>
		public void Reflect(BrumePlane plane)
		{
			float length = (float)Math.Sqrt(plane.A * plane.A + plane.B * plane.B + plane.C * plane.C);
			float a = plane.A / length, b = plane.B / length, c = plane.C / length, d = plane.D / length;

			this = Identity;
			M11 = 1f - 2f * a * a; M12 = -2f * b * a;      M13 = -2f * c * a;
			M21 = -2f * a * b;      M22 = 1f - 2f * b * b; M23 = -2f * c * b;
			M31 = -2f * a * c;      M32 = -2f * b * c;      M33 = 1f - 2f * c * c;
			M41 = -2f * a * d;      M42 = -2f * b * d;      M43 = -2f * c * d;
		}

		public static BrumeMatrix Scaling(float x, float y, float z)
		{
			BrumeMatrix m = Identity;
			m.M11 = x;
			m.M22 = y;
			m.M33 = z;
			return m;
		}

		public static BrumeMatrix Translation(float x, float y, float z)
		{
			BrumeMatrix m = Identity;
			m.M41 = x;
			m.M42 = y;
			m.M43 = z;
			return m;
		}

		/// <summary>
		/// Rotation of angle radians around X, clockwise when looking from +X to the origin
		/// (left-handed, as Direct3D).
		/// </summary>
		public static BrumeMatrix RotationX(float angle)
		{
			float cos = (float)Math.Cos(angle), sin = (float)Math.Sin(angle);
			BrumeMatrix m = Identity;
			m.M22 = cos;  m.M23 = sin;
			m.M32 = -sin; m.M33 = cos;
			return m;
		}

		public static BrumeMatrix RotationY(float angle)
		{
			float cos = (float)Math.Cos(angle), sin = (float)Math.Sin(angle);
			BrumeMatrix m = Identity;
			m.M11 = cos; m.M13 = -sin;
			m.M31 = sin; m.M33 = cos;
			return m;
		}

		public static BrumeMatrix RotationZ(float angle)
		{
			float cos = (float)Math.Cos(angle), sin = (float)Math.Sin(angle);
			BrumeMatrix m = Identity;
			m.M11 = cos;  m.M12 = sin;
			m.M21 = -sin; m.M22 = cos;
			return m;
		}

		/// <summary>
		/// Rotation of a unit quaternion in the engine's convention, where W has the opposite
		/// sign of Direct3D's (see BrumeXMesh.RetrieveBrumeAnimations).
		/// </summary>
		public static BrumeMatrix RotationQuaternion(BrumeQuaternion q)
		{
			float w = -q.W;
			BrumeMatrix m = Identity;
			m.M11 = 1f - 2f * (q.Y * q.Y + q.Z * q.Z);
			m.M12 = 2f * (q.X * q.Y + q.Z * w);
			m.M13 = 2f * (q.X * q.Z - q.Y * w);
			m.M21 = 2f * (q.X * q.Y - q.Z * w);
			m.M22 = 1f - 2f * (q.X * q.X + q.Z * q.Z);
			m.M23 = 2f * (q.Y * q.Z + q.X * w);
			m.M31 = 2f * (q.X * q.Z + q.Y * w);
			m.M32 = 2f * (q.Y * q.Z - q.X * w);
			m.M33 = 1f - 2f * (q.X * q.X + q.Y * q.Y);
			return m;
		}

		/// <summary>
		/// Left-handed perspective projection; depth goes from 0 at zn to 1 at zf.
		/// </summary>
		public static BrumeMatrix PerspectiveFovLH(float fieldOfViewY, float aspectRatio, float zn, float zf)
		{
			float yScale = 1f / (float)Math.Tan(fieldOfViewY / 2f);
			BrumeMatrix m = new BrumeMatrix();
			m.M11 = yScale / aspectRatio;
			m.M22 = yScale;
			m.M33 = zf / (zf - zn);
			m.M34 = 1f;
			m.M43 = -zn * zf / (zf - zn);
			return m;
		}

		/// <summary>
		/// Flattens geometry onto the plane along the light: a directional light when light.W
		/// is 0, a point light when it is 1. The plane is normalized first.
		/// </summary>
		public static BrumeMatrix GetShadowMatrix(BrumePlane plane, BrumeVector4 light)
		{
			float length = (float)Math.Sqrt(plane.A * plane.A + plane.B * plane.B + plane.C * plane.C);
			float[] p = { plane.A / length, plane.B / length, plane.C / length, plane.D / length };
			float[] l = { light.X, light.Y, light.Z, light.W };
			float dot = p[0] * l[0] + p[1] * l[1] + p[2] * l[2] + p[3] * l[3];

			// M[i][j] = dot * (i == j) - p[i] * l[j]
			float[] m = new float[16];
			for (int i = 0; i < 4; i++)
			{
				for (int j = 0; j < 4; j++)
				{
					m[i * 4 + j] = ((i == j) ? dot : 0f) - p[i] * l[j];
				}
			}

			BrumeMatrix result;
			result.M11 = m[0];  result.M12 = m[1];  result.M13 = m[2];  result.M14 = m[3];
			result.M21 = m[4];  result.M22 = m[5];  result.M23 = m[6];  result.M24 = m[7];
			result.M31 = m[8];  result.M32 = m[9];  result.M33 = m[10]; result.M34 = m[11];
			result.M41 = m[12]; result.M42 = m[13]; result.M43 = m[14]; result.M44 = m[15];
			return result;
		}
	}//struct BrumeMatrix
}
