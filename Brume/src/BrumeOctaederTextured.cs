/*
 * Creates a lighted object with a 0.75 bounding sphere at the origin and an octahedron mesh; the
 * static counter gives each mesh a distinct name.
 */
namespace Brume
{
    public class BrumeOctaederTextured : BrumeLightedObject
    {
        static int count = 0;

        public BrumeOctaederTextured(Brume brume, string name) : base(brume, name)
        {
            this.AddBoundingSphere(new BrumeBoundingSphere(new BrumeVector(0, 0, 0), 0.75f));

            this.Mesh = new BrumeOctaederMeshTextured(brume, "BrumeOctaederMeshTextured"+(count++));
        }
    }
}
