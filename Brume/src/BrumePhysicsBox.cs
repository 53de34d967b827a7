using Microsoft.DirectX;

namespace Brume {
    public class BrumePhysicsBox : BrumePhysicsObject {
        protected float lx, ly, lz;

        public BrumePhysicsBox(Brume brume, BrumePhysics physics, float lx, float ly, float lz) : base(brume, physics) {
            this.lx = lx;
            this.ly = ly;
            this.lz = lz;
            UpdateMass();
        }

        /// <summary>
        /// Builds a unit-density box mass from the side lengths, then scales it by Density before
        /// giving it to the body.
        /// </summary>
        protected override void UpdateMass() {
            odeBodyMass.SetBox(1, lx, ly, lz);
            odeBodyMass.Adjust(Density * (float)odeBodyMass.mass);
            odeBody.SetMass(odeBodyMass);
        }
    }
}
