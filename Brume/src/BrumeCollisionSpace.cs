using Ode;

namespace Brume
{
    /// <summary>
    /// The ODE space holding the engine's collision shapes; Collide comes from Ode.Space.
    /// </summary>
    public class BrumeCollisionSpace : Space
    {
        /// <summary>
        /// Takes the shape's geom out of this space, so it is no longer tested.
        /// </summary>
        public void RemoveCollisionShape(BrumeCollisionShape shape)
        {
            this.Remove(shape.CollisionShape);
        }
    }
}
