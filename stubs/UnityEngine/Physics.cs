// Stand-in for Unity's physics, written from the project's own calls, not Unity's source: no solver, only a body that runs into a wall stops.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public enum QueryTriggerInteraction { UseGlobal, Ignore }

    public enum RigidbodyInterpolation { Interpolate = 1 }

    public enum CollisionDetectionMode { Continuous = 1 }

    [System.Flags]
    public enum RigidbodyConstraints
    {
        FreezePositionY = 4,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64
    }

    // Moves by its velocity each fixed step; mass is 1. A kinematic one moves only by MovePosition.
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
        public bool useGravity = true;
        public RigidbodyConstraints constraints;
        public RigidbodyInterpolation interpolation;
        public CollisionDetectionMode collisionDetectionMode;
        Vector3 force;
        internal Vector3 lastPosition;

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public Quaternion rotation
        {
            get { return transform.rotation; }
            set { transform.rotation = value; }
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic)
                return;
            if (mode == ForceMode.Force || mode == ForceMode.Acceleration)
                this.force += force;
            else
                velocity += force;
        }

        /// <summary>
        /// Sets the transform at once, even for a body that is not kinematic, while Unity applies
        /// MovePosition during the next physics step.
        /// </summary>
        public void MovePosition(Vector3 position)
        {
            transform.position = position;
        }

        public void MoveRotation(Quaternion rotation)
        {
            transform.rotation = rotation;
        }

        /// <summary>
        /// The interpolation and collisionDetectionMode fields and the rotation constraints are
        /// never read, FreezePositionY is the only constraint used, and the body never turns; in
        /// Unity each of these changes how a body moves or is shown.
        /// </summary>
        internal void Step(float dt)
        {
            if (isKinematic)
            {
                force = Vector3.zero;
                return;
            }
            if (useGravity)
                velocity += Physics.gravity * dt;
            velocity += force * dt;
            force = Vector3.zero;
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0)
                velocity.y = 0;
            lastPosition = transform.position;
            transform.position += velocity * dt;
        }
    }

    // A collider's solid in world space: a segment (a point for a sphere) or an axis-aligned box,
    // grown by radius.
    internal struct Shape
    {
        public Vector3 a, b;
        public bool box;
        public Vector3 min, max;
        public float radius;

        public static Shape Box(Vector3 center, Vector3 half, Quaternion rotation)
        {
            Vector3 x = rotation * new Vector3(half.x, 0, 0);
            Vector3 y = rotation * new Vector3(0, half.y, 0);
            Vector3 z = rotation * new Vector3(0, 0, half.z);
            Vector3 e = new Vector3(Mathf.Abs(x.x) + Mathf.Abs(y.x) + Mathf.Abs(z.x),
                                    Mathf.Abs(x.y) + Mathf.Abs(y.y) + Mathf.Abs(z.y),
                                    Mathf.Abs(x.z) + Mathf.Abs(y.z) + Mathf.Abs(z.z));
            return new Shape { box = true, min = center - e, max = center + e, a = center, b = center };
        }

        // The nearest point of the core (segment or box) to p.
        public Vector3 Closest(Vector3 p)
        {
            if (box)
                return new Vector3(Mathf.Clamp(p.x, min.x, max.x), Mathf.Clamp(p.y, min.y, max.y), Mathf.Clamp(p.z, min.z, max.z));
            Vector3 ab = b - a;
            float len = Vector3.Dot(ab, ab);
            if (len == 0)
                return a;
            return a + ab * Mathf.Clamp(Vector3.Dot(p - a, ab) / len, 0, 1);
        }

        // Distance from p to the solid's surface, 0 or less inside.
        public float Distance(Vector3 p)
        {
            return (p - Closest(p)).magnitude - radius;
        }

        public bool Overlaps(Shape other)
        {
            // Alternating nearest points of two convex cores close in on their nearest pair.
            Vector3 p = a, q = a;
            for (int i = 0; i < 20; i++)
            {
                q = other.Closest(p);
                p = Closest(q);
            }
            return (p - q).magnitude <= radius + other.radius + 1e-5f;
        }
    }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public Rigidbody attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody>(); }
        }

        internal abstract Shape GetShape();

        internal Vector3 WorldScale()
        {
            Vector3 s = new Vector3(1, 1, 1);
            for (Transform t = transform; t != null; t = t.parent)
                s = new Vector3(s.x * Mathf.Abs(t.localScale.x), s.y * Mathf.Abs(t.localScale.y), s.z * Mathf.Abs(t.localScale.z));
            return s;
        }

        internal Vector3 WorldPoint(Vector3 local, Vector3 scale)
        {
            return transform.position + transform.rotation * new Vector3(local.x * scale.x, local.y * scale.y, local.z * scale.z);
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal override Shape GetShape()
        {
            Vector3 s = WorldScale();
            Vector3 c = WorldPoint(center, s);
            return new Shape { a = c, b = c, radius = radius * Mathf.Max(s.x, Mathf.Max(s.y, s.z)) };
        }
    }

    // Taken as the axis-aligned box around the rotated box.
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);

        internal override Shape GetShape()
        {
            Vector3 s = WorldScale();
            return Shape.Box(WorldPoint(center, s), new Vector3(size.x * s.x, size.y * s.y, size.z * s.z) * 0.5f, transform.rotation);
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1;

        internal override Shape GetShape()
        {
            Vector3 s = WorldScale();
            Vector3 c = WorldPoint(center, s);
            float along = direction == 0 ? s.x : direction == 1 ? s.y : s.z;
            float across = direction == 0 ? Mathf.Max(s.y, s.z) : direction == 1 ? Mathf.Max(s.x, s.z) : Mathf.Max(s.x, s.y);
            float r = radius * across;
            float half = Mathf.Max(0, height * along * 0.5f - r);
            Vector3 axis = transform.rotation * (direction == 0 ? new Vector3(1, 0, 0) : direction == 1 ? new Vector3(0, 1, 0) : new Vector3(0, 0, 1));
            return new Shape { a = c + axis * half, b = c - axis * half, radius = r };
        }
    }

    public class Collision
    {
        public Collider collider;

        public GameObject gameObject
        {
            get { return collider.gameObject; }
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Collider collider;

        public Transform transform
        {
            get { return collider.transform; }
        }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);

        // Pairs of colliders touching after the last fixed step.
        static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();
        // The layer collision matrix of the project's settings: pairs of layers that never touch.
        static HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();

        internal static void ResetState()
        {
            gravity = new Vector3(0, -9.81f, 0);
            contacts.Clear();
            ignoredLayers.Clear();
        }

        public static void IgnoreLayerCollision(int layer1, int layer2)
        {
            ignoredLayers.Add((Mathf.Min(layer1, layer2), Mathf.Max(layer1, layer2)));
        }

        // One fixed step: bodies move, then every pair that begins to touch gets its messages.
        internal static void Simulate(float dt)
        {
            foreach (Rigidbody rb in Object.FindObjectsOfType<Rigidbody>())
                rb.Step(dt);

            List<Collider> cols = new List<Collider>();
            List<Shape> shapes = new List<Shape>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (c.enabled)
                {
                    cols.Add(c);
                    shapes.Add(c.GetShape());
                }
            }

            HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
            List<(Collider, Collider)> began = new List<(Collider, Collider)>();
            for (int i = 0; i < cols.Count; i++)
            {
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider a = cols[i], b = cols[j];
                    Rigidbody rb = a.attachedRigidbody;
                    int la = a.gameObject.layer, lb = b.gameObject.layer;
                    if (a.gameObject == b.gameObject || (rb != null && rb == b.attachedRigidbody)
                        || ignoredLayers.Contains((Mathf.Min(la, lb), Mathf.Max(la, lb))) || !shapes[i].Overlaps(shapes[j]))
                        continue;
                    touching.Add((a, b));
                    if (!contacts.Contains((a, b)) && !contacts.Contains((b, a)))
                        began.Add((a, b));
                }
            }
            contacts = touching;

            // Only Enter messages are sent: there is no OnTriggerStay, OnTriggerExit,
            // OnCollisionStay or OnCollisionExit, all of which Unity sends.
            foreach ((Collider a, Collider b) in began)
            {
                // Trigger messages go out here even when neither collider has a Rigidbody, while
                // Unity sends them only when at least one of the pair has one.
                if (a.isTrigger || b.isTrigger)
                {
                    a.gameObject.SendMessage("OnTriggerEnter", b, SendMessageOptions.DontRequireReceiver);
                    b.gameObject.SendMessage("OnTriggerEnter", a, SendMessageOptions.DontRequireReceiver);
                }
                else if (Moving(a) || Moving(b))
                {
                    // Two colliders that both have Rigidbodies still get the collision messages
                    // but are not pushed apart, while Unity's solver separates them.
                    Block(a, b);
                    Block(b, a);
                    // The Collision passed here holds only the other collider, while Unity's also
                    // carries contact points and relative velocity.
                    a.gameObject.SendMessage("OnCollisionEnter", new Collision { collider = b }, SendMessageOptions.DontRequireReceiver);
                    b.gameObject.SendMessage("OnCollisionEnter", new Collision { collider = a }, SendMessageOptions.DontRequireReceiver);
                }
            }
        }

        // A body that runs into a collider with no Rigidbody of its own (a wall) stops where it was.
        static void Block(Collider body, Collider wall)
        {
            if (Moving(body) && wall.attachedRigidbody == null)
            {
                body.attachedRigidbody.position = body.attachedRigidbody.lastPosition;
                body.attachedRigidbody.velocity = Vector3.zero;
            }
        }

        static bool Moving(Collider c)
        {
            Rigidbody rb = c.attachedRigidbody;
            return rb != null && !rb.isKinematic;
        }

        static List<Collider> Query(int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            List<Collider> found = new List<Collider>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0
                    && !(c.isTrigger && queryTriggerInteraction == QueryTriggerInteraction.Ignore))
                    found.Add(c);
            }
            return found;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Overlap(new Shape { a = position, b = position, radius = radius }, layerMask, queryTriggerInteraction);
        }

        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Overlap(Shape.Box(center, halfExtents, orientation), layerMask, queryTriggerInteraction);
        }

        static Collider[] Overlap(Shape shape, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            List<Collider> found = Query(layerMask, queryTriggerInteraction);
            found.RemoveAll(c => !c.GetShape().Overlaps(shape));
            return found.ToArray();
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return SphereCast(origin, 0, direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider c in Query(layerMask, queryTriggerInteraction))
            {
                float distance;
                Vector3 point;
                if (Cast(c.GetShape(), origin, direction, 0, maxDistance, out distance, out point))
                    hits.Add(new RaycastHit { point = point, collider = c });
            }
            return hits.ToArray();
        }

        // The nearest collider that a sphere of radius moved along direction meets; colliders it
        // starts inside are not met.
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            hitInfo = new RaycastHit();
            float best = float.MaxValue;
            foreach (Collider c in Query(layerMask, queryTriggerInteraction))
            {
                float distance;
                Vector3 point;
                if (Cast(c.GetShape(), origin, direction, radius, maxDistance, out distance, out point) && distance < best)
                {
                    best = distance;
                    hitInfo = new RaycastHit { point = point, collider = c };
                }
            }
            return best < float.MaxValue;
        }

        // Marches along the ray by the distance to the solid until it touches it.
        static bool Cast(Shape shape, Vector3 origin, Vector3 direction, float radius, float maxDistance, out float distance, out Vector3 point)
        {
            direction = direction.normalized;
            distance = 0;
            point = origin;
            if (shape.Distance(origin) <= radius)
                return false;
            for (int i = 0; i < 200 && distance <= maxDistance; i++)
            {
                Vector3 p = origin + direction * distance;
                float d = shape.Distance(p) - radius;
                if (d < 1e-4f)
                {
                    Vector3 core = shape.Closest(p);
                    point = shape.radius > 0 ? core + (p - core).normalized * shape.radius : core;
                    return true;
                }
                distance += d;
            }
            return false;
        }
    }
}
