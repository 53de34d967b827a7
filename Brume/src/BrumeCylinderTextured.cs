/*
 * Textured cylinder object that stores its radius and height and adds a bounding sphere centred on
 * the origin. It builds its mesh under a name numbered by a static counter, so each instance gets
 * a distinct mesh name.
 */
namespace Brume
{
	public class BrumeCylinderTextured : BrumeLightedObject
	{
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

		public BrumeCylinderTextured(Brume brume, string name)
			: this(brume, name, 0.5f, 1f, 20)
		{}

		public BrumeCylinderTextured(Brume brume, string name, float radius, float height, int nbrSubdiv)
			: base(brume, name)
		{
			this.radius = radius;
			this.height = height;

			// The sphere radius is the distance from the centre to a rim point. A radius of 0.5
			// and a height of 1 give about 0.707.
			BrumeVector maxPt = new BrumeVector(radius, height/2f, 0);
			float sphereRadius = maxPt.Length();

			AddBoundingSphere(new BrumeBoundingSphere(new BrumeVector(0, 0, 0), sphereRadius));

			this.Mesh = new BrumeCylinderMeshTextured(brume, "BrumeCylinderMeshTextured" + count++, radius, height, nbrSubdiv);
		}
	}
}
