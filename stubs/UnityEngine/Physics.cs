// Stand-in for the Unity engine: plain physics on axis-aligned boxes, cameras and trails.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force,
        Acceleration,
        Impulse,
        VelocityChange
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public bool isKinematic;
        public bool useGravity = true;
        public float mass = 1f;

        public Vector3 position { get { return transform.position; } set { transform.position = value; } }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic)
                return;
            if (mode == ForceMode.Force || mode == ForceMode.Impulse)
                force = force / mass;
            velocity += mode == ForceMode.Force || mode == ForceMode.Acceleration ? force * Time.deltaTime : force;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal Vector3 Min { get { return transform.position + center - size * 0.5f; } }
        internal Vector3 Max { get { return transform.position + center + size * 0.5f; } }
    }

    public class Collision
    {
        public Collider collider;
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Collider collider;
        public Transform transform { get { return collider.transform; } }
    }

    public class Camera : Behaviour
    {
        public static Camera main;
        public float orthographicSize = 5f;

        /// <summary>Orthographic: the pixel's point on the camera plane, looking along +z.</summary>
        public Ray ScreenPointToRay(Vector3 pos)
        {
            // Always an orthographic ray along +z from the camera's position, ignoring its
            // rotation, whereas Unity builds the ray from the camera's own projection and
            // orientation.
            float unit = 2f * orthographicSize / Screen.height;
            Vector3 offset = new Vector3((pos.x - Screen.width * 0.5f) * unit, (pos.y - Screen.height * 0.5f) * unit, 0);
            return new Ray(transform.position + offset, Vector3.forward);
        }
    }

    public class TrailRenderer : Component
    {
        public bool enabled = true;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.8f, 0);
        static readonly HashSet<int> ignored = new HashSet<int>();
        static HashSet<(BoxCollider, BoxCollider)> contacts = new HashSet<(BoxCollider, BoxCollider)>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            int key = System.Math.Min(layer1, layer2) * 32 + System.Math.Max(layer1, layer2);
            if (ignore)
                ignored.Add(key);
            else
                ignored.Remove(key);
        }

        internal static void Reset()
        {
            ignored.Clear();
            contacts.Clear();
        }

        static List<BoxCollider> Boxes(List<GameObject> active = null)
        {
            // Only BoxColliders take part in stepping, raycasts and overlap tests, so other
            // Collider objects are never found, while Unity handles every collider shape.
            return (active ?? Engine.Active()).SelectMany(g => g.components.OfType<BoxCollider>()).Where(b => b.enabled).ToList();
        }

        /// <summary>
        /// Moves bodies by gravity and velocity but never pushes them apart, and sends only enter
        /// messages, whereas Unity resolves contacts between solid bodies and also sends stay and
        /// exit messages.
        /// </summary>
        internal static void Step(float dt)
        {
            List<GameObject> active = Engine.Active();
            foreach (Rigidbody rb in active.SelectMany(g => g.components.OfType<Rigidbody>()).ToArray())
                if (!rb.isKinematic)
                {
                    if (rb.useGravity)
                        rb.velocity += gravity * dt;
                    rb.transform.position += rb.velocity * dt;
                }
            // A new overlap of two boxes, one with a Rigidbody, on layers that touch: swept along x
            // for each pair of layers that touch.
            Dictionary<int, Box[]> layers = Boxes(active).Select(b => new Box(b)).GroupBy(b => b.layer).ToDictionary(g => g.Key, g => g.OrderBy(b => b.min.x).ToArray());
            HashSet<(BoxCollider, BoxCollider)> now = new HashSet<(BoxCollider, BoxCollider)>();
            List<(BoxCollider, BoxCollider)> fresh = new List<(BoxCollider, BoxCollider)>();
            foreach (int la in layers.Keys)
                foreach (int lb in layers.Keys)
                    if (la <= lb && !ignored.Contains(la * 32 + lb))
                        Sweep(layers[la], la == lb ? null : layers[lb], now, fresh);
            contacts = now;
            foreach ((BoxCollider a, BoxCollider b) in fresh)
            {
                bool trigger = a.isTrigger || b.isTrigger;
                Send(a, b, trigger);
                Send(b, a, trigger);
            }
        }

        class Box
        {
            internal readonly BoxCollider box;
            internal readonly Vector3 min, max;
            internal readonly int layer;
            internal readonly bool body;

            internal Box(BoxCollider b)
            {
                box = b;
                min = b.Min;
                max = b.Max;
                layer = b.gameObject.layer;
                body = b.GetComponentInParent<Rigidbody>() != null;
            }
        }

        /// <summary>Pairs of one sorted list, or of two, whose boxes overlap.</summary>
        static void Sweep(Box[] a, Box[] b, HashSet<(BoxCollider, BoxCollider)> now, List<(BoxCollider, BoxCollider)> fresh)
        {
            List<Box>[] active = { new List<Box>(), new List<Box>() };
            int i = 0, j = 0;
            while (i < a.Length || (b != null && j < b.Length))
            {
                bool fromA = b == null || j >= b.Length || (i < a.Length && a[i].min.x <= b[j].min.x);
                Box x = fromA ? a[i++] : b[j++];
                List<Box> others = active[b == null || !fromA ? 0 : 1];
                others.RemoveAll(o => o.max.x <= x.min.x);
                foreach (Box o in others)
                    if ((x.body || o.body) && x.min.y < o.max.y && o.min.y < x.max.y && x.min.z < o.max.z && o.min.z < x.max.z)
                    {
                        (BoxCollider, BoxCollider) key = x.box.GetHashCode() < o.box.GetHashCode() ? (x.box, o.box) : (o.box, x.box);
                        if (now.Add(key) && !contacts.Contains(key))
                            fresh.Add(key);
                    }
                active[b == null || fromA ? 0 : 1].Add(x);
            }
        }

        static void Send(Collider to, Collider other, bool trigger)
        {
            if (!to || !other)
                return;
            foreach (MonoBehaviour m in to.gameObject.components.OfType<MonoBehaviour>().ToArray())
                if (trigger)
                    Engine.Call(m, Engine.OnTriggerEnter, other);
                else
                    Engine.Call(m, Engine.OnCollisionEnter, new Collision { collider = other });
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            float best = float.MaxValue;
            foreach (BoxCollider b in Boxes())
            {
                // A box that contains the ray's origin is hit at the origin, since near stays 0,
                // whereas Unity's Raycast does not detect colliders the ray starts inside.
                float near = 0, far = float.MaxValue;
                Vector3 min = b.Min, max = b.Max;
                bool hit = true;
                for (int axis = 0; axis < 3 && hit; axis++)
                {
                    float o = ray.origin[axis], d = ray.direction[axis];
                    if (System.Math.Abs(d) < 1e-6f)
                        hit = o >= min[axis] && o <= max[axis];
                    else
                    {
                        float t1 = (min[axis] - o) / d, t2 = (max[axis] - o) / d;
                        near = System.Math.Max(near, System.Math.Min(t1, t2));
                        far = System.Math.Min(far, System.Math.Max(t1, t2));
                        hit = near <= far;
                    }
                }
                if (hit && near < best)
                {
                    best = near;
                    hitInfo.point = ray.origin + ray.direction * near;
                    hitInfo.collider = b;
                }
            }
            return hitInfo.collider != null;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            return Boxes().Where(b => (layerMask & (1 << b.gameObject.layer)) != 0).Where(b =>
            {
                Vector3 min = b.Min, max = b.Max, d = Vector3.zero;
                for (int axis = 0; axis < 3; axis++)
                    d[axis] = System.Math.Max(min[axis] - position[axis], System.Math.Max(0, position[axis] - max[axis]));
                return d.magnitude <= radius;
            }).ToArray<Collider>();
        }
    }
}
