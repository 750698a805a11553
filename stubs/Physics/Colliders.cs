// Stand-in for Unity's 3D colliders and Rigidbody (UnityEngine Physics module): ray intersection against box, sphere, capsule and mesh-bounds shapes; written from the project's callers.

namespace UnityEngine
{
    /// <summary>Base of the 3D colliders; shapes follow the object's world transform.</summary>
    public abstract class Collider : Behaviour
    {
        public bool isTrigger;

        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        /// <summary>World-space axis-aligned box around the shape.</summary>
        public abstract Bounds bounds { get; }

        /// <summary>Nearest entry of the ray (origin outside the shape) within maxDistance.</summary>
        internal abstract bool Intersect(Ray ray, float maxDistance, out float distance, out Vector3 normal, out Vector2 uv);

        /// <summary>World AABB of a local box (centre, size) under this object's transform.</summary>
        internal Bounds BoxBounds(Vector3 center, Vector3 size)
        {
            var b = new Bounds(transform.TransformPoint(center), Vector3.zero);
            var h = size * 0.5f;
            for (int i = 0; i < 8; i++)
                b.Encapsulate(transform.TransformPoint(center + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z)));
            return b;
        }

        /// <summary>Ray against an oriented box given in local space; uv is the hit face's local coordinates in 0..1.</summary>
        internal bool IntersectBox(Vector3 center, Vector3 size, Ray ray, float maxDistance, out float distance, out Vector3 normal, out Vector2 uv)
        {
            distance = 0f; normal = Vector3.zero; uv = Vector2.zero;
            var w = transform.worldToLocalMatrix;
            var o = w.MultiplyPoint3x4(ray.origin) - center;
            var d = w.MultiplyVector(ray.direction);
            var h = size * 0.5f;
            float tEnter = float.NegativeInfinity, tExit = float.PositiveInfinity;
            int axis = -1;
            for (int a = 0; a < 3; a++)
            {
                if (Mathf.Abs(d[a]) < 1e-9f)
                {
                    if (o[a] < -h[a] || o[a] > h[a]) return false;
                    continue;
                }
                float t1 = (-h[a] - o[a]) / d[a], t2 = (h[a] - o[a]) / d[a];
                if (t1 > t2) { var s = t1; t1 = t2; t2 = s; }
                if (t1 > tEnter) { tEnter = t1; axis = a; }
                tExit = Mathf.Min(tExit, t2);
            }
            if (axis < 0 || tEnter > tExit || tEnter < 0f || tEnter > maxDistance) return false;
            distance = tEnter;
            var n = Vector3.zero;
            n[axis] = d[axis] > 0f ? -1f : 1f;
            normal = new Vector3(w.m00 * n.x + w.m10 * n.y + w.m20 * n.z, w.m01 * n.x + w.m11 * n.y + w.m21 * n.z, w.m02 * n.x + w.m12 * n.y + w.m22 * n.z).normalized;
            var p = o + d * tEnter;
            Vector3 q = new Vector3(size.x > 0 ? p.x / size.x + 0.5f : 0.5f, size.y > 0 ? p.y / size.y + 0.5f : 0.5f, size.z > 0 ? p.z / size.z + 0.5f : 0.5f);
            uv = axis == 0 ? new Vector2(q.z, q.y) : axis == 1 ? new Vector2(q.x, q.z) : new Vector2(q.x, q.y);
            uv = new Vector2(Mathf.Clamp01(uv.x), Mathf.Clamp01(uv.y));
            return true;
        }

        internal static bool IntersectSphere(Vector3 c, float r, Ray ray, out float t)
        {
            var m = ray.origin - c;
            float b = Vector3.Dot(m, ray.direction), cc = m.sqrMagnitude - r * r;
            t = 0f;
            if (cc < 0f) return false; // starts inside
            float disc = b * b - cc;
            if (disc < 0f || b > 0f) return false;
            t = -b - Mathf.Sqrt(disc);
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public override Bounds bounds => BoxBounds(center, size);

        internal override bool Intersect(Ray ray, float maxDistance, out float distance, out Vector3 normal, out Vector2 uv)
            => IntersectBox(center, size, ray, maxDistance, out distance, out normal, out uv);
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        private float WorldRadius { get { var s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); } }

        public override Bounds bounds => new Bounds(transform.TransformPoint(center), Vector3.one * (2f * WorldRadius));

        internal override bool Intersect(Ray ray, float maxDistance, out float distance, out Vector3 normal, out Vector2 uv)
        {
            var c = transform.TransformPoint(center);
            normal = Vector3.zero; uv = Vector2.zero;
            if (!IntersectSphere(c, WorldRadius, ray, out distance) || distance > maxDistance) return false;
            normal = (ray.GetPoint(distance) - c).normalized;
            var ln = transform.InverseTransformDirection(normal);
            uv = new Vector2(0.5f + Mathf.Atan2(ln.z, ln.x) / (2f * Mathf.PI), 0.5f + Mathf.Asin(Mathf.Clamp(ln.y, -1f, 1f)) / Mathf.PI);
            return true;
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        /// <summary>0 = X, 1 = Y, 2 = Z.</summary>
        public int direction = 1;

        private void Segment(out Vector3 a, out Vector3 b, out float r)
        {
            var s = transform.lossyScale;
            var axis = Vector3.zero;
            axis[direction] = 1f;
            float sa = Mathf.Abs(s[direction]);
            r = radius * Mathf.Max(Mathf.Abs(s[(direction + 1) % 3]), Mathf.Abs(s[(direction + 2) % 3]));
            var c = transform.TransformPoint(center);
            var dir = (transform.TransformPoint(center + axis) - c).normalized;
            float half = Mathf.Max(0f, height * 0.5f * sa - r);
            a = c - dir * half;
            b = c + dir * half;
        }

        public override Bounds bounds
        {
            get
            {
                Segment(out var a, out var b, out float r);
                var box = new Bounds(a, Vector3.one * (2f * r));
                box.Encapsulate(new Bounds(b, Vector3.one * (2f * r)));
                return box;
            }
        }

        internal override bool Intersect(Ray ray, float maxDistance, out float distance, out Vector3 normal, out Vector2 uv)
        {
            Segment(out var a, out var b, out float r);
            uv = Vector2.zero; normal = Vector3.zero;
            distance = float.PositiveInfinity;
            var axis = b - a;
            float len = axis.magnitude;
            if (len > 1e-6f)
            {
                // Side: the ray against the infinite cylinder, kept where the point lies between the caps.
                var u = axis / len;
                var m = ray.origin - a;
                var dp = ray.direction - u * Vector3.Dot(ray.direction, u);
                var mp = m - u * Vector3.Dot(m, u);
                float qa = dp.sqrMagnitude, qb = 2f * Vector3.Dot(dp, mp), qc = mp.sqrMagnitude - r * r;
                float disc = qb * qb - 4f * qa * qc;
                if (qa > 1e-9f && disc >= 0f && qc >= 0f)
                {
                    float t = (-qb - Mathf.Sqrt(disc)) / (2f * qa);
                    float along = Vector3.Dot(m + ray.direction * t, u);
                    if (t >= 0f && along >= 0f && along <= len) { distance = t; normal = (mp + dp * t).normalized; }
                }
            }
            foreach (var end in new[] { a, b })
            {
                if (IntersectSphere(end, r, ray, out float t) && t < distance) { distance = t; normal = (ray.GetPoint(t) - end).normalized; }
            }
            return distance <= maxDistance;
        }
    }

    /// <summary>Stands in for the mesh by its local bounds; a blank placeholder mesh counts as a unit cube.</summary>
    public class MeshCollider : Collider
    {
        private void LocalBox(out Vector3 center, out Vector3 size)
        {
            var filter = GetComponent<MeshFilter>();
            var mesh = filter != null ? filter.sharedMesh : null;
            var b = mesh != null ? mesh.bounds : default;
            if (b.size.sqrMagnitude > 0f) { center = b.center; size = b.size; }
            else { center = Vector3.zero; size = Vector3.one; }
        }

        public override Bounds bounds { get { LocalBox(out var c, out var s); return BoxBounds(c, s); } }

        internal override bool Intersect(Ray ray, float maxDistance, out float distance, out Vector3 normal, out Vector2 uv)
        {
            LocalBox(out var c, out var s);
            return IntersectBox(c, s, ray, maxDistance, out distance, out normal, out uv);
        }
    }

    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    /// <summary>
    /// A body that keeps its values; when not kinematic it falls with gravity each fixed step until a
    /// collider below stops it (a body that finds nothing stops 100 units down). Landing leaves a short
    /// fading spin in angularVelocity, as a real body's wobble would, without turning the object.
    /// </summary>
    public class Rigidbody : Component
    {
        public bool isKinematic;
        public bool useGravity = true;
        public float mass = 1f;
        public Vector3 linearVelocity;
        public Vector3 angularVelocity;

        internal Vector3 m_Acceleration;
        internal bool m_Resting;
        internal float m_StartY = float.NaN;

        public Rigidbody() { Physics.EnsureStepping(); }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            m_Resting = false;
            switch (mode)
            {
                case ForceMode.Impulse: linearVelocity += force / mass; break;
                case ForceMode.VelocityChange: linearVelocity += force; break;
                case ForceMode.Force: m_Acceleration += force / mass; break;
                default: m_Acceleration += force; break;
            }
        }
    }
}
