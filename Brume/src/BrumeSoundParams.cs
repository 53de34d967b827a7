/*
 * Sound option values: play modes, then music states, then sound states, numbered upward from
 * PLAY_ONCE = 0.
 */
namespace Brume
{
    /// <summary>
    /// all sound options params
    /// </summary>
    public enum BrumeSoundParams
    {
        PLAY_ONCE = 0,
        PLAY_LOOP,

        MUSIC_STATE_NO,
        MUSIC_STATE_PAUSED,
        MUSIC_STATE_PLAYS,
        MUSIC_STATE_STOPPED,

        SOUND_STATE_NO,
        SOUND_STATE_LOOPING,
        SOUND_STATE_PLAYS,
        SOUND_STATE_TERMINATED,
    }
}
