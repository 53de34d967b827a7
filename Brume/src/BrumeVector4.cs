using System;

namespace Brume
{
	/// <summary>
	/// Four-component vector, for example a light given as a direction (W = 0) or a position
	/// (W = 1) to BrumeMatrix.GetShadowMatrix.
	/// </summary>
	public struct BrumeVector4
	{
		public float X;
		public float Y;
		public float Z;
		public float W;

		public BrumeVector4(float x, float y, float z, float w) { X = x; Y = y; Z = z; W = w; }

		public float Length()
		{
			return (float)System.Math.Sqrt((X * X) + (Y * Y) + (Z * Z) + (W * W));
		}

		/// <summary>
		/// Scales all four components to a unit length; a zero vector stays zero.
		/// </summary>
		public void Normalize()
		{
			float f = this.Length();
			if (f != 0f)
			{
				f = 1f / f;
				X = X * f;
				Y = Y * f;
				Z = Z * f;
				W = W * f;
			}
		}
	}//struct BrumeVector4
}
