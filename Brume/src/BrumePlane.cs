/*
 * Represents a plane by its coefficients A, B, C and D plus a Normal vector. A plane can be built
 * from three points or from raw coefficients, and can be rescaled so that (A, B, C) has unit
 * length.
 */
using System;

namespace Brume
{
	public class BrumePlane
	{
		public float A;
		public float B;
		public float C;
		public float D;
		public BrumeVector Normal;

		public BrumePlane()
		{
			this.A = 0;
			this.B = 0;
			this.C = 0;
			this.D = 0;
			this.Normal = new BrumeVector(0, 0, 0);
		}

		public BrumePlane(BrumeVector pt1, BrumeVector pt2, BrumeVector pt3)
		{
			ComputeFromPoints(pt1, pt2, pt3);
		}

		public BrumePlane(float a, float b, float c, float d)
		{
			this.A = a;
			this.B = b;
			this.C = c;
			this.D = d;
		}

		/// <summary>
		/// The normal is the normalised cross product of pt2 - pt1 and pt3 - pt1, so its direction
		/// follows the winding order of the points. Collinear points give a zero cross product.
		/// </summary>
		public void ComputeFromPoints(BrumeVector pt1, BrumeVector pt2, BrumeVector pt3)
		{
			BrumeVector v = pt2 - pt1;
			BrumeVector w = pt3 - pt1;
			
			this.Normal = BrumeVector.Cross(v, w);
			this.Normal.Normalize();

			this.A = this.Normal.X;
			this.B = this.Normal.Y;
			this.C = this.Normal.Z;
			this.D = BrumeVector.Dot(pt1, this.Normal);
		}

		public BrumePlane Normalize(BrumePlane plane)
		{
			float coef = (float)Math.Sqrt(plane.A * plane.A + plane.B * plane.B + plane.C * plane.C);
			return new BrumePlane(plane.A /= coef, plane.B /= coef, plane.C /= coef, plane.D /= coef);
		}

		/// <summary>
		/// Divides all four coefficients by the length of (A, B, C). For example, (0, 3, 4, 10)
		/// becomes (0, 0.6, 0.8, 2). A zero-length normal divides by zero.
		/// </summary>
		public void Normalize()
		{
			float coef = (float)Math.Sqrt(this.A * this.A + this.B * this.B + this.C * this.C);
			this.A = A/coef;
			this.B = B/coef;
			this.C = C/coef;
			this.D = D/coef;
		}

		/// <summary>
		/// Evaluates A*x + B*y + C*z + D. This equals a distance only when (A, B, C) has unit
		/// length.
		/// </summary>
		public float DistanceToPoint(BrumeVector pt)
		{
			return this.A * pt.X + this.B * pt.Y + this.C * pt.Z + this.D;
		}

	}
}
