// Stand-in for Unity's 2D physics value types (UnityEngine Physics2D module): enums, material, contacts, hits, filters; written from the project's callers.
namespace UnityEngine
{
    public enum SimulationMode2D { FixedUpdate = 0, Update = 1, Script = 2 }
    public enum CollisionDetectionMode2D { Discrete = 0, Continuous = 1 }

    [System.Flags]
    public enum RigidbodyConstraints2D
    {
        None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezeRotation = 4,
        FreezePosition = FreezePositionX | FreezePositionY, FreezeAll = FreezePosition | FreezeRotation
    }

    /// <summary>Bounce and friction of a collider or body. Mixed as Box2D does: bounciness by max, friction by geometric mean.</summary>
    public class PhysicsMaterial2D : Object
    {
        public float bounciness;
        public float friction = 0.4f;

        public PhysicsMaterial2D() { }
        public PhysicsMaterial2D(string name) { this.name = name; }
    }

    /// <summary>One contact of a collision, as seen from the collider that receives the message.</summary>
    public struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }
        /// <summary>Points from the other collider towards the receiving one.</summary>
        public Vector2 normal { get; internal set; }
        /// <summary>Distance between the shapes at the contact; negative when they overlap.</summary>
        public float separation { get; internal set; }
        public Vector2 relativeVelocity { get; internal set; }
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public Rigidbody2D rigidbody => collider == null ? null : collider.attachedRigidbody;
        public Rigidbody2D otherRigidbody => otherCollider == null ? null : otherCollider.attachedRigidbody;
    }

    /// <summary>What OnCollision*2D receives: "collider" is the other one, "otherCollider" the receiver's own.</summary>
    public class Collision2D
    {
        internal ContactPoint2D[] m_Contacts = new ContactPoint2D[0];

        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public Rigidbody2D rigidbody => collider == null ? null : collider.attachedRigidbody;
        public Rigidbody2D otherRigidbody => otherCollider == null ? null : otherCollider.attachedRigidbody;
        public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : collider?.gameObject;
        public Transform transform => gameObject == null ? null : gameObject.transform;
        /// <summary>The other body's velocity relative to the receiver's, before the impact.</summary>
        public Vector2 relativeVelocity { get; internal set; }
        public ContactPoint2D[] contacts => m_Contacts;
        public int contactCount => m_Contacts.Length;
        public ContactPoint2D GetContact(int index) => m_Contacts[index];
    }

    /// <summary>Result of a cast; the fields stay settable as in Unity.</summary>
    public struct RaycastHit2D
    {
        public Vector2 centroid { get; set; }
        public Vector2 point { get; set; }
        public Vector2 normal { get; set; }
        public float distance { get; set; }
        public float fraction { get; set; }
        public Collider2D collider { get; internal set; }
        public Rigidbody2D rigidbody => collider == null ? null : collider.attachedRigidbody;
        public Transform transform => collider == null ? null : collider.transform;

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    /// <summary>Filter for overlap queries: only the layer mask part is read.</summary>
    public struct ContactFilter2D
    {
        public bool useLayerMask;
        public LayerMask layerMask;

        internal bool Accepts(Collider2D c) => !useLayerMask || ((1 << c.gameObject.layer) & layerMask.value) != 0;
    }
}
