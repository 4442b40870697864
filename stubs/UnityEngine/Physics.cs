// Stand-in for Unity's physics and navigation: Rigidbody moved by its velocity once a fixed step
// (frozen axes held, gravity, the ground plane y = 0 stopping it from above, pushed out of and then
// stopped by solid colliders that have no Rigidbody), contacts found by the colliders' bounds once a
// fixed step and sent as Unity sends them, skipping layer pairs set to ignore each other, colliders
// for Physics.OverlapSphere, Collision, and a NavMeshAgent that heads straight for its destination.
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
            List<Collider> walls = Collider.Active().Where(c => !c.isTrigger && c.attachedRigidbody == null).ToList();
            foreach (GameObject go in objects)
            {
                Rigidbody rb = go.GetComponent<Rigidbody>();
                if (rb == null) continue;
                Vector3 added = rb.added;
                rb.added = Vector3.zero;
                if (rb.isKinematic || !go.activeInHierarchy) continue;
                Vector3 pos = go.transform.position + PushOut(go, walls, rb.constraints), v = rb.velocity + added;
                if (rb.useGravity && pos.y > 0) v.y -= Gravity * dt;
                else if (rb.useGravity && v.y < 0) v.y = 0;
                if ((rb.constraints & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0;
                if ((rb.constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0;
                if ((rb.constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0;
                if (rb.drag > 0) v *= 1f / (1f + rb.drag * dt);
                Vector3 next = pos + v * dt;
                if (pos.y >= 0 && next.y < 0) { next.y = 0; v.y = 0; }
                if (v != Vector3.zero && Blocked(go, walls, next - pos))
                {
                    // Slides along what it meets: each axis moves as far as it stays free, and stops there.
                    Vector3 d = next - pos, moved = Vector3.zero;
                    float f = Free(go, walls, moved, new Vector3(d.x, 0, 0));
                    moved.x = d.x * f; if (f < 1) v.x = 0;
                    f = Free(go, walls, moved, new Vector3(0, 0, d.z));
                    moved.z = d.z * f; if (f < 1) v.z = 0;
                    f = Free(go, walls, moved, new Vector3(0, d.y, 0));
                    moved.y = d.y * f; if (f < 1) v.y = 0;
                    next = pos + moved;
                }
                rb.velocity = v;
                if (next != go.transform.position) go.transform.position = next;
            }
        }

        /// <summary>The way out of the solid colliders without a Rigidbody the body overlaps: out of each along its free axis where the overlap is least, never below the ground.</summary>
        static Vector3 PushOut(GameObject go, List<Collider> walls, RigidbodyConstraints frozen)
        {
            Vector3 moved = Vector3.zero;
            foreach (Collider own in go.components.OfType<Collider>().Where(c => c.enabled && !c.isTrigger))
                foreach (Collider wall in walls.Where(w => !Physics.Ignores(own, w) && own.Meets(w, moved, 0)))
                {
                    own.Bounds(out Vector3 a, out Vector3 ea);
                    wall.Bounds(out Vector3 b, out Vector3 eb);
                    Vector3 gap = a + moved - b;
                    Vector3 over = ea + eb + Vector3.one * 0.001f - new Vector3(Math.Abs(gap.x), Math.Abs(gap.y), Math.Abs(gap.z));
                    float x = (frozen & RigidbodyConstraints.FreezePositionX) == 0 ? over.x : float.MaxValue;
                    // Never down through the ground plane, which is a collider too: then out by another free axis.
                    bool down = gap.y < 0 && go.transform.position.y + moved.y - over.y < 0;
                    float y = (frozen & RigidbodyConstraints.FreezePositionY) == 0 && !down ? over.y : float.MaxValue;
                    float z = (frozen & RigidbodyConstraints.FreezePositionZ) == 0 ? over.z : float.MaxValue;
                    if (x < float.MaxValue && x <= y && x <= z) moved.x += gap.x < 0 ? -x : x;
                    else if (y < float.MaxValue && y <= z) moved.y += gap.y < 0 ? -y : y;
                    else if (z < float.MaxValue) moved.z += gap.z < 0 ? -z : z;
                }
            return moved;
        }

        /// <summary>The largest part of the step from the offset that keeps the body out of the walls.</summary>
        static float Free(GameObject go, List<Collider> walls, Vector3 offset, Vector3 step)
        {
            if (!Blocked(go, walls, offset + step)) return 1;
            float free = 0, blocked = 1;
            for (int i = 0; i < 8; i++)
            {
                float mid = (free + blocked) / 2;
                if (Blocked(go, walls, offset + step * mid)) blocked = mid; else free = mid;
            }
            return free;
        }

        /// <summary>Whether the body's solid colliders, moved by offset, would enter a solid collider without a Rigidbody they are not already in.</summary>
        static bool Blocked(GameObject go, List<Collider> walls, Vector3 offset)
        {
            foreach (Collider own in go.components.OfType<Collider>().Where(c => c.enabled && !c.isTrigger))
                foreach (Collider wall in walls)
                    if (!Physics.Ignores(own, wall) && !own.Meets(wall, Vector3.zero, 0) && own.Meets(wall, offset, 0)) return true;
            return false;
        }
    }

    public class Collider : Component
    {
        /// <summary>How near two colliders count as touching.</summary>
        const float ContactOffset = 0.02f;
        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        public bool enabled = true;
        public bool isTrigger;
        public Vector3 center;

        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

        internal static List<Collider> Active()
        {
            return EngineHost.SceneObjects().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled && !c.destroyed).ToList();
        }

        /// <summary>The world box the collider fills: its centre and half size.</summary>
        internal virtual void Bounds(out Vector3 centre, out Vector3 extents)
        {
            centre = transform.TransformPoint(center);
            extents = Vector3.zero;
        }

        /// <summary>Whether the two colliders' bounds meet, this one moved by offset, within margin.</summary>
        internal bool Meets(Collider other, Vector3 offset, float margin)
        {
            Bounds(out Vector3 a, out Vector3 ea);
            other.Bounds(out Vector3 b, out Vector3 eb);
            Vector3 gap = a + offset - b;
            return Math.Abs(gap.x) < ea.x + eb.x + margin && Math.Abs(gap.y) < ea.y + eb.y + margin && Math.Abs(gap.z) < ea.z + eb.z + margin;
        }

        /// <summary>
        /// Once a fixed step, as Unity does: colliders that meet get OnCollisionEnter, then
        /// OnCollisionStay, when neither is a trigger and one has a non-kinematic Rigidbody, and
        /// OnTriggerEnter when either is a trigger and one has a Rigidbody.
        /// </summary>
        internal static void Contacts()
        {
            List<Collider> all = Active();
            // Each collider's body once a step, not once a pair (the scripts' answers may move colliders, so their boxes are read as met).
            Rigidbody[] bodies = all.Select(c => c.attachedRigidbody).ToArray();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    Rigidbody ra = bodies[i], rb = bodies[j];
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (ra == rb || Physics.Ignores(a, b) || (trigger ? ra == null && rb == null : !Moving(ra) && !Moving(rb)) || !a.Meets(b, Vector3.zero, ContactOffset)) continue;
                    now.Add((a, b));
                    bool stay = touching.Contains((a, b));
                    if (trigger && stay) continue;
                    string message = trigger ? "OnTriggerEnter" : stay ? "OnCollisionStay" : "OnCollisionEnter";
                    Send(a, b, message);
                    Send(b, a, message);
                }
            touching.Clear();
            touching.UnionWith(now);
        }

        static bool Moving(Rigidbody body) { return body != null && !body.isKinematic; }

        /// <summary>To the scripts of the collider's object and of its Rigidbody's, if that is another.</summary>
        static void Send(Collider to, Collider other, string message)
        {
            if (to.destroyed || !to.gameObject.activeInHierarchy) return;
            object arg = message.StartsWith("OnTrigger") ? other : new Collision(other.gameObject);
            to.gameObject.SendMessage(message, arg);
            Rigidbody body = to.attachedRigidbody;
            if (body != null && body.gameObject != to.gameObject) body.gameObject.SendMessage(message, arg);
        }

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

        internal override void Bounds(out Vector3 centre, out Vector3 extents)
        {
            centre = transform.TransformPoint(center);
            float r = radius * MaxScale(transform);
            extents = new Vector3(r, r, r);
        }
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

        internal override void Bounds(out Vector3 centre, out Vector3 extents)
        {
            float scale = MaxScale(transform), r = radius * scale;
            Vector3 half = transform.up * (Math.Max(0, height / 2 - radius) * scale);
            centre = transform.TransformPoint(center);
            extents = new Vector3(Math.Abs(half.x) + r, Math.Abs(half.y) + r, Math.Abs(half.z) + r);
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

        internal override void Bounds(out Vector3 centre, out Vector3 extents)
        {
            Vector3 half = Vector3.Scale(size, transform.lossyScale) / 2;
            Vector3 x = transform.right * half.x, y = transform.up * half.y, z = transform.forward * half.z;
            centre = transform.TransformPoint(center);
            extents = new Vector3(Math.Abs(x.x) + Math.Abs(y.x) + Math.Abs(z.x), Math.Abs(x.y) + Math.Abs(y.y) + Math.Abs(z.y),
                                  Math.Abs(x.z) + Math.Abs(y.z) + Math.Abs(z.z));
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
        /// <summary>The layer pairs whose colliders pass through each other (the project's layer collision settings).</summary>
        static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();

        public static void IgnoreLayerCollision(int layer1, int layer2)
        {
            ignored.Add((layer1, layer2));
            ignored.Add((layer2, layer1));
        }

        internal static bool Ignores(Collider a, Collider b) { return ignored.Contains((a.gameObject.layer, b.gameObject.layer)); }

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            return Collider.Active().Where(c => c.DistanceTo(position) <= radius).ToArray();
        }
    }
}

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        Vector3 destination;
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
                return d.magnitude <= 0.01f ? Vector3.zero : d.normalized * speed;
            }
        }
    }
}
