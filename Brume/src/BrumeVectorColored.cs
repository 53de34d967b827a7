/*
 * Builds a lighted object that draws vector v from the origin, with v as the bounding sphere's
 * diameter: v = (4,0,0) gives centre (2,0,0) and radius 2.
 */
using System.Drawing;

namespace Brume
{
	public class BrumeVectorColored: BrumeLightedObject
	{
		public BrumeVectorColored(Brume brume, string name, BrumeVector v) : this(brume, name, v, Color.White)
		{			
		}
		
		private static int count = 0;
		
		public BrumeVectorColored (Brume brume, string name, BrumeVector v, Color color) : base (brume, name)
		{
			BrumeVector center = v;
			center.X = center.X / 2;
			center.Y = center.Y / 2;
			center.Z = center.Z / 2;
			float radius = center.Length();

			AddBoundingSphere (
			new BrumeBoundingSphere(center, radius));
			
			// The shared static count gives each mesh a distinct name.
			Mesh = new BrumeVectorMeshColored (brume, "BrumeVectorMeshColored" + count++, v, color);
		}
	}
}
