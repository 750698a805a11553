// Stand-in for the rope packages GogoGaga.OptimizedRopesAndCables and BobJeltes.RopeSystem (scene components), written from the project's callers.
using UnityEngine;

namespace GogoGaga.OptimizedRopesAndCables
{
    /// <summary>A rope between two points; only its length is set by the project.</summary>
    public class Rope : MonoBehaviour
    {
        public float ropeLength = 1f;
    }
}

namespace BobJeltes.RopeSystem
{
    /// <summary>The project only imports this namespace; this empty component makes it exist.</summary>
    public class RopeSystemComponent : MonoBehaviour { }
}
