namespace Brume {
    using System;

    /// <summary>
    /// A camera turned and moved like a first-person view: it turns around the world's vertical
    /// axis and around its own Right axis, and moves by a given offset.
    /// </summary>
    public class BrumeFPSCamera : BrumeCamera {
        public BrumeFPSCamera(Brume brume, string name, BrumeVector pos, BrumeVector dir, BrumeVector up) : base(brume, name, pos, dir, up) {
        }

        /// <summary>
        /// Turns the camera, angles in degrees: positive yaw turns right, positive pitch looks down.
        /// </summary>
        public void FPSOrient(float yaw, float pitch) {
            BrumeVector vertical = new BrumeVector(0, 1, 0);
            BrumeVector dir = Rotate(this.Dir, vertical, yaw);
            BrumeVector right = Rotate(this.Right, vertical, yaw);
            right.Normalize();
            dir = Rotate(dir, right, pitch);
            dir.Normalize();
            this.Orient(dir, BrumeVector.Cross(dir, right));
        }

        /// <summary>
        /// Moves the camera by the given offset.
        /// </summary>
        public void FPSMove(BrumeVector move) {
            this.Pos += move;
        }

        // Rotates v around the unit vector axis (Rodrigues' formula).
        private static BrumeVector Rotate(BrumeVector v, BrumeVector axis, float degrees) {
            float angle = degrees * (float)Math.PI / 180f;
            float cos = (float)Math.Cos(angle);
            float sin = (float)Math.Sin(angle);
            return v * cos + BrumeVector.Cross(axis, v) * sin + axis * (BrumeVector.Dot(axis, v) * (1 - cos));
        }
    }
}
