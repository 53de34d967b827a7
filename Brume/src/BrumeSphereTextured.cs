/*
 * A lit, textured sphere object that registers a bounding sphere of the given radius at the origin
 * and builds its mesh from radius, slices and stacks. The short constructor uses radius 0.5 with
 * 20 slices and 20 stacks.
 */
namespace Brume
{
	public class BrumeSphereTextured : BrumeLightedObject
	{
		public BrumeSphereTextured(Brume brume, string name): this(brume, name, 0.5f, 20, 20)
		{
		}
		
		/// <summary>
		/// Shared by all instances and increased on every construction, so each sphere's mesh gets
		/// a distinct name.
		/// </summary>
		private static int count = 0;
		
		public BrumeSphereTextured (Brume brume, string name, float radius, int slices, int stacks): base (brume, name)
		{
			

			AddBoundingSphere (
			new BrumeBoundingSphere(new BrumeVector(0, 0, 0), radius));
						
			// slices becomes Rings and stacks becomes Segments.
			Mesh = new BrumeSphereMeshTextured (brume, "BrumeSphereMeshTextured" + count++, radius, slices, stacks);
		}

	}//class BrumeSphereTextured
}
