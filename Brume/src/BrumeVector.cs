/*
 * A three-component float vector with value semantics, used for positions, directions and normals.
 * Arithmetic operators return new values. The instance Normalize, Reset and field writes change
 * the vector in place, while the static forms work on a copy. Transform treats the vector as a row
 * vector with w = 1 times a 4 by 4 matrix and divides by the resulting w, while TransformNormal
 * drops translation and renormalises.
 */
namespace Brume
{
	public struct BrumeVector
	{
		/// <summary>
		/// The zero vector, the same value as default(BrumeVector).
		/// </summary>
		public static readonly BrumeVector Empty = new BrumeVector();

		public float X;
		public float Y;
		public float Z;
		
		public BrumeVector(float x, float y, float z) { X = x; Y = y; Z = z; }
		
		public float Length()
		{
			return (float)System.Math.Sqrt((X * X) + (Y * Y) + (Z * Z));
		}
		
		public static float Length(BrumeVector vector)
		{
			return (float)System.Math.Sqrt((vector.X * vector.X) + (vector.Y * vector.Y) + (vector.Z * vector.Z));
		}

		public float LengthSq()
		{
			return (X * X) + (Y * Y) + (Z * Z);
		}
		
		public static float LengthSq(BrumeVector vector)
		{
			return (vector.X * vector.X) + (vector.Y * vector.Y) + (vector.Z * vector.Z);
		}

		public void Normalize()
		{
			float f = this.Length();
			// Skips a zero length, which leaves the zero vector as it is instead of producing NaN.
			// Also skips a length of 1, where scaling would change nothing.
			if ((f != 0f) && (f != 1f))
			{
				f = 1f / f;
				X = X * f;
				Y = Y * f;
				Z = Z * f;
			}
		}
		
		public static BrumeVector Normalize(BrumeVector vector)
		{
			float f = vector.Length();
			if ((f != 0f) && (f != 1f))
			{
				f = 1f / f;
				vector.X = vector.X * f;
				vector.Y = vector.Y * f;
				vector.Z = vector.Z * f;
			}
			return vector;
		}

		public static BrumeVector operator - (BrumeVector vector)
		{
			return new BrumeVector(-vector.X, -vector.Y, -vector.Z);
		}
		
		public static BrumeVector operator - (BrumeVector left, BrumeVector right)
		{
			return new BrumeVector(left.X - right.X, left.Y - right.Y, left.Z - right.Z);
		}
		
		public static bool operator != (BrumeVector left, BrumeVector right)
		{
			return ((left.X != right.X) || (left.Y != right.Y) || (left.Z != right.Z));
		}
		
		public static BrumeVector operator * (float left, BrumeVector right)
		{
			return new BrumeVector(left * right.X, left * right.Y, left * right.Z);
		}
		
		public static BrumeVector operator * (BrumeVector left, float right)
		{
			return new BrumeVector(left.X * right, left.Y * right, left.Z * right);
		}
		
		public static BrumeVector operator / (BrumeVector left, float right)
		{
			// Divides by multiplying with the reciprocal, so a divisor of 0 gives infinite or NaN
			// components.
			return left * (1f / right);
		}
		
		public static BrumeVector operator / (float left, BrumeVector right)
		{
			return right * (1f / left);
		}

		public static BrumeVector operator + (BrumeVector left, BrumeVector right)
		{
			return new BrumeVector(left.X + right.X, left.Y + right.Y, left.Z + right.Z);
		}

		public static bool operator == (BrumeVector left, BrumeVector right)
		{
			return ((left.X == right.X) && (left.Y == right.Y) && (left.Z == right.Z));
		}

		public override int GetHashCode()
		{
			return (X.GetHashCode() ^ Y.GetHashCode() ^ (~Z.GetHashCode()));
		}

		public override bool Equals(object obj)
		{
			// A boxed object of any other type is unequal. A boxed BrumeVector is compared
			// component by component, as == does.
			return ((obj is BrumeVector) && (this == ((BrumeVector)obj)));
		}

		public void Reset()
		{
			X = 0f;
			Y = 0f;
			Z = 0f;
		}

		public bool IsEmpty()
		{
			return ((X == 0f) && (Y == 0f) && (Z == 0f));
		}

		public bool IsEmptyTolerant(float tolerance)
		{
			// Compares the squared length with the squared tolerance, which avoids a square root.
			// A tolerance of 0.1 accepts any length up to 0.1.
			return (this.LengthSq() <= (tolerance * tolerance));
		}

		public bool IsNormalized()
		{
			// An exact comparison: rounding in a computed unit vector can make this false.
			// IsNormalizedTolerent allows for that rounding.
			return (this.LengthSq() == 1f);
		}

		public bool IsNormalizedTolerent(float tolerance)
		{
			return (System.Math.Abs(this.Length() - 1f) <= tolerance);
		}

		public float Distance(BrumeVector point)
		{
			return (this - point).Length();
		}
		
		public static float Distance(BrumeVector vector, BrumeVector point)
		{
			return (vector - point).Length();
		}

		public float DistanceSq(BrumeVector point)
		{
			// Squared distance, for comparing distances without a square root.
			return ((X - point.X) * (X - point.X) + (Y - point.Y) * (Y - point.Y) + (Z - point.Z) * (Z - point.Z));
		}
		
		public static float DistanceSq(BrumeVector vector, BrumeVector point)
		{
			return ((vector.X - point.X) * (vector.X - point.X) + (vector.Y - point.Y) * (vector.Y - point.Y) + (vector.Z - point.Z) *
				(vector.Z - point.Z));
		}

		public static float Dot(BrumeVector left, BrumeVector right)
		{
			return (left.X * right.X + left.Y * right.Y + left.Z * right.Z);
		}

		public static BrumeVector Cross(BrumeVector left, BrumeVector right)
		{
			// (1, 0, 0) crossed with (0, 1, 0) gives (0, 0, 1). Swapping the arguments negates the
			// result.
			return new BrumeVector(left.Y * right.Z - left.Z * right.Y, left.Z * right.X - left.X * right.Z, left.X * right.Y - left.Y * right.X);
		}

		public static float Triple(BrumeVector vector1, BrumeVector vector2, BrumeVector vector3)
		{
			// Scalar triple product: the signed volume of the parallelepiped spanned by the three
			// vectors, which is 0 when they lie in one plane.
			return Dot(vector1, Cross(vector2, vector3));
		}
		
		public BrumeVector Transform(BrumeMatrix matrix)
		{
			float x = (this.X * matrix.M11) + (this.Y * matrix.M21) + (this.Z * matrix.M31) + matrix.M41;
			float y = (this.X * matrix.M12) + (this.Y * matrix.M22) + (this.Z * matrix.M32) + matrix.M42;
			float z = (this.X * matrix.M13) + (this.Y * matrix.M23) + (this.Z * matrix.M33) + matrix.M43;
			
			// w comes from the fourth matrix column. A projection matrix makes it differ from 1,
			// and dividing by it gives the projected point. A w of 0 is left undivided, so x, y
			// and z are returned as they are instead of as infinities.
			float w = (this.X * matrix.M14) + (this.Y * matrix.M24) + (this.Z * matrix.M34) + matrix.M44;
			
			if ((w != 0f) && (w != 1f))
			{
				x /= w;
				y /= w;
				z /= w;
			}
			
			return new BrumeVector(x, y, z);
		}
		
		public static BrumeVector Transform(BrumeVector vector, BrumeMatrix matrix)
		{
			float x = (vector.X * matrix.M11) + (vector.Y * matrix.M21) + (vector.Z * matrix.M31) + matrix.M41;
			float y = (vector.X * matrix.M12) + (vector.Y * matrix.M22) + (vector.Z * matrix.M32) + matrix.M42;
			float z = (vector.X * matrix.M13) + (vector.Y * matrix.M23) + (vector.Z * matrix.M33) + matrix.M43;
			float w = (vector.X * matrix.M14) + (vector.Y * matrix.M24) + (vector.Z * matrix.M34) + matrix.M44;

			// The same projection step as in the instance Transform.
			if ((w != 0f) && (w != 1f))
			{
				x /= w;
				y /= w;
				z /= w;
			}
			
			return new BrumeVector(x, y, z);
		}
		
		public static BrumeVector TransformNormal(BrumeVector vector, BrumeMatrix matrix)
		{
			BrumeVector TransformedNormal = new BrumeVector();
			// Only the upper 3 by 3 block is applied, so translation never moves a direction. The
			// result is renormalised, which also removes any uniform scaling.
			TransformedNormal.X = (vector.X * matrix.M11) + (vector.Y * matrix.M21) + (vector.Z * matrix.M31);
			TransformedNormal.Y = (vector.X * matrix.M12) + (vector.Y * matrix.M22) + (vector.Z * matrix.M32);
			TransformedNormal.Z = (vector.X * matrix.M13) + (vector.Y * matrix.M23) + (vector.Z * matrix.M33);
			TransformedNormal.Normalize();
			return TransformedNormal;
		}
		
		public static BrumeVector Lerp(BrumeVector left, BrumeVector right, float interpolater)
		{
			// A linear blend where 0 gives left and 1 gives right. For example, left (0, 0, 0),
			// right (2, 4, 6) and 0.5 give (1, 2, 3). Values outside 0 to 1 extrapolate.
			return left + interpolater * (right - left);
		}
	}//class BrumeVector
}
