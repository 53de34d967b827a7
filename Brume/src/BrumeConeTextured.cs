/*
 * Builds a lit cone object that gets a bounding sphere from its dimensions and a textured cone
 * mesh with a unique name.
 */
namespace Brume {
    using Microsoft.DirectX;

    public class BrumeConeTextured : BrumeLightedObject {
        private static int count = 0;

        /// <summary>
        /// The defaults are radiusUp 0, radiusDown 0.5, height 1 and 20 subdivisions.
        /// </summary>
        public BrumeConeTextured(Brume brume, string name) : this(brume, name, 0, 0.5f, 1, 20) {
        }

        public BrumeConeTextured(Brume brume, string name, float radiusUp, float radiusDown, float height, int nbrSubdiv)
            : base(brume, name) {
            float maxRadius = radiusUp;
            if(radiusDown > radiusUp) {
                maxRadius = radiusDown;
            }
            // The sphere radius is the hypotenuse of the larger radius and half the height. For
            // radii 0 and 0.5 with height 1, p = (0.5, 0.5, 0), so the radius is about 0.707.
            BrumeVector p = new BrumeVector(maxRadius, height / 2.0f, 0);
            maxRadius = p.Length();
            AddBoundingSphere(new BrumeBoundingSphere(new BrumeVector(0, 0, 0), maxRadius));

            // The static counter is shared by every instance, so each mesh gets its own numbered
            // name.
            Mesh = new BrumeConeMeshTextured(brume, "BrumeConeMeshTextured" + count++, radiusUp, radiusDown, height, nbrSubdiv);
        }
    }
}
