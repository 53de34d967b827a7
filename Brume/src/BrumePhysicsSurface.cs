namespace Brume
{
    /// <summary>
    /// Contact surface of a collision shape. BrumeCollisions combines the surfaces of both shapes
    /// into the ODE contact parameters.
    /// </summary>
    public class BrumePhysicsSurface
    {
        private float friction = 1.0f;
        private float slip = 0;
        private float bounceValue = 0;
        private float minimumBounceVelocity = 0;
        private bool bouncy = false;

        /// <summary>
        /// Coulomb friction coefficient (ODE mu).
        /// </summary>
        public float Friction
        {
            get { return this.friction; }
            set { this.friction = value; }
        }

        /// <summary>
        /// Force dependent slip; zero or less means friction in all directions.
        /// </summary>
        public float Slip
        {
            get { return this.slip; }
            set { this.slip = value; }
        }

        /// <summary>
        /// Restitution, from 0 (no bounce) to 1 (full bounce); only used when Bouncy.
        /// </summary>
        public float BounceValue
        {
            get { return this.bounceValue; }
            set { this.bounceValue = value; }
        }

        /// <summary>
        /// Incoming velocity below which the shape does not bounce.
        /// </summary>
        public float MinimumBounceVelocity
        {
            get { return this.minimumBounceVelocity; }
            set { this.minimumBounceVelocity = value; }
        }

        public bool Bouncy
        {
            get { return this.bouncy; }
            set { this.bouncy = value; }
        }
    }
}
