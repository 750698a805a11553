// Stand-in for Unity's Physics2D (UnityEngine Physics2D module): a small swept-circle solver with contacts, triggers, layers and CircleCast; written from the project's callers.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Circles on simulated bodies are swept against every other collider's shapes (boxes, polygons,
    /// edges, circles, composites), so fast bodies do not tunnel. A composite's parts are one collider:
    /// faces hidden by a neighbouring part are skipped. Messages go out after the step as in Unity.
    /// </summary>
    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static float defaultContactOffset = 0.01f;
        public static Vector2 gravity = new Vector2(0f, -9.81f);
        public static bool queriesHitTriggers = true;
        public static bool queriesStartInColliders = true;
        /// <summary>The project steps 2D physics itself (Physics2dUpdater), as its settings choose Script.</summary>
        public static SimulationMode2D simulationMode = SimulationMode2D.Script;

        private static readonly bool[,] s_Ignore = new bool[32, 32];
        private const float Skin = 1e-4f;
        private const float SeamProbe = 0.02f;

        static Physics2D()
        {
            EngineLoop.AddHook(LoopPhase.FixedUpdate, () => { if (simulationMode == SimulationMode2D.FixedUpdate) Simulate(Time.fixedDeltaTime); });
            EngineLoop.AddHook(LoopPhase.Update, () => { if (simulationMode == SimulationMode2D.Update) Simulate(Time.deltaTime); });
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            s_Ignore[layer1, layer2] = ignore;
            s_Ignore[layer2, layer1] = ignore;
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2) => s_Ignore[layer1, layer2];

        /// <summary>Shapes are read from transforms at every step and query, so there is nothing to sync.</summary>
        public static void SyncTransforms() { }

        // ---------------------------------------------------------------- shapes

        /// <summary>A world-space shape: one point with a radius (circle), or a chain/polygon rounded by radius.</summary>
        internal sealed class Shape
        {
            public Collider2D owner;   // the collider reported (the composite for merged parts)
            public Collider2D source;
            public Vector2[] verts;
            public bool closed;
            public float radius;
        }

        private struct Hit
        {
            public float t;
            public Vector2 normal;   // from the shape towards the moving circle
            public float depth;      // > 0 when the circle started inside
            public Shape shape;
        }

        private static List<Shape> GatherShapes()
        {
            var shapes = new List<Shape>();
            foreach (var c in Object.FindObjectsOfType<Collider2D>())
            {
                if (c == null || !c.enabled || !c.gameObject.activeInHierarchy || c.MergedInto() != null) continue;
                var rb = c.attachedRigidbody;
                if (rb != null && !rb.simulated) continue;
                c.AddShapes(shapes, c);
            }
            return shapes;
        }

        private static Vector2 ClosestOnSegment(Vector2 a, Vector2 b, Vector2 p)
        {
            var e = b - a;
            float l2 = e.sqrMagnitude;
            if (l2 < 1e-12f) return a;
            float u = Mathf.Clamp01(Vector2.Dot(p - a, e) / l2);
            return a + e * u;
        }

        private static bool InPolygon(Vector2[] v, Vector2 p)
        {
            bool inside = false;
            for (int i = 0, j = v.Length - 1; i < v.Length; j = i++)
            {
                if ((v[i].y > p.y) != (v[j].y > p.y) && p.x < (v[j].x - v[i].x) * (p.y - v[i].y) / (v[j].y - v[i].y) + v[i].x)
                    inside = !inside;
            }
            return inside;
        }

        /// <summary>Closest boundary point of the shape's core (before rounding) and whether p is inside the core polygon.</summary>
        private static Vector2 Closest(Shape s, Vector2 p, out bool inside)
        {
            inside = s.closed && InPolygon(s.verts, p);
            if (s.verts.Length == 1) return s.verts[0];
            Vector2 best = s.verts[0];
            float bestD = float.MaxValue;
            int n = s.closed ? s.verts.Length : s.verts.Length - 1;
            for (int i = 0; i < n; i++)
            {
                var q = ClosestOnSegment(s.verts[i], s.verts[(i + 1) % s.verts.Length], p);
                float d = (q - p).sqrMagnitude;
                if (d < bestD) { bestD = d; best = q; }
            }
            return best;
        }

        /// <summary>How deep a circle at p with radius r sits in the shape, and the push-out normal.</summary>
        private static float Penetration(Shape s, Vector2 p, float r, Vector2 fallback, out Vector2 normal)
        {
            float R = r + s.radius;
            var q = Closest(s, p, out bool inside);
            var diff = p - q;
            float dist = diff.magnitude;
            if (dist < 1e-6f) normal = fallback;
            else normal = inside ? -diff / dist : diff / dist;
            return inside ? dist + R : R - dist;
        }

        private static bool Inside(Shape s, Vector2 p)
        {
            var q = Closest(s, p, out bool inside);
            return inside || (q - p).magnitude < s.radius - 1e-5f;
        }

        /// <summary>All times in [0,1] at which a circle moving from p by d first touches a face or corner of s.</summary>
        private static void AddCandidates(Shape s, Vector2 p, float r, Vector2 d, List<Hit> into)
        {
            float R = r + s.radius;
            var away = d.sqrMagnitude > 1e-12f ? -d.normalized : Vector2.up;
            float depth = Penetration(s, p, r, away, out var pn);
            if (depth > Skin)
            {
                // Already overlapping: a contact at once if moving further in, none if moving out.
                if (Vector2.Dot(d, pn) < 0f || d.sqrMagnitude < 1e-12f) into.Add(new Hit { t = 0f, normal = pn, depth = depth, shape = s });
                return;
            }
            if (d.sqrMagnitude < 1e-12f) return;
            int n = s.verts.Length;
            int edges = s.closed ? n : (n > 1 ? n - 1 : 0);
            for (int i = 0; i < edges; i++)
            {
                Vector2 a = s.verts[i], b = s.verts[(i + 1) % n], e = b - a;
                float len = e.magnitude;
                if (len < 1e-6f) continue;
                var nrm = new Vector2(e.y, -e.x) / len;
                float side = Vector2.Dot(p - a, nrm);
                if (side < 0f) { nrm = -nrm; side = -side; }
                float vn = Vector2.Dot(d, nrm);
                if (vn >= 0f) continue;
                float t = (side - R) / -vn;
                if (t < 0f || t > 1f) continue;
                float u = Vector2.Dot(p + d * t - a, e) / (len * len);
                if (u < 0f || u > 1f) continue;
                into.Add(new Hit { t = t, normal = nrm, shape = s });
            }
            for (int i = 0; i < n; i++)
            {
                var m = p - s.verts[i];
                float qa = Vector2.Dot(d, d), qb = 2f * Vector2.Dot(m, d), qc = m.sqrMagnitude - R * R;
                float disc = qb * qb - 4f * qa * qc;
                if (disc < 0f) continue;
                float t = (-qb - Mathf.Sqrt(disc)) / (2f * qa);
                if (t < 0f || t > 1f) continue;
                var c = p + d * t - s.verts[i];
                if (Vector2.Dot(c, d) >= 0f) continue;
                // A corner hit at the same time as a face hit loses to the face.
                into.Add(new Hit { t = t + 1e-6f, normal = c.normalized, shape = s });
            }
        }

        /// <summary>Earliest hit that is not on a face covered by another part of the same collider.</summary>
        private static bool FirstHit(List<Shape> shapes, Func<Shape, bool> accept, Vector2 p, float r, Vector2 d, out Hit hit)
        {
            var cands = new List<Hit>();
            foreach (var s in shapes)
                if (accept(s)) AddCandidates(s, p, r, d, cands);
            cands.Sort((x, y) => x.t.CompareTo(y.t));
            foreach (var c in cands)
            {
                var probe = p + d * c.t - c.normal * (r - SeamProbe);
                bool hidden = false;
                if (c.depth <= 0f)
                {
                    foreach (var s in shapes)
                    {
                        if (s.owner != c.shape.owner) continue;
                        if (Inside(s, probe)) { hidden = true; break; }
                    }
                }
                if (!hidden) { hit = c; return true; }
            }
            hit = default;
            return false;
        }

        private static bool Collides(Collider2D a, Collider2D b)
        {
            if (a.gameObject == b.gameObject) return false;
            if (s_Ignore[a.gameObject.layer, b.gameObject.layer]) return false;
            var ra = a.attachedRigidbody;
            return ra == null || ra != b.attachedRigidbody;
        }

        // ---------------------------------------------------------------- stepping

        private sealed class Contact
        {
            public Collider2D self, other;
            public Vector2 selfVelocity, otherVelocity;
            public readonly List<ContactPoint2D> points = new List<ContactPoint2D>();
        }

        private static Dictionary<(Collider2D, Collider2D), Contact> s_Solid = new Dictionary<(Collider2D, Collider2D), Contact>();
        private static HashSet<(Collider2D, Collider2D)> s_Triggers = new HashSet<(Collider2D, Collider2D)>();

        /// <summary>Advances every simulated body by step seconds, then sends the collision and trigger messages.</summary>
        public static bool Simulate(float step)
        {
            if (!(step > 0f)) return false;
            var shapes = GatherShapes();
            var solid = new Dictionary<(Collider2D, Collider2D), Contact>();
            var triggers = new HashSet<(Collider2D, Collider2D)>();
            foreach (var rb in Object.FindObjectsOfType<Rigidbody2D>())
            {
                if (rb == null || !rb.simulated || !rb.gameObject.activeInHierarchy) continue;
                var v = rb.linearVelocity + gravity * (rb.gravityScale * step);
                if ((rb.constraints & RigidbodyConstraints2D.FreezePositionX) != 0) v.x = 0f;
                if ((rb.constraints & RigidbodyConstraints2D.FreezePositionY) != 0) v.y = 0f;
                rb.linearVelocity = v;
                // Only the first enabled circle on the body is swept. Its other colliders never
                // stop it or make contacts. In Unity, every collider shape attached to a body
                // collides.
                CircleCollider2D circle = null;
                foreach (var c in rb.GetComponentsInChildren<CircleCollider2D>())
                    if (c.enabled && c.attachedRigidbody == rb && c.MergedInto() == null) { circle = c; break; }
                // A body with no free circle moves straight by its velocity. It passes through
                // everything and produces no collision or trigger messages. Unity collides and
                // reports such bodies by whatever shapes they carry.
                if (circle == null) { if (v != Vector2.zero) rb.transform.position += (Vector3)(v * step); }
                else MoveCircle(rb, circle, shapes, step, solid, triggers);
            }
            Dispatch(solid, triggers);
            return true;
        }

        private static float Bounce(PhysicsMaterial2D m) => m == null ? 0f : m.bounciness;
        private static float Friction(PhysicsMaterial2D m) => m == null ? 0.4f : m.friction;

        private static void MoveCircle(Rigidbody2D rb, CircleCollider2D circle, List<Shape> shapes, float step,
            Dictionary<(Collider2D, Collider2D), Contact> solid, HashSet<(Collider2D, Collider2D)> triggers)
        {
            float r = circle.radius * circle.ScaleXY;
            var start = circle.World(circle.offset);
            var p = start;
            var v = rb.linearVelocity;
            var path = new List<Vector2> { p };
            Func<Shape, bool> isSolid = s => !s.owner.isTrigger && !circle.isTrigger && Collides(circle, s.owner);
            float remaining = step;
            for (int iter = 0; iter < 8 && remaining > 0f; iter++)
            {
                var d = v * remaining;
                if (!FirstHit(shapes, isSolid, p, r, d, out var hit)) { p += d; path.Add(p); break; }
                p += d * hit.t + hit.normal * (hit.depth + Skin);
                path.Add(p);
                var other = hit.shape.owner;
                var orb = other.attachedRigidbody;
                var ov = orb != null ? orb.linearVelocity : Vector2.zero;
                var key = (circle, other);
                if (!solid.TryGetValue(key, out var contact))
                    solid[key] = contact = new Contact { self = circle, other = other, selfVelocity = v, otherVelocity = ov };
                contact.points.Add(new ContactPoint2D
                {
                    point = p - hit.normal * r, normal = hit.normal, separation = -hit.depth,
                    relativeVelocity = ov - v, collider = other, otherCollider = circle
                });
                // Box2D's mixing: restitution by max, friction by geometric mean; friction is capped by the normal impulse.
                float vn = Vector2.Dot(v - ov, hit.normal);
                // Only the moving circle's velocity changes. The other body keeps its velocity, as
                // if it had infinite mass. Unity splits the impulse between two dynamic bodies by
                // their masses.
                if (vn < 0f)
                {
                    float e = Mathf.Max(Bounce(circle.EffectiveMaterial), Bounce(other.EffectiveMaterial));
                    float mu = Mathf.Sqrt(Friction(circle.EffectiveMaterial) * Friction(other.EffectiveMaterial));
                    var vt = v - hit.normal * Vector2.Dot(v, hit.normal);
                    float vtLen = vt.magnitude;
                    float cut = Mathf.Min(vtLen, mu * (1f + e) * -vn);
                    if (vtLen > 1e-6f) vt *= (vtLen - cut) / vtLen;
                    v = vt + hit.normal * (Vector2.Dot(ov, hit.normal) - e * vn);
                }
                remaining *= 1f - Mathf.Min(1f, hit.t);
            }
            // Rotation is never changed. Friction does not spin the circle, unlike Unity, where
            // contacts apply torque to a dynamic body unless its rotation is frozen.
            rb.linearVelocity = v;
            rb.transform.position += (Vector3)(p - start);

            foreach (var s in shapes)
            {
                if (!(s.owner.isTrigger || circle.isTrigger) || !Collides(circle, s.owner) || triggers.Contains((circle, s.owner))) continue;
                if (Touches(s, path, r)) triggers.Add((circle, s.owner));
            }
        }

        private static bool Touches(Shape s, List<Vector2> path, float r)
        {
            var cands = new List<Hit>();
            for (int i = 0; i < path.Count; i++)
            {
                if (Penetration(s, path[i], r, Vector2.up, out _) > 0f) return true;
                if (i + 1 < path.Count)
                {
                    AddCandidates(s, path[i], r, path[i + 1] - path[i], cands);
                    if (cands.Count > 0) return true;
                }
            }
            return false;
        }

        // ---------------------------------------------------------------- messages

        private static void Dispatch(Dictionary<(Collider2D, Collider2D), Contact> solid, HashSet<(Collider2D, Collider2D)> triggers)
        {
            var prevSolid = s_Solid;
            var prevTriggers = s_Triggers;
            s_Solid = solid;
            s_Triggers = triggers;
            foreach (var pair in solid)
            {
                string msg = prevSolid.ContainsKey(pair.Key) ? "OnCollisionStay2D" : "OnCollisionEnter2D";
                SendCollision(pair.Value, msg, true);
            }
            foreach (var pair in prevSolid)
                if (!solid.ContainsKey(pair.Key)) SendCollision(pair.Value, "OnCollisionExit2D", false);
            foreach (var key in triggers)
                SendTrigger(key, prevTriggers.Contains(key) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
            foreach (var key in prevTriggers)
                if (!triggers.Contains(key)) SendTrigger(key, "OnTriggerExit2D");
        }

        private static void SendCollision(Contact c, string msg, bool withContacts)
        {
            if (c.self == null || c.other == null) { SendToAlive(c, msg); return; }
            var mine = new Collision2D { collider = c.other, otherCollider = c.self, relativeVelocity = c.otherVelocity - c.selfVelocity };
            var theirs = new Collision2D { collider = c.self, otherCollider = c.other, relativeVelocity = c.selfVelocity - c.otherVelocity };
            if (withContacts)
            {
                mine.m_Contacts = c.points.ToArray();
                theirs.m_Contacts = c.points.ConvertAll(p => new ContactPoint2D
                {
                    point = p.point, normal = -p.normal, separation = p.separation,
                    relativeVelocity = -p.relativeVelocity, collider = c.self, otherCollider = c.other
                }).ToArray();
            }
            SendTo(c.self, msg, mine);
            SendTo(c.other, msg, theirs);
        }

        private static void SendToAlive(Contact c, string msg)
        {
            if (c.self != null) SendTo(c.self, msg, new Collision2D { otherCollider = c.self });
            if (c.other != null) SendTo(c.other, msg, new Collision2D { otherCollider = c.other });
        }

        /// <summary>
        /// When either collider of a trigger pair has been destroyed, neither side gets a message,
        /// not even OnTriggerExit2D. Unity, with Physics2D.callbacksOnDisable on (its default),
        /// sends the exit callback.
        /// </summary>
        private static void SendTrigger((Collider2D self, Collider2D other) key, string msg)
        {
            if (key.self != null && key.other != null)
            {
                SendTo(key.self, msg, key.other);
                SendTo(key.other, msg, key.self);
            }
        }

        /// <summary>The message goes to the collider's object and, if different, its body's object.</summary>
        private static void SendTo(Collider2D receiver, string msg, object arg)
        {
            if (receiver == null) return;
            var go = receiver.gameObject;
            PhysicsMessages.Send(go, msg, arg);
            var rb = receiver.attachedRigidbody;
            if (rb != null && rb.gameObject != go) PhysicsMessages.Send(rb.gameObject, msg, arg);
        }

        // ---------------------------------------------------------------- queries

        /// <summary>Sweeps a circle; the hit's point is on the collider, its centroid is the circle's centre there.</summary>
        public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            var shapes = GatherShapes();
            float len = Mathf.Min(distance, 1e6f);
            var dir = direction.sqrMagnitude > 1e-12f ? direction.normalized : Vector2.zero;
            Func<Shape, bool> accept = s => ((1 << s.owner.gameObject.layer) & layerMask) != 0 && (queriesHitTriggers || !s.owner.isTrigger);
            if (queriesStartInColliders)
            {
                foreach (var s in shapes)
                    if (accept(s) && Penetration(s, origin, radius, -dir, out _) > Skin)
                        return new RaycastHit2D { collider = s.owner, point = origin, centroid = origin, normal = -dir, distance = 0f, fraction = 0f };
            }
            // queriesStartInColliders being false does not skip colliders around the origin here.
            // AddCandidates still gives a hit at t 0 when the cast moves deeper into one. Unity
            // ignores colliders that contain the origin in that mode.
            if (dir == Vector2.zero || !FirstHit(shapes, s => accept(s), origin, radius, dir * len, out var hit)) return default;
            var centre = origin + dir * (len * hit.t);
            return new RaycastHit2D
            {
                collider = hit.shape.owner, centroid = centre, point = centre - hit.normal * radius,
                normal = hit.normal, distance = len * hit.t, fraction = hit.t
            };
        }

        /// <summary>Colliders with circles overlapping the given collider, filtered by layer; returns how many.</summary>
        public static int OverlapCollider(Collider2D collider, ContactFilter2D contactFilter, List<Collider2D> results)
        {
            results.Clear();
            var mine = new List<Shape>();
            collider.AddShapes(mine, collider);
            foreach (var s in GatherShapes())
            {
                // Only circle colliders are found, tested by their centre and radius against this
                // collider's shapes. Boxes, polygons, edges and composites are never returned,
                // unlike Unity, which tests every collider shape.
                if (s.owner == collider || s.verts.Length != 1 || results.Contains(s.owner) || !contactFilter.Accepts(s.owner)) continue;
                foreach (var m in mine)
                    if (Penetration(m, s.verts[0], s.radius, Vector2.up, out _) > 0f) { results.Add(s.owner); break; }
            }
            return results.Count;
        }
    }

    /// <summary>Calls a physics message (public or not, declared on the class or a base) on every MonoBehaviour of an active object.</summary>
    internal static class PhysicsMessages
    {
        private static readonly Dictionary<(Type, string), MethodInfo> s_Cache = new Dictionary<(Type, string), MethodInfo>();

        private static MethodInfo Find(Type type, string name)
        {
            if (s_Cache.TryGetValue((type, name), out var found)) return found;
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1) { found = m; break; }
                if (found != null) break;
            }
            s_Cache[(type, name)] = found;
            return found;
        }

        internal static void Send(GameObject go, string name, object arg)
        {
            if (go == null || !go.activeInHierarchy) return;
            foreach (var mb in go.GetComponents<MonoBehaviour>())
            {
                if (mb == null) continue;
                var m = Find(mb.GetType(), name);
                if (m == null) continue;
                var ps = m.GetParameters();
                if (ps.Length == 1 && arg != null && !ps[0].ParameterType.IsInstanceOfType(arg)) continue;
                try { m.Invoke(mb, ps.Length == 0 ? null : new[] { arg }); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            }
        }
    }
}
