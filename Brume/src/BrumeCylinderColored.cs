/*
 * Builds a colored cylinder object: it keeps its radius and height, adds a bounding sphere at the
 * origin that encloses the cylinder, and attaches a new colored cylinder mesh.
 */
using System.Drawing;

namespace Brume
{
	public class BrumeCylinderColored : BrumeLightedObject
	{
		/// <summary>
		/// Shared by all instances and bumped per mesh, so each generated mesh name is distinct.
		/// </summary>
		static int count = 0;

		private float radius;
		public float Radius
		{
			get { return radius; }
			set { radius = value; }
		}
		private float height;
		public float Height
		{
			get { return height; }
			set { height = value; }
		}

		public BrumeCylinderColored(Brume brume, string name)
			: this(brume, name, 0.5f, 1f, 20, Color.White)
		{}

		public BrumeCylinderColored(Brume brume, string name, float radius, float height, int nbrSubdiv, Color color)
			: base(brume, name)
		{
			this.radius = radius;
			this.height = height;

			// The farthest point is at radius sideways and half the height along the axis.
			BrumeVector maxPt = new BrumeVector(radius, height/2f, 0);
			// With the defaults, radius 0.5 and height 1, sqrt(0.25 + 0.25) gives about 0.707.
			float sphereRadius = maxPt.Length();

			AddBoundingSphere(new BrumeBoundingSphere(new BrumeVector(0, 0, 0), sphereRadius));

			this.Mesh = new BrumeCylinderMeshColored(brume, "BrumeCylinderMeshColored" + count++, radius, height, nbrSubdiv, color);
		}
	}
}
