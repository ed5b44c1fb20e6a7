// Stand-in for Unity's physics (the host engine is not rebuilt): box colliders, ray casts against them, a rigidbody
// that integrates forces and velocity on each fixed step, and trigger enter messages when boxes start to overlap.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public struct Bounds
    {
        public Vector3 center, size;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
        public Vector3 min => center - size * 0.5f;
        public Vector3 max => center + size * 0.5f;
        public bool Intersects(Bounds b) => min.x <= b.max.x && max.x >= b.min.x && min.y <= b.max.y && max.y >= b.min.y && min.z <= b.max.z && max.z >= b.min.z;
        public Vector3 ClosestPoint(Vector3 p) => Vector3.Max(min, Vector3.Min(max, p));
    }

    public struct Ray
    {
        public Vector3 origin { get; set; }
        public Vector3 direction { get; set; }
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public float distance { get; internal set; }
        public Vector3 point { get; internal set; }
        public Transform transform => collider == null ? null : collider.transform;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public float distance { get; internal set; }
        public Vector2 point { get; internal set; }
        public Transform transform => collider == null ? null : collider.transform;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public struct LayerMask
    {
        /// <summary>The project's layer names by number, as the host's project settings give them.</summary>
        public static readonly string[] Names = new string[32];
        static LayerMask() { Names[0] = "Default"; Names[1] = "TransparentFX"; Names[2] = "Ignore Raycast"; Names[4] = "Water"; Names[5] = "UI"; }

        public static string LayerToName(int layer) => layer >= 0 && layer < 32 ? Names[layer] ?? "" : "";
        public static int NameToLayer(string name) => Array.IndexOf(Names, name);

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (var n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer >= 0) mask |= 1 << layer;
            }
            return mask;
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
        public Vector3 ClosestPointOnBounds(Vector3 position) => bounds.ClosestPoint(position);
        internal bool Live => enabled && !destroyed && gameObject.activeInHierarchy;
        internal virtual bool Cast(Ray ray, float max, out float distance) { distance = 0; return false; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                var min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
                var max = -min;
                for (int i = 0; i < 8; i++)
                {
                    var corner = center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
                    var p = transform.TransformPoint(corner);
                    min = Vector3.Min(min, p);
                    max = Vector3.Max(max, p);
                }
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }

        internal override bool Cast(Ray ray, float max, out float distance) => Physics.CastBox(transform, center, size, ray, max, out distance);
    }

    public class Collider2D : Component
    {
        public bool enabled { get; set; } = true;
        internal virtual bool Cast(Ray ray, float max, out float distance) { distance = 0; return false; }
    }

    /// <summary>A flat box in the object's local x/y plane, as UI buttons carry it.</summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        public Vector2 offset { get; set; }

        internal override bool Cast(Ray ray, float max, out float distance) => Physics.CastBox(transform, offset, new Vector3(size.x, size.y, 0), ray, max, out distance);
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1;
        public float drag { get; set; }
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        internal Vector3 force;

        public void AddForce(Vector3 f, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force: force += f / mass; break;
                case ForceMode.Acceleration: force += f; break;
                case ForceMode.Impulse: velocity += f / mass; break;
                case ForceMode.VelocityChange: velocity += f; break;
            }
        }
    }

    public static class Physics
    {
        public static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);
        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask) => Raycast(new Ray(origin, direction), out hit, maxDistance, layerMask);

        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = default;
            float best = float.MaxValue;
            foreach (var c in Engine.Components.OfType<Collider>().Where(c => c.Live && (layerMask & (1 << c.gameObject.layer)) != 0))
            {
                if (c.Cast(ray, maxDistance, out float d) && d < best)
                {
                    best = d;
                    hit = new RaycastHit { collider = c, distance = d, point = ray.origin + ray.direction * d };
                }
            }
            return hit.collider != null;
        }

        /// <summary>Slab test of a ray against a box given in the transform's local space.</summary>
        internal static bool CastBox(Transform t, Vector3 center, Vector3 size, Ray ray, float max, out float distance)
        {
            distance = 0;
            var o = t.InverseTransformPoint(ray.origin) - center;
            var d = t.InverseTransformPoint(ray.origin + ray.direction) - center - o;
            // Starting near at 0 makes a ray whose origin lies inside the box hit at distance 0.
            // Unity's raycasts do not report colliders that contain the ray origin.
            float near = 0, far = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float h = size[i] * 0.5f, oi = o[i], di = d[i];
                if (Math.Abs(di) < 1e-9f)
                {
                    if (oi < -h - 1e-6f || oi > h + 1e-6f) return false;
                    continue;
                }
                float a = (-h - oi) / di, b = (h - oi) / di;
                near = Math.Max(near, Math.Min(a, b));
                far = Math.Min(far, Math.Max(a, b));
                if (near > far) return false;
            }
            distance = Vector3.Distance(ray.origin, t.TransformPoint(o + d * near + center));
            return distance <= max;
        }

        /// <summary>One fixed step: moves the rigidbodies, then sends OnTriggerEnter for boxes that began to overlap.</summary>
        internal static void Step()
        {
            float dt = Time.fixedDeltaTime;
            var bodies = Engine.Components.OfType<Rigidbody>().Where(r => r.gameObject.activeInHierarchy).ToList();
            // Bodies only integrate force, gravity and drag here. Nothing stops them at solid
            // colliders and no OnCollisionEnter is sent, whereas Unity resolves contacts between
            // non-trigger colliders.
            foreach (var r in bodies.Where(r => !r.isKinematic))
            {
                r.velocity = (r.velocity + (r.force + (r.useGravity ? gravity : Vector3.zero)) * dt) * Math.Max(0, 1 - r.drag * dt);
                r.force = Vector3.zero;
                r.transform.position += r.velocity * dt;
                if (r.angularVelocity.sqrMagnitude > 0)
                {
                    r.transform.rotation = Quaternion.AngleAxis(r.angularVelocity.magnitude * dt * Mathf.Rad2Deg, r.angularVelocity.normalized) * r.transform.rotation;
                }
            }
            var all = Engine.Components.OfType<Collider>().Where(c => c.Live).ToList();
            var now = new HashSet<(Collider, Collider)>();
            foreach (var r in bodies)
            {
                foreach (var mine in r.GetComponentsInChildren<Collider>().Where(c => c.Live))
                {
                    // Overlap is judged on each collider's world-space axis-aligned bounds rather
                    // than its exact rotated shape as in Unity. Only OnTriggerEnter is sent, with
                    // no OnTriggerStay or OnTriggerExit.
                    foreach (var other in all.Where(o => o.transform.root != r.transform.root && (o.isTrigger || mine.isTrigger)))
                    {
                        if (!mine.Live || !other.Live || !mine.bounds.Intersects(other.bounds)) continue;
                        now.Add((mine, other));
                        if (touching.Contains((mine, other))) continue;
                        r.gameObject.SendMessage("OnTriggerEnter", other);
                        other.gameObject.SendMessage("OnTriggerEnter", mine);
                    }
                }
            }
            touching.Clear();
            touching.UnionWith(now);
        }

        internal static void Reset() => touching.Clear();
    }

    public static class Physics2D
    {
        public static RaycastHit2D GetRayIntersection(Ray ray, float distance, int layerMask)
        {
            var hit = default(RaycastHit2D);
            float best = float.MaxValue;
            foreach (var c in Engine.Components.OfType<Collider2D>().Where(c => c.enabled && c.gameObject.activeInHierarchy && (layerMask & (1 << c.gameObject.layer)) != 0))
            {
                if (c.Cast(ray, distance, out float d) && d < best)
                {
                    best = d;
                    hit = new RaycastHit2D { collider = c, distance = d, point = ray.origin + ray.direction * d };
                }
            }
            return hit;
        }
    }
}
