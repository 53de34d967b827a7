using Ode ;

namespace Brume
{
    /// <summary>
    /// Rigid body with the mass of a capped cylinder along its local Z axis, matching
    /// BrumeCollisionCylinder and the cylinder meshes.
    /// </summary>
    public class BrumePhysicsCylinder : BrumePhysicsObject
    {
        protected float radius ;
        protected float length ;

        public BrumePhysicsCylinder(Brume brume, BrumePhysics physics, float radius, float length)
            : base(brume, physics)
        {
            this.radius = radius ;
            this.length = length ;
            this.UpdateMass();
        }

        protected override void UpdateMass()
        {
            // Direction 3 is the Z axis.
            this.odeBodyMass.SetCappedCylinder(1.0f, 3, radius, length);
            this.odeBodyMass.Adjust(this.Density * (float)this.odeBodyMass.mass);
            this.odeBody.SetMass(this.odeBodyMass);
        }
    }
}
