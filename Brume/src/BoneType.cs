namespace Brume
{
    /// <summary>
    /// Define types of bones available.
    /// </summary>
    public enum BoneType
    {
        /// <summary>
        /// Deformable via skin.
        /// </summary>
        DEFORMABLE=0,
        /// <summary>
        /// Nub bone. Last bone in hierarchy. Has no weights, but used for bone 
        /// world-space transform computation. Therefore, have hierarchy 
        /// structure. Final bone in hierarchy cannot be NUB.
        /// </summary>
        NUB_BONE=1,

        /// <summary>
        /// unknown type
        /// </summary>
        UNKNOWN,

        /// <summary>
        /// rigid bone
        /// </summary>
        RIGID,
    }
}
