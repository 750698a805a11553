/*
 * Holds a sample event id made from the key "Event.Sample".
 */
using UniFramework;

namespace BrickGame
{
    public static class TestEvent
    {
        public static readonly int s_SampleEvent = RuntimeId.ToRuntimeId("Event.Sample");
    }
}
