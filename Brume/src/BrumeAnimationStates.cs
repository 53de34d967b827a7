namespace Brume
{
    /// <summary>
    /// Where an object is in its animation.
    /// </summary>
    public class BrumeAnimationStates
    {
        /// <summary>
        /// time played since the animation started, in seconds
        /// </summary>
        public double CurrentTime;

        /// <summary>
        /// PLAY_LOOP starts again at the end, PLAY_ONCE stops on the last pose
        /// </summary>
        public BrumeAnimationParams PlayMode = BrumeAnimationParams.PLAY_LOOP;

        /// <summary>
        /// set when a PLAY_ONCE animation has reached its end
        /// </summary>
        public bool Terminated;
    }
}
