/*
 * Wraps an ODE capped cylinder geom as a collision shape. The first constructor only forwards to
 * the second using the engine's collision-world space. The second lets the base class record the
 * space and source object, then builds the geom in that space and stores this wrapper in the
 * geom's UserData, so code holding only the geom can get back to this object.
 */
using Ode;

namespace Brume
{
    /// <summary>
    /// A cylinder collision shape.
    /// </summary>
    public class BrumeCollisionCylinder : BrumeCollisionShape
    {
        private BrumePhysicsObject bodyPhysics;

        public BrumePhysicsObject BodyPhysics
        {
            get
            {
                return bodyPhysics;
            }
            set
            {
                bodyPhysics = value;
            }
        }

        public BrumeCollisionCylinder(Brume brume, float radius, float length, BrumeObject obj)
            : this(brume.CollisionWorld.CollisionSpace, radius, length, obj)
        { }
        public BrumeCollisionCylinder(BrumeCollisionSpace space, float radius, float length, BrumeObject obj)
            : base(space, obj)
        {
            //adding the collision geom/shape
            this.CollisionShape =
                new CappedCylinderGeom(space, radius, length);
            this.CollisionShape.UserData = this;
        }
    }
}
