namespace Brume
{
    /// <summary>
    /// params for physic body initialization
    /// </summary>
    public enum BrumePhysicsParams
    {
        /// <summary>
        /// use bounding boxes for creation and get geom dimensions from bounding box
        /// </summary>
        BODY_FROM_BOUNDING_BOX = 0,

        /// <summary>
        /// use bounding spheres for creation and get geom dimensions from bounding spheres
        /// </summary>
        BODY_FROM_BOUNDING_SPHERE
    }
}
