/*
 * Textured torus object whose bounding sphere has radius holeRadius + 2 * torusRadius, which is
 * 0.5 with the defaults. Its mesh name is numbered by a static counter.
 */
namespace Brume
{
	public class BrumeTorusTextured : BrumeLightedObject
	{
		static int count = 0;

		public BrumeTorusTextured(Brume brume, string name)
			: this(brume, name, 0.3f, 0.1f, 20)
		{}

		public BrumeTorusTextured(Brume brume, string name, float holeRadius, float torusRadius, int torusPrecision)
			: base(brume, name)
		{
			AddBoundingSphere(new BrumeBoundingSphere(new BrumeVector(0, 0, 0), holeRadius + torusRadius * 2f));

			this.Mesh = new BrumeTorusMeshTextured(brume, "BrumeTorusMeshTextured" + count++, holeRadius, torusRadius, torusPrecision);
		}
	}
}
