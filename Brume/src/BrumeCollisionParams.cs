namespace Brume
{
    /// <summary>
    /// params for collision shape initialization
    /// </summary>
    public enum BrumeCollisionParams
    {
        /// <summary>
        /// get shape dimensions from bounding box
        /// </summary>
        SHAPE_FROM_BOUNDING_BOX = 0,

        /// <summary>
        /// get shape dimensions from bounding spheres
        /// </summary>
        SHAPE_FROM_BOUNDING_SPHERE = 1
    }
}
