// Stand-in for the Unity engine: plain box physics (axis-aligned, rotation ignored), raycasts, layers and the camera's ray.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        internal Vector3 center => transform.position;
        internal Vector3 extents => Vector3.Scale(this is BoxCollider box ? box.size : Vector3.one, transform.lossyScale) * 0.5f;

        // The Rigidbody that this collider moves with: its own object's or its parent's.
        internal Rigidbody body => GetComponent<Rigidbody>() ?? transform.parent?.GetComponent<Rigidbody>();
    }

    public class BoxCollider : Collider { public Vector3 size = Vector3.one; }

    public enum ForceMode { Impulse }

    public class Rigidbody : Component
    {
        public Vector3 linearVelocity;
        public bool useGravity = true;

        /// <summary>
        /// The mode is ignored and the force is added to the velocity whole, as an Impulse would be
        /// on a body of mass 1; this Rigidbody has no mass.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode) => linearVelocity += force;
    }

    public struct ContactPoint { public Vector3 normal; }

    public class Collision
    {
        public GameObject gameObject;
        internal Vector3 normal;

        public ContactPoint GetContact(int index) => new ContactPoint { normal = normal };
    }

    public struct RaycastHit { public Vector3 point; }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction) => (this.origin, this.direction) = (origin, direction.normalized);

        public Vector3 GetPoint(float distance) => origin + direction * distance;
    }

    public struct LayerMask
    {
        static readonly string[] names = { "Default", null, "Ignore Raycast" };
        int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };

        public static int GetMask(string layerName) => 1 << Array.IndexOf(names, layerName);
    }

    public class Camera : Behaviour
    {
        public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault();

        /// <summary>
        /// The position argument is ignored: the ray always runs along the camera's forward from
        /// its position, while Unity casts it through the given viewport point.
        /// </summary>
        public Ray ViewportPointToRay(Vector3 position) => new Ray(transform.position, transform.forward);
    }

    public static class Physics
    {
        static HashSet<(Collider, Collider)> touching = new();

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) =>
            Raycast(new Ray(origin, direction), out _, maxDistance, layerMask);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            float nearest = maxDistance;
            bool found = false;
            foreach (Collider c in Colliders().Where(c => (layerMask & 1 << c.gameObject.layer) != 0))
            {
                float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
                for (int i = 0; i < 3; i++)
                {
                    float min = c.center[i] - c.extents[i] - ray.origin[i], max = min + 2 * c.extents[i], d = ray.direction[i];
                    if (d == 0)
                    {
                        if (min > 0 || max < 0) exit = -1;
                        continue;
                    }
                    enter = MathF.Max(enter, MathF.Min(min / d, max / d));
                    exit = MathF.Min(exit, MathF.Max(min / d, max / d));
                }
                if (enter >= 0 && enter <= exit && enter <= nearest)
                {
                    nearest = enter;
                    found = true;
                }
            }
            hitInfo = new RaycastHit { point = ray.GetPoint(nearest) };
            return found;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius) => Colliders().Where(c =>
        {
            Vector3 min = c.center - c.extents, max = c.center + c.extents;
            return Vector3.Distance(position, new Vector3(Math.Clamp(position.x, min.x, max.x), Math.Clamp(position.y, min.y, max.y), Math.Clamp(position.z, min.z, max.z))) <= radius;
        }).ToArray();

        /// <summary>
        /// orientation is ignored, and the box is always treated as axis-aligned.
        /// </summary>
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation) =>
            Colliders().Where(c => Overlap(c, center, halfExtents)).ToArray();

        static Collider[] Colliders() => Object.FindObjectsByType<Collider>(FindObjectsSortMode.None).Where(c => c.enabled).ToArray();

        static bool Overlap(Collider c, Vector3 center, Vector3 extents) =>
            Enumerable.Range(0, 3).All(i => Math.Abs(c.center[i] - center[i]) < c.extents[i] + extents[i]);

        // What takes a out of b: along the axis of least overlap, towards a.
        static Vector3 Push(Collider a, Collider b)
        {
            Vector3 d = a.center - b.center, depth = a.extents + b.extents, push = Vector3.zero;
            int axis = Enumerable.Range(0, 3).OrderBy(i => depth[i] - Math.Abs(d[i])).First();
            push[axis] = (depth[axis] - Math.Abs(d[axis])) * (d[axis] < 0 ? -1 : 1);
            return push;
        }

        // One physics step, after FixedUpdate: bodies move, new contacts are sent, bodies leave the static colliders.
        internal static void Step()
        {
            Rigidbody[] bodies = Object.FindObjectsByType<Rigidbody>(FindObjectsSortMode.None);
            foreach (Rigidbody rb in bodies)
            {
                if (rb.useGravity) rb.linearVelocity += Vector3.down * (9.81f * Time.deltaTime);
                rb.transform.position += rb.linearVelocity * Time.deltaTime;
            }
            Collider[] all = Colliders();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Length; i++)
                for (int j = i + 1; j < all.Length; j++)
                {
                    Collider a = all[i], b = all[j];
                    if ((a.body != null || b.body != null) && a.body != b.body && Overlap(a, b.center, b.extents))
                        now.Add((a, b));
                }
            foreach ((Collider a, Collider b) in now.Where(pair => !touching.Contains(pair)).ToList())
            {
                Touch(a, b);
                Touch(b, a);
            }
            touching = now;
            foreach (Rigidbody rb in bodies)
            {
                Collider c = rb.GetComponent<Collider>();
                if (c == null || !c.enabled || c.isTrigger) continue;
                foreach (Collider other in all.Where(o => o.body == null && !o.isTrigger && Overlap(c, o.center, o.extents)))
                {
                    Vector3 push = Push(c, other), normal = push.normalized;
                    rb.transform.position += push;
                    rb.linearVelocity -= normal * Vector3.Dot(rb.linearVelocity, normal);
                }
            }
        }

        static void Touch(Collider receiver, Collider other)
        {
            bool trigger = receiver.isTrigger || other.isTrigger;
            object message = trigger ? other : new Collision { gameObject = other.gameObject, normal = Push(receiver, other).normalized };
            foreach (MonoBehaviour b in receiver.gameObject.components.OfType<MonoBehaviour>().ToList())
                Engine.Send(b, trigger ? "OnTriggerEnter" : "OnCollisionEnter", message);
        }
    }
}
