namespace Brume
{
    /// <summary>
    /// ODE box geometry with side lengths lx, ly, lz. UserData points back to this wrapper so
    /// collision callbacks can reach the Brume object.
    /// </summary>
    public class BrumeCollisionBox : BrumeCollisionShape
    {
        public BrumeCollisionBox(Brume brume, float lx, float ly, float lz, BrumeObject obj) : this(brume.CollisionWorld.CollisionSpace, lx, ly, lz, obj)
        {
        }

        public BrumeCollisionBox(BrumeCollisionSpace space, float lx, float ly, float lz, BrumeObject obj) : base(space, obj)
        {
            this.CollisionShape            = new Ode.BoxGeom(space, lx, ly, lz);
            this.CollisionShape.UserData   = this;
        }

        private BrumePhysicsObject bodyPhysics;

        public BrumePhysicsObject BodyPhysics
        {
            get { return this.bodyPhysics; }
            set { this.bodyPhysics = value; }
        }
 
    }
}
