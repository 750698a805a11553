/*
 * Integer event IDs for drag start, drag, dragging, drag end and world clicks, each computed once
 * when the type initialises, from its name through RuntimeId.ToRuntimeId.
 */
using UniFramework;
using UnityEngine;

namespace GunAssembly
{
    public static class GunInputEvent
    {
        public static readonly int ON_DRAG_START = RuntimeId.ToRuntimeId("ON_DRAG_START");
        
        public static readonly int ON_DRAG = RuntimeId.ToRuntimeId("ON_DRAG");
        public static readonly int ON_DRAGGING = RuntimeId.ToRuntimeId("ON_DRAGGING");
        public static readonly int ON_DRAG_END = RuntimeId.ToRuntimeId("ON_DRAG_END");
        public static readonly int ON_WORLD_CLICK = RuntimeId.ToRuntimeId("ON_WORLD_CLICK");
    }
}
