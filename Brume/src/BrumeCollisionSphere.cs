/*
 * Wraps an ODE sphere geom of the given radius, placed either in a Brume instance's collision
 * space or in an explicitly given space, and links the geom back to this wrapper through UserData.
 */
namespace Brume
{
    public class BrumeCollisionSphere : BrumeCollisionShape
    {
        public BrumeCollisionSphere(Brume brume, float radius, BrumeObject obj) : this(brume.CollisionWorld.CollisionSpace, radius, obj)
        {
        }

        public BrumeCollisionSphere(BrumeCollisionSpace space, float radius, BrumeObject obj) : base(space, obj)
        {
            this.CollisionShape            = new Ode.SphereGeom(space, radius);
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
