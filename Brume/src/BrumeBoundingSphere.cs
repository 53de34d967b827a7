using System;

namespace Brume
{
	/// <summary>
	/// Sphere around an object in its own space (Center, Radius). The engine keeps the
	/// Transformed* copy in world space up to date as the object moves.
	/// </summary>
	public class BrumeBoundingSphere
	{
		public BrumeVector Center;
		public float Radius;
		public BrumeVector TransformedCenter;
		public float TransformedRadius;

		public BrumeBoundingSphere(BrumeVector center, float radius)
		{
			Center = center;
			Radius = radius;
			TransformedCenter = center;
			TransformedRadius = radius;
		}

		/// <summary>
		/// True when the two world-space spheres overlap or touch.
		/// </summary>
		public bool IntersectsTransformedSphere(BrumeBoundingSphere sphere)
		{
			float radii = TransformedRadius + sphere.TransformedRadius;
			return (BrumeVector.DistanceSq(TransformedCenter, sphere.TransformedCenter) <= radii * radii);
		}
	}
}
