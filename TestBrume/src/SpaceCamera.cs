/*
 * A fixed camera at (15, 10, 0) that looks toward negative X and a little down, with +Y as up.
 */
using System;
using Brume;

namespace TestBrume
{
    class SpaceCamera : BrumeCamera
    {
        #region Constructor
        /// <summary>
        /// Constructeur
        /// </summary>
        /// <param name="pBrume"></param>
        /// <param name="pName"></param>
        public SpaceCamera(Brume.Brume pBrume, String pName)
            : base(pBrume, pName)
        {
            // The -0.4 Y part tilts the view downward; both vectors are normalised to unit length
            // before Orient.
            BrumeVector lookDirection = new BrumeVector(-1, -0.4f, 0);
            lookDirection.Normalize();
            BrumeVector verticalDirection = new BrumeVector(0f, 1.0f, 0f);
            verticalDirection.Normalize();

            this.Pos = new BrumeVector(15.0f, 10f, 0.0f);
            this.Orient(lookDirection, verticalDirection);
            // Anything nearer than 0.05 or farther than 1000 is clipped; the 200-unit skybox faces
            // fit inside this range.
            this.ChangeNearFarDistances(0.05f, 1000);
        }

        #endregion
    }
}
