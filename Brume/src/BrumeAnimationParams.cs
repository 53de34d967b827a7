namespace Brume
{
    /// <summary>
    /// params of brume animations
    /// </summary>
    public enum BrumeAnimationParams
    {
        /// <summary>
        /// animation with rotation, scale, translation
        /// </summary>
        TYPE_RST = 0,

        /// <summary>
        /// animation with rotation, scale, translation, and LTM for left team mates (right moves)
        /// </summary>
        TYPE_RST_LTMTranslation = 1,

        /// <summary>
        /// play animation in loop
        /// </summary>
        PLAY_LOOP,

        /// <summary>
        /// play animation once
        /// </summary>
        PLAY_ONCE,
    }
}
