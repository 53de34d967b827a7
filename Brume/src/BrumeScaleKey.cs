using Microsoft.DirectX;

namespace Brume
{
    /// <summary>
    /// a brumeScaleKey contains informations about the scale of an element
    /// </summary>
    public struct BrumeScaleKey
    {
        /// <summary>
        /// time at wich the scale has occured
        /// </summary>
        public double Time;

        /// <summary>
        /// new scale factor for the object
        /// </summary>
        public BrumeVector Scale;
    }
}
