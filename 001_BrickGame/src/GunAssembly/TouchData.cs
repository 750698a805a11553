/*
 * A mutable touch record that TouchField fills and reuses for every event it raises.
 */
using UnityEngine;

namespace GunAssembly
{
    public class TouchData
    {
        public Vector2 NormalizedPosition;
        public Vector2 Viewport;
        public Vector2 Delta;
        public Vector2 Position;
        public Vector2 StartPos;
    }
}
