// Stand-in for the game engine (UnityEngine): plain physics, not a physics engine. Bodies move
// by their velocity under gravity, forces and drag; a fixed joint keeps its offset; boxes that
// begin to overlap raise trigger or collision messages on both sides. Nothing bounces or pushes.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        public Vector3 center;

        // Size times scale, at the transform; rotation is not applied.
        public override Bounds bounds
        {
            get
            {
                Vector3 s = Vector3.Scale(size, transform.lossyScale);
                return new Bounds(transform.position + Vector3.Scale(center, transform.lossyScale),
                    new Vector3(System.Math.Abs(s.x), System.Math.Abs(s.y), System.Math.Abs(s.z)));
            }
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public bool isKinematic;
        public float drag;
        public float mass = 1f;
        internal Vector3 force;

        public void AddForce(Vector3 f) { force += f; }
        /// <summary>
        /// Torque is divided by mass rather than by an inertia tensor, and Step never uses
        /// angularVelocity to turn the body, unlike Unity.
        /// </summary>
        public void AddTorque(float x, float y, float z) { angularVelocity += new Vector3(x, y, z) * (Time.deltaTime / mass); }
    }

    public class FixedJoint : Component
    {
        public Rigidbody connectedBody;
        /// <summary>
        /// Neither break limit is ever read, so a joint here never breaks and no OnJointBreak is
        /// sent, unlike Unity.
        /// </summary>
        public float breakForce = float.PositiveInfinity;
        public float breakTorque = float.PositiveInfinity;
        internal Rigidbody heldTo;
        internal Vector3 offset;
    }

    public class ConstantForce : Behaviour
    {
        public Vector3 force;
    }

    public class Collision
    {
        public readonly Collider collider;
        internal Collision(Collider other) { collider = other; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Rigidbody rigidbody { get { return collider.rigidbody; } }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            var found = new List<Collider>();
            foreach (Collider c in Live()) if (c.bounds.SqrDistance(position) <= radius * radius) found.Add(c);
            return found.ToArray();
        }

        static List<Collider> Live()
        {
            var list = new List<Collider>();
            foreach (Component c in Engine.components)
                if (c is Collider col && col.enabled && !col.destroyed && col.gameObject.activeInHierarchy) list.Add(col);
            return list;
        }

        internal static void Step(float dt)
        {
            foreach (Component c in Engine.components.ToArray())
            {
                var body = c as Rigidbody;
                if (body == null || body.destroyed || body.isKinematic || !body.gameObject.activeInHierarchy) continue;
                Transform t = body.transform;
                FixedJoint joint = body.GetComponent<FixedJoint>();
                if (joint != null && joint.connectedBody)
                {
                    if (joint.heldTo != joint.connectedBody)
                    {
                        joint.heldTo = joint.connectedBody;
                        joint.offset = t.position - joint.connectedBody.transform.position;
                    }
                    t.position = joint.connectedBody.transform.position + joint.offset;
                    continue;
                }
                Vector3 a = gravity;
                ConstantForce cf = body.GetComponent<ConstantForce>();
                if (cf != null && cf.enabled) a += cf.force / body.mass;
                a += body.force / body.mass;
                body.force = Vector3.zero;
                body.velocity = (body.velocity + a * dt) * Mathf.Clamp(1 - body.drag * dt, 0, 1);
                t.position += body.velocity * dt;
            }

            List<Collider> live = Live();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider a = live[i], b = live[j];
                    // A pair whose only bodies are kinematic still gets OnCollisionEnter here;
                    // Unity sends collision messages only when a non-kinematic body takes part,
                    // and it also sends Stay and Exit, which never come here.
                    if (a.gameObject == b.gameObject || (a.rigidbody == null && b.rigidbody == null)) continue;
                    if (!a.enabled || !b.enabled || !a.bounds.Intersects(b.bounds)) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    if (a.isTrigger || b.isTrigger)
                    {
                        Engine.Send(a.gameObject, "OnTriggerEnter", b);
                        Engine.Send(b.gameObject, "OnTriggerEnter", a);
                    }
                    else
                    {
                        Engine.Send(a.gameObject, "OnCollisionEnter", new Collision(b));
                        Engine.Send(b.gameObject, "OnCollisionEnter", new Collision(a));
                    }
                }
            touching = now;
        }
    }
}
