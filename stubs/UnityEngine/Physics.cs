// Stand-in for Unity's physics, camera rays: members only so far; the bodies do not move yet.
using System.Collections.Generic;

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
        public RigidbodyConstraints constraints;
        public void AddForce(Vector3 force, ForceMode mode) { }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);
    }

    public struct ContactPoint { public Vector3 point; }

    public class Collision
    {
        public Transform transform;
        public ContactPoint[] contacts;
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
        internal static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        internal static void Step(float dt) { }
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) { hit = default; return false; }
    }

    public class Camera : Behaviour
    {
        public Color backgroundColor;
        public static Camera main => null;
        public Ray ScreenPointToRay(Vector3 position) => default;
    }
}
