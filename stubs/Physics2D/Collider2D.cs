// Stand-in for Unity's 2D bodies and colliders (UnityEngine Physics2D module): Rigidbody2D, Collider2D and its shapes; written from the project's callers.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A body moved by Physics2D.Simulate. Dynamic bodies with a circle collider collide; others just move by their velocity.</summary>
    public class Rigidbody2D : Component
    {
        public Vector2 linearVelocity;
        public bool simulated = true;
        public float gravityScale = 1f;
        public float angularDamping = 0.05f;
        public PhysicsMaterial2D sharedMaterial;
        public CollisionDetectionMode2D collisionDetectionMode;
        public RigidbodyConstraints2D constraints;
    }

    /// <summary>Base of the 2D colliders. Geometry is read from the object's world transform at each step.</summary>
    public abstract class Collider2D : Behaviour
    {
        public enum CompositeOperation { None, Merge, Intersect, Difference, Flip }

        public bool isTrigger;
        public PhysicsMaterial2D sharedMaterial;
        public Vector2 offset;
        public CompositeOperation compositeOperation;

        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();

        /// <summary>Material used for contacts: the collider's, else its body's.</summary>
        internal PhysicsMaterial2D EffectiveMaterial
        {
            get
            {
                if (sharedMaterial != null) return sharedMaterial;
                var rb = attachedRigidbody;
                return rb != null ? rb.sharedMaterial : null;
            }
        }

        /// <summary>The composite this collider is merged into, or null when it acts on its own.</summary>
        internal CompositeCollider2D MergedInto()
        {
            if (compositeOperation == CompositeOperation.None || this is CompositeCollider2D) return null;
            var rb = attachedRigidbody;
            if (rb == null) return null;
            var comp = rb.GetComponent<CompositeCollider2D>();
            return comp != null && comp.enabled && comp.gameObject.activeInHierarchy ? comp : null;
        }

        internal Vector2 World(Vector2 local) => (Vector2)transform.TransformPoint(new Vector3(local.x, local.y, 0f));

        internal float ScaleXY
        {
            get { var s = transform.lossyScale; return Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)); }
        }

        /// <summary>Adds this collider's world-space shapes, reported as belonging to owner.</summary>
        internal abstract void AddShapes(List<Physics2D.Shape> into, Collider2D owner);

        internal void AddPolygon(List<Physics2D.Shape> into, Collider2D owner, Vector2[] local, bool closed, float radius)
        {
            if (local == null || local.Length == 0) return;
            var verts = new Vector2[local.Length];
            for (int i = 0; i < local.Length; i++) verts[i] = World(local[i] + offset);
            into.Add(new Physics2D.Shape { owner = owner, source = this, verts = verts, closed = closed && verts.Length > 2, radius = radius });
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        public float edgeRadius;

        internal override void AddShapes(List<Physics2D.Shape> into, Collider2D owner)
        {
            var h = size * 0.5f;
            AddPolygon(into, owner, new[] { new Vector2(-h.x, -h.y), new Vector2(h.x, -h.y), new Vector2(h.x, h.y), new Vector2(-h.x, h.y) }, true, edgeRadius * ScaleXY);
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override void AddShapes(List<Physics2D.Shape> into, Collider2D owner)
        {
            into.Add(new Physics2D.Shape { owner = owner, source = this, verts = new[] { World(offset) }, radius = radius * ScaleXY });
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };

        internal override void AddShapes(List<Physics2D.Shape> into, Collider2D owner) => AddPolygon(into, owner, points, true, 0f);
    }

    public class EdgeCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };
        public float edgeRadius;

        internal override void AddShapes(List<Physics2D.Shape> into, Collider2D owner) => AddPolygon(into, owner, points, false, edgeRadius * ScaleXY);
    }

    /// <summary>
    /// Merges the colliders of its body that have a compositeOperation set. Geometry is always current
    /// (every step reads the parts where they are), so generation type only matters for the API.
    /// Contacts and callbacks are reported for the composite, on its own GameObject.
    /// </summary>
    [RequireComponent(typeof(Rigidbody2D))]
    public class CompositeCollider2D : Collider2D
    {
        public enum GenerationType { Synchronous, Manual }
        public enum GeometryType { Outlines, Polygons }

        public GenerationType generationType;
        public GeometryType geometryType;

        public void GenerateGeometry() { }

        internal override void AddShapes(List<Physics2D.Shape> into, Collider2D owner)
        {
            var rb = attachedRigidbody;
            foreach (var part in GetComponentsInChildren<Collider2D>())
            {
                if (part == this || !part.enabled || part.compositeOperation == CompositeOperation.None) continue;
                if (part.attachedRigidbody != rb) continue;
                part.AddShapes(into, owner);
            }
        }
    }
}
