namespace Brume
{
    /// <summary>
    /// params for shadre object to be setted
    /// </summary>
    public enum BrumeShaderParams
    {
        /// <summary>
        /// Values run from 0 in declaration order. Reordering changes their numbers.
        /// </summary>
        SELF = 0,
        NULL,

        WORLD,
        VIEW,
        RIGHT,
        UP,
        DIR,
        POSITION,
        PROJECTION,

        WORLD_VIEW,
        WORLD_VIEW_PROJECTION,

        WORLD_INVERT_TRANSPOSE
    }
}
