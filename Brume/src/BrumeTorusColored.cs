using System.Drawing;


using Microsoft.DirectX.Direct3D;

namespace Brume
{
    /// <summary>
    /// torus with a color and lighting
    /// </summary>
    public class BrumeTorusColored : BrumeLightedObject
    {
        /// <summary>
        /// number of torus colored in world
        /// </summary>
        private static int count = 0;

        /// <summary>
        /// Brume torus constructor
        /// </summary>
        /// <param name="brume">brume instance where to add this object</param>
        /// <param name="name">name of the torus</param>
        public BrumeTorusColored(Brume brume, string name)
            : this(brume, name, 0.3f, 0.1f, 20, Color.White) {

        }

        /// <summary>
        /// Brume torus constructor
        /// </summary>
        /// <param name="brume">brume instance where to add this object</param>
        /// <param name="name">name of the torus</param>
        /// <param name="holeRadius">radius from holde of the torus</param>
        /// <param name="torusRadius">radius of section of the torus</param>
        /// <param name="torusPrecision">number of faces of torus</param>
        /// <param name="color">color of the torus</param>
        public BrumeTorusColored(Brume brume, string name, float holeRadius, float torusRadius, int torusPrecision, Color color)
            : base(brume, name) {

            // bounding sphere of the object
            AddBoundingSphere(new BrumeBoundingSphere(new BrumeVector(0, 0, 0), holeRadius + (torusRadius * 2)));

            // essential geometric mesh for drawing
            Mesh = new BrumeTorusMeshColored(brume, "BrumeTorusMeshColored" + count++, 
                                holeRadius, torusRadius, torusPrecision, color);
        }
    }
}
