// Stand-in for Unity's physics and navigation: Rigidbody moved by its velocity once a fixed step
// (frozen axes held, gravity down to the ground plane y = 0), colliders for Physics.OverlapSphere,
// Collision, and a NavMeshAgent that heads straight for its destination. Contacts are not
// detected here: the host reports them through EngineHost.Contact and EngineHost.Trigger.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        public const float Gravity = 9.81f;
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float mass = 1f;
        public float drag;
        public bool useGravity = true;
        public bool isKinematic;
        public RigidbodyConstraints constraints;
        /// <summary>Velocity change of the forces added since the last fixed step, which applies it (as Unity's step does).</summary>
        Vector3 added;

        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
        public void AddForce(Vector3 force, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force: added += force * (Time.fixedDeltaTime / mass); break;
                case ForceMode.Acceleration: added += force * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: added += force / mass; break;
                default: added += force; break;
            }
        }

        /// <summary>Pushes away from the point, falling off linearly to nothing at the radius.</summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode)
        {
            Vector3 from = explosionPosition - Vector3.up * upwardsModifier;
            Vector3 dir = transform.position - from;
            float distance = (transform.position - explosionPosition).magnitude;
            if (distance > explosionRadius) return;
            AddForce(dir.normalized * explosionForce * (1 - distance / explosionRadius), mode);
        }

        internal static void Simulate(List<GameObject> objects, float dt)
        {
            foreach (GameObject go in objects)
            {
                Rigidbody rb = go.GetComponent<Rigidbody>();
                if (rb == null) continue;
                Vector3 added = rb.added;
                rb.added = Vector3.zero;
                if (rb.isKinematic || !go.activeInHierarchy) continue;
                Vector3 pos = go.transform.position, v = rb.velocity + added;
                if (rb.useGravity && pos.y > 0) v.y -= Gravity * dt;
                else if (rb.useGravity && v.y < 0) v.y = 0;
                if ((rb.constraints & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0;
                if ((rb.constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0;
                if ((rb.constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0;
                if (rb.drag > 0) v *= 1f / (1f + rb.drag * dt);
                Vector3 next = pos + v * dt;
                if (rb.useGravity && pos.y >= 0 && next.y < 0) { next.y = 0; v.y = 0; }
                rb.velocity = v;
                if (v != Vector3.zero) go.transform.position = next;
            }
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 center;

        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

        /// <summary>Distance from the point to the collider's surface (zero or less inside).</summary>
        internal virtual float DistanceTo(Vector3 point) { return (point - transform.TransformPoint(center)).magnitude; }

        internal static float MaxScale(Transform t)
        {
            Vector3 s = t.lossyScale;
            return Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
        }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        internal override float DistanceTo(Vector3 point) { return base.DistanceTo(point) - radius * MaxScale(transform); }
    }

    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f;
        public float height = 2f;

        internal override float DistanceTo(Vector3 point)
        {
            float scale = MaxScale(transform), half = Math.Max(0, height / 2 - radius) * scale;
            Vector3 c = transform.TransformPoint(center), axis = transform.up;
            float along = Mathf.Clamp(Vector3.Dot(point - c, axis), -half, half);
            return (point - (c + axis * along)).magnitude - radius * scale;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        internal override float DistanceTo(Vector3 point)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (point - transform.TransformPoint(center));
            Vector3 half = Vector3.Scale(size, transform.lossyScale) / 2;
            var outside = new Vector3(Math.Max(0, Math.Abs(local.x) - Math.Abs(half.x)), Math.Max(0, Math.Abs(local.y) - Math.Abs(half.y)),
                                      Math.Max(0, Math.Abs(local.z) - Math.Abs(half.z)));
            return outside.magnitude;
        }
    }

    public class Collision
    {
        public Collision(GameObject other) { gameObject = other; }
        public GameObject gameObject { get; }
        public Transform transform { get { return gameObject.transform; } }
        public Collider collider { get { return gameObject.GetComponent<Collider>(); } }
        public Rigidbody rigidbody { get { return gameObject.GetComponent<Rigidbody>(); } }
    }

    public static class Physics
    {
        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            return EngineHost.SceneObjects().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<Collider>())
                .Where(c => c.enabled && !c.destroyed && c.DistanceTo(position) <= radius).ToArray();
        }
    }
}

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float stoppingDistance;
        public Vector3 destination { get; set; }
        bool hasDestination;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            hasDestination = true;
            return true;
        }

        /// <summary>Straight toward the destination on the ground plane, at the agent's speed.</summary>
        public Vector3 desiredVelocity
        {
            get
            {
                if (!hasDestination || !isActiveAndEnabled) return Vector3.zero;
                Vector3 d = destination - transform.position;
                d.y = 0;
                return d.magnitude <= Math.Max(stoppingDistance, 0.01f) ? Vector3.zero : d.normalized * speed;
            }
        }
    }
}
