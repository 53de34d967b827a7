/*
 * Builds a lit flat disc object with a colored mesh and a bounding sphere centered at the origin.
 */
namespace Brume {
    using System.Drawing;
    using Microsoft.DirectX;

    public class BrumeDiscColored : BrumeLightedObject {
        private static int count = 0;

        public BrumeDiscColored(Brume brume, string name) : this(brume, name, 0.5f, 40, Color.White) {
        }

        public BrumeDiscColored(Brume brume, string name, float radius, int nbrSubdiv, Color color) : base(brume, name) {
            // The disc is flat, so a sphere with the disc's own radius encloses it.
            AddBoundingSphere(new BrumeBoundingSphere(new BrumeVector(0, 0, 0), radius));
            // The shared static counter gives each mesh a distinct name.
            Mesh = new BrumeDiscMeshColored(brume, "BrumeDiscMeshColored" + count++, radius, nbrSubdiv, color);
        }
    }
}
