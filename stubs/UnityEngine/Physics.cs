// Stands in for the Unity engine: plain 2D box physics with no rotation, contacts, the layer matrix and raycasts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        public bool isTrigger;

        internal Vector3 Center => transform.position + Scaled(center);

        internal Vector3 Half => Scaled(size) * 0.5f;

        private Vector3 Scaled(Vector3 v)
        {
            Vector3 scale = transform.lossyScale;
            return new Vector3(v.x * scale.x, v.y * scale.y, v.z * scale.z);
        }
    }

    public class BoxCollider : Collider
    {
    }

    /// <summary>
    /// Only velocity moves a body in this stub, with no gravity, mass or forces, unlike Unity,
    /// whose rigidbodies fall under gravity by default.
    /// </summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
    }

    /// <summary>
    /// Carries no data here, unlike Unity's Collision, which holds the other collider, the contact
    /// points and the relative velocity.
    /// </summary>
    public class Collision
    {
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction;
        }
    }

    /// <summary>
    /// Holds only the collider and the normal, while Unity's hit also gives the point and the
    /// distance.
    /// </summary>
    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 normal;
    }

    public static class Physics
    {
        private const float Epsilon = 1e-4f;
        private static readonly HashSet<(int, int)> _ignored = new HashSet<(int, int)>();
        private static HashSet<(Collider, Collider)> _contacts = new HashSet<(Collider, Collider)>();

        internal static void Reset()
        {
            _ignored.Clear();
            _contacts.Clear();
        }

        public static void IgnoreLayerCollision(int layer1, int layer2)
        {
            _ignored.Add((layer1, layer2));
            _ignored.Add((layer2, layer1));
        }

        private static bool Collides(Collider a, Collider b)
        {
            return a.gameObject != b.gameObject && !_ignored.Contains((a.gameObject.layer, b.gameObject.layer));
        }

        internal static void Step()
        {
            Collider[] colliders = Object.FindObjectsOfType<Collider>();
            foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
            {
                Collider own = body.GetComponent<Collider>();
                Collider[] solids = own && !own.isTrigger ? colliders.Where(c => !c.isTrigger && Collides(own, c)).ToArray() : new Collider[0];
                Vector3 velocity = body.velocity;
                for (int axis = 0; axis < 2; axis++)
                {
                    float move = velocity[axis] * Time.deltaTime;
                    bool blocked = false;
                    foreach (Collider other in solids)
                    {
                        int across = 1 - axis;
                        if (Math.Abs(own.Center[across] - other.Center[across]) >= own.Half[across] + other.Half[across] - Epsilon)
                        {
                            continue;
                        }
                        float ownMin = own.Center[axis] - own.Half[axis], ownMax = own.Center[axis] + own.Half[axis];
                        float otherMin = other.Center[axis] - other.Half[axis], otherMax = other.Center[axis] + other.Half[axis];
                        if (move > 0 && ownMax <= otherMin + Epsilon && ownMax + move > otherMin)
                        {
                            move = otherMin - ownMax;
                            blocked = true;
                        }
                        else if (move < 0 && ownMin >= otherMax - Epsilon && ownMin + move < otherMax)
                        {
                            move = otherMax - ownMin;
                            blocked = true;
                        }
                    }
                    Vector3 position = body.transform.position;
                    position[axis] += move;
                    body.transform.position = position;
                    if (blocked)
                    {
                        velocity[axis] = 0;
                    }
                }
                body.velocity = velocity;
            }

            // Only the Enter messages are sent; the Stay and Exit messages that Unity also sends
            // never come from this stub.
            var contacts = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Length; i++)
            {
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (!Collides(a, b) || !Touch(a, b))
                    {
                        continue;
                    }
                    contacts.Add((a, b));
                    // A trigger reports here even when neither object has a rigidbody, unlike
                    // Unity, which sends trigger messages only when one of the two has one.
                    bool trigger = a.isTrigger || b.isTrigger;
                    // As in Unity, two solid colliders with no rigidbody on either report no collision.
                    if (!_contacts.Contains((a, b)) && (trigger || a.GetComponent<Rigidbody>() || b.GetComponent<Rigidbody>()))
                    {
                        foreach (Component component in a.gameObject.components.ToArray())
                        {
                            Engine.Send(component, trigger ? "OnTriggerEnter" : "OnCollisionEnter", trigger ? b : new Collision());
                        }
                        foreach (Component component in b.gameObject.components.ToArray())
                        {
                            Engine.Send(component, trigger ? "OnTriggerEnter" : "OnCollisionEnter", trigger ? a : new Collision());
                        }
                    }
                }
            }
            _contacts = contacts;
        }

        private static bool Touch(Collider a, Collider b)
        {
            return Math.Abs(a.Center.x - b.Center.x) <= a.Half.x + b.Half.x + Epsilon
                && Math.Abs(a.Center.y - b.Center.y) <= a.Half.y + b.Half.y + Epsilon;
        }

        // The nearest collider that the ray enters within maxDistance; layer 2 ("Ignore Raycast") is skipped.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            float nearest = maxDistance;
            foreach (Collider collider in Object.FindObjectsOfType<Collider>().Where(c => c.gameObject.layer != 2))
            {
                float enter = 0, exit = nearest;
                Vector3 normal = Vector3.zero;
                bool inside = true;
                for (int axis = 0; axis < 2 && enter <= exit; axis++)
                {
                    float min = collider.Center[axis] - collider.Half[axis], max = collider.Center[axis] + collider.Half[axis];
                    float from = ray.origin[axis], direction = ray.direction[axis];
                    inside &= from > min && from < max;
                    if (Math.Abs(direction) < 1e-9f)
                    {
                        exit = from < min || from > max ? -1 : exit;
                        continue;
                    }
                    float near = ((direction > 0 ? min : max) - from) / direction, far = ((direction > 0 ? max : min) - from) / direction;
                    if (near > enter)
                    {
                        enter = near;
                        normal = Vector3.zero;
                        normal[axis] = direction > 0 ? -1 : 1;
                    }
                    exit = Math.Min(exit, far);
                }
                if (!inside && enter <= exit && normal != Vector3.zero)
                {
                    nearest = enter;
                    hitInfo = new RaycastHit { collider = collider, normal = normal };
                }
            }
            return hitInfo.collider;
        }
    }
}
