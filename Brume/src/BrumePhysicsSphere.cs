/*
 * Gives the ODE body the mass of a solid sphere of the stored radius at the inherited density.
 */
using Ode ;
using Microsoft.DirectX;

namespace Brume
{
    public class BrumePhysicsSphere : BrumePhysicsObject
    {
        protected float radius ;

        public BrumePhysicsSphere(Brume brume, BrumePhysics physics, float radius)
            : base(brume, physics)
        {
            this.radius = radius ;
            this.UpdateMass();
        }

        protected override void UpdateMass()
        {
            this.odeBodyMass.SetSphere(1.0f, radius);
            // Unit-density mass times Density: radius 1, density 2 gives 2 × 4.19 ≈ 8.38.
            this.odeBodyMass.Adjust(this.Density * (float)this.odeBodyMass.mass);
            this.odeBody.SetMass(this.odeBodyMass);
        }
    }
}
