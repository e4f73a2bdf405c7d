// Stand-in for Unity's physics and camera rays: bodies fall and move at fixed steps, colliders are
// axis-aligned boxes that report new contacts, rays find the nearest box. An orthographic camera
// of half-height 5 world units looks along +z.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { VelocityChange }

    [System.Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public Vector3 velocity;
        /// <summary>Kept, not applied.</summary>
        public RigidbodyConstraints constraints;

        /// <summary>VelocityChange adds the force to the velocity at once, whatever the mass.</summary>
        public void AddForce(Vector3 force, ForceMode mode) => velocity += force;
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    /// <summary>An axis-aligned box of the given size around the object's position plus its rotated center.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);

        internal Vector3 min => transform.position + transform.rotation * center - size / 2;
        internal Vector3 max => transform.position + transform.rotation * center + size / 2;
    }

    public struct ContactPoint { public Vector3 point; }

    public class Collision
    {
        /// <summary>The other object's transform; the contact is the point of its box nearest to this one.</summary>
        public Transform transform;
        public ContactPoint[] contacts;

        internal Collision(BoxCollider other, BoxCollider self)
        {
            transform = other.transform;
            Vector3 c = (self.min + self.max) / 2, min = other.min, max = other.max;
            contacts = new[] { new ContactPoint { point = new Vector3(Mathf.Clamp(c.x, min.x, max.x), Mathf.Clamp(c.y, min.y, max.y), Mathf.Clamp(c.z, min.z, max.z)) } };
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Collider collider;
    }

    public static class Physics
    {
        static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);
        internal static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static float Axis(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;

        static bool Moving(Collider c)
        {
            var body = c.GetComponent<Rigidbody>();
            return body != null && !body.isKinematic;
        }

        /// <summary>
        /// Moves the bodies, then tells both objects of each pair of boxes that overlap now and did not
        /// in the step before, one of them on a moving body: OnTriggerEnter when either is a trigger,
        /// else OnCollisionEnter.
        /// </summary>
        internal static void Step(float dt)
        {
            foreach (var body in Host.Live<Rigidbody>().Where(b => !b.isKinematic))
            {
                body.velocity += gravity * dt;
                body.transform.position += body.velocity * dt;
            }
            var boxes = Host.Live<BoxCollider>();
            var bounds = boxes.Select(b => (min: b.min, max: b.max, moving: Moving(b))).ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    BoxCollider a = boxes[i], b = boxes[j];
                    var (p, q) = (bounds[i], bounds[j]);
                    if (!a.enabled || !b.enabled || !p.moving && !q.moving) continue;
                    if (Enumerable.Range(0, 3).Any(k => Axis(p.min, k) >= Axis(q.max, k) || Axis(q.min, k) >= Axis(p.max, k))) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    a.gameObject.SendMessage(trigger ? "OnTriggerEnter" : "OnCollisionEnter", trigger ? b : (object)new Collision(b, a), SendMessageOptions.DontRequireReceiver);
                    b.gameObject.SendMessage(trigger ? "OnTriggerEnter" : "OnCollisionEnter", trigger ? a : (object)new Collision(a, b), SendMessageOptions.DontRequireReceiver);
                }
            touching.Clear();
            touching.UnionWith(now);
        }

        /// <summary>The nearest enabled box that the ray enters within maxDistance.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
        {
            hit = default;
            float nearest = maxDistance;
            foreach (var box in Host.Live<BoxCollider>().Where(b => b.enabled))
            {
                float enter = 0, exit = maxDistance;
                Vector3 min = box.min, max = box.max;
                for (int k = 0; k < 3; k++)
                {
                    float o = Axis(ray.origin, k), d = Axis(ray.direction, k), lo = Axis(min, k), hi = Axis(max, k);
                    if (d == 0) { if (o < lo || o > hi) enter = float.MaxValue; continue; }
                    enter = System.Math.Max(enter, System.Math.Min((lo - o) / d, (hi - o) / d));
                    exit = System.Math.Min(exit, System.Math.Max((lo - o) / d, (hi - o) / d));
                }
                if (enter > exit || enter >= nearest) continue;
                nearest = enter;
                hit = new RaycastHit { point = ray.origin + ray.direction * enter, collider = box };
            }
            return hit.collider != null;
        }
    }

    public class Camera : Behaviour
    {
        public Color backgroundColor;

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main => Host.Live<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");

        public Ray ScreenPointToRay(Vector3 position)
        {
            float half = 5, aspect = (float)Screen.width / Screen.height;
            var offset = new Vector3((position.x / Screen.width * 2 - 1) * half * aspect, (position.y / Screen.height * 2 - 1) * half, 0);
            return new Ray(transform.position + offset, Vector3.forward);
        }
    }
}
