/*
 * Holds the event id that buttons send, together with a sound key, to request audio.
 */
using UniFramework;


namespace BrickGame
{
    public static class AudioEvent
    {
        public static readonly int s_AudioEvent = RuntimeId.ToRuntimeId("Event.Audio");
    }
}
