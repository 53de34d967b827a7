using System.Drawing;

using Microsoft.DirectX;

namespace Brume
{
    /// <summary>
    /// represents a particle model with algorithmic values
    /// </summary>
    public struct BrumeParticle
    {
        /// <summary>
        /// true if particle is activated
        /// </summary>
        public bool Enabled;

        /// <summary>
        /// size of billboard
        /// </summary>
        public float Size;

        /// <summary>
        /// age of particle
        /// </summary>
        public float Age;

        // particle world position
        public BrumeVector Position;

        /// <summary>
        /// Old world position
        /// </summary>
        public BrumeVector OldPosition;

        /// <summary>
        /// motion direction
        /// </summary>
        public BrumeVector Velocity;

        /// <summary>
        /// acceleration
        /// </summary>
        public BrumeVector Acceleration;
    }
}
