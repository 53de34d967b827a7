using Microsoft.DirectX;

namespace Brume
{
    /// <summary>
    /// a brumeRotationKey contains informations about the rotation of a element
    /// </summary>
    public struct BrumeRotationKey
    {
        /// <summary>
        /// time at which the rotation occured
        /// </summary>
        public double Time;

        /// <summary>
        /// Rotation around the axis of the object
        /// </summary>
        public BrumeQuaternion Rotation;
    }
}
