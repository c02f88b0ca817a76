// Stand-in for UnityEngine's physics (Unity 4 shapes): box colliders as axis-aligned world boxes, rigidbodies with gravity in fixed steps, raycasts, collision and trigger messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126 }

    public class Collider : Component
    {
        bool on = true;
        public bool isTrigger;
        public bool enabled { get { return on; } set { on = value; } }
        internal bool live { get { return on && !destroyed && gameObject.inScene && gameObject.activeInHierarchy; } }
        // a unit box at the transform, scaled by its world scale
        internal Vector3 min { get { return transform.position - Half; } }
        internal Vector3 max { get { return transform.position + Half; } }
        Vector3 Half
        {
            get { Vector3 s = transform.lossyScale * 0.5f; return new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)); }
        }
        internal Rigidbody body { get { return gameObject.rigidbody; } }
    }

    /// <summary>
    /// The collider type changes nothing here: there is no center or size, and rotation is ignored,
    /// whereas Unity's box follows its center, its size and the transform's rotation.
    /// </summary>
    public class BoxCollider : Collider { }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
        public bool useGravity = true;
        public bool freezeRotation;
        public RigidbodyConstraints constraints;
        public void AddForce(Vector3 force) { AddForce(force.x, force.y, force.z, ForceMode.Force); }
        /// <summary>
        /// Mass is not modelled, so Force acts as Acceleration and Impulse as VelocityChange, which
        /// matches Unity only for a mass of 1.
        /// </summary>
        public void AddForce(float x, float y, float z, ForceMode mode)
        {
            Vector3 f = new Vector3(x, y, z);
            velocity += mode == ForceMode.Force || mode == ForceMode.Acceleration ? f * Physics.fixedStep : f;
        }
        /// <summary>
        /// Bodies never sleep here, so this does nothing.
        /// </summary>
        public void WakeUp() { }
    }

    public struct ContactPoint
    {
        public Vector3 normal;
        public Vector3 point;
    }

    public class Collision
    {
        internal Collider other;
        internal ContactPoint[] points;
        public Collider collider { get { return other; } }
        public GameObject gameObject { get { return other.gameObject; } }
        public ContactPoint[] contacts { get { return points; } }
    }

    public struct RaycastHit
    {
        internal Collider hit;
        internal Vector3 at;
        public Vector3 point { get { return at; } }
        public Collider collider { get { return hit; } }
        public Transform transform { get { return hit == null ? null : hit.transform; } }
    }

    public static class Physics
    {
        internal const float fixedStep = 0.02f;
        internal static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        static readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();
        static Dictionary<(Collider, Collider), Vector3> touching = new Dictionary<(Collider, Collider), Vector3>();

        internal static void Reset() { ignored.Clear(); touching.Clear(); }

        public static void IgnoreCollision(Collider a, Collider b) { IgnoreCollision(a, b, true); }
        public static void IgnoreCollision(Collider a, Collider b, bool ignore)
        {
            if (ignore) { ignored.Add((a, b)); ignored.Add((b, a)); } else { ignored.Remove((a, b)); ignored.Remove((b, a)); }
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            float best = float.PositiveInfinity;
            foreach (Collider c in Colliders())
            {
                Vector3 lo = c.min, hi = c.max;
                float t0 = 0f, t1 = float.PositiveInfinity;
                bool miss = false;
                for (int i = 0; i < 3 && !miss; i++)
                {
                    float o = ray.origin[i], d = ray.direction[i];
                    if (Mathf.Abs(d) < 1e-8f) { miss = o < lo[i] || o > hi[i]; continue; }
                    float a = (lo[i] - o) / d, b = (hi[i] - o) / d;
                    t0 = Math.Max(t0, Math.Min(a, b)); t1 = Math.Min(t1, Math.Max(a, b));
                    miss = t0 > t1;
                }
                // A ray that starts inside a box hits it at its origin, because t0 stays 0, unlike
                // Unity, which reports no hit for that collider.
                if (!miss && t0 < best) { best = t0; hitInfo.hit = c; hitInfo.at = ray.origin + ray.direction * t0; }
            }
            return hitInfo.hit != null;
        }

        static List<Collider> Colliders()
        {
            var l = new List<Collider>();
            foreach (GameObject g in Engine.objects)
                foreach (Component c in g.components) if (c is Collider && ((Collider)c).live) l.Add((Collider)c);
            return l;
        }

        // Overlap depth on each axis; all positive when the boxes overlap.
        static Vector3 Depth(Collider a, Collider b)
        {
            Vector3 amin = a.min, amax = a.max, bmin = b.min, bmax = b.max;
            return new Vector3(Math.Min(amax.x, bmax.x) - Math.Max(amin.x, bmin.x), Math.Min(amax.y, bmax.y) - Math.Max(amin.y, bmin.y), Math.Min(amax.z, bmax.z) - Math.Max(amin.z, bmin.z));
        }

        internal static void Simulate(float dt)
        {
            List<Collider> colliders = Colliders();
            foreach (Collider c in colliders)
            {
                Rigidbody rb = c.body;
                // Only a body whose object also has a collider moves, while Unity moves a
                // rigidbody under gravity with or without a collider.
                if (rb == null || rb.isKinematic || c != c.gameObject.collider) continue;
                if (rb.useGravity) rb.velocity += gravity * dt;
                if ((rb.constraints & RigidbodyConstraints.FreezePositionX) != 0) rb.velocity.x = 0f;
                if ((rb.constraints & RigidbodyConstraints.FreezePositionY) != 0) rb.velocity.y = 0f;
                if ((rb.constraints & RigidbodyConstraints.FreezePositionZ) != 0) rb.velocity.z = 0f;
                rb.transform.position += rb.velocity * dt;
            }
            var now = new Dictionary<(Collider, Collider), Vector3>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (a.gameObject == b.gameObject || ignored.Contains((a, b)) || (a.body == null && b.body == null)) continue;
                    Vector3 d = Depth(a, b);
                    if (d.x < -0.001f || d.y < -0.001f || d.z < -0.001f) continue;
                    Vector3 normal = Vector3.zero;
                    if (!a.isTrigger && !b.isTrigger)
                    {
                        // With two dynamic bodies only a is pushed out and slowed, while Unity
                        // shares the response between both.
                        Collider mover = a.body != null && !a.body.isKinematic ? a : b, other = mover == a ? b : a;
                        if (mover.body == null || mover.body.isKinematic) continue;
                        int axis = d.x <= d.y && d.x <= d.z ? 0 : d.y <= d.z ? 1 : 2;
                        float side = Math.Sign((mover.min[axis] + mover.max[axis]) - (other.min[axis] + other.max[axis]));
                        if (side == 0) side = 1;
                        normal[axis] = side;
                        if (d[axis] > 0) mover.transform.position += normal * d[axis];
                        if (mover.body.velocity[axis] * side < 0)
                        {
                            // the stopped speed into the surface; friction (the default material's 0.6) takes up to 0.6 of it off the sliding speed
                            Vector3 v = mover.body.velocity; float stopped = Math.Abs(v[axis]); v[axis] = 0f;
                            float slide = v.magnitude;
                            mover.body.velocity = slide > 0f ? v * (Math.Max(0f, slide - 0.6f * stopped) / slide) : v;
                        }
                        if (mover != a) normal = -normal;
                    }
                    now[(a, b)] = normal;
                }
            foreach (var p in now)
                Report(p.Key.Item1, p.Key.Item2, p.Value, touching.ContainsKey(p.Key) ? "Stay" : "Enter");
            foreach (var p in touching)   // a collider disabled, deactivated or destroyed leaves without an exit message, as in Unity 4
                if (!now.ContainsKey(p.Key) && p.Key.Item1.live && p.Key.Item2.live) Report(p.Key.Item1, p.Key.Item2, p.Value, "Exit");
            touching = now;
        }

        static void Report(Collider a, Collider b, Vector3 normal, string phase)
        {
            bool trigger = a.isTrigger || b.isTrigger;
            if (trigger)
            {
                if (!a.destroyed) Engine.Send(a.gameObject, "OnTrigger" + phase, b, false);
                if (!b.destroyed) Engine.Send(b.gameObject, "OnTrigger" + phase, a, false);
                return;
            }
            // Each contact carries only a normal; its point stays zero, unlike Unity's world
            // contact position.
            if (!a.destroyed) Engine.Send(a.gameObject, "OnCollision" + phase, new Collision { other = b, points = new[] { new ContactPoint { normal = normal } } }, false);
            if (!b.destroyed) Engine.Send(b.gameObject, "OnCollision" + phase, new Collision { other = a, points = new[] { new ContactPoint { normal = -normal } } }, false);
        }
    }
}
