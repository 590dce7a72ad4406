// Stand-in for the Unity engine (not the engine): boxes, raycasts and contact messages, without
// forces or gravity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public bool isKinematic;
        /// <summary>
        /// This moves the transform at once, while Unity applies MovePosition at the next physics
        /// step.
        /// </summary>
        public void MovePosition(Vector3 position) => transform.position = position;
    }

    public class Collider : Component
    {
        public bool isTrigger;
    }

    /// <summary>The object's world box: its position, plus and minus half its world scale.</summary>
    public class BoxCollider : Collider
    {
        Vector3 min => transform.position - transform.lossyScale * 0.5f;
        Vector3 max => transform.position + transform.lossyScale * 0.5f;

        internal bool Overlaps(BoxCollider other)
        {
            for (int i = 0; i < 3; i++)
                if (min[i] >= other.max[i] || other.min[i] >= max[i])
                    return false;
            return true;
        }

        /// <summary>
        /// A ray that starts inside a box hits it here at distance 0, unlike Unity, whose raycasts
        /// do not detect a collider that contains their origin.
        /// </summary>
        internal bool Hit(Ray ray, out float distance)
        {
            float near = 0, far = float.MaxValue;
            distance = 0;
            for (int i = 0; i < 3; i++)
            {
                if (ray.direction[i] == 0)
                {
                    // A ray along the box's faces misses a box that it runs beside.
                    if (ray.origin[i] < min[i] || ray.origin[i] > max[i])
                        return false;
                    continue;
                }
                float first = (min[i] - ray.origin[i]) / ray.direction[i], second = (max[i] - ray.origin[i]) / ray.direction[i];
                near = Math.Max(near, Math.Min(first, second));
                far = Math.Min(far, Math.Max(first, second));
            }
            distance = near;
            return near <= far;
        }
    }

    public class Collision
    {
        public Transform transform;
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Transform transform;
    }

    public static class Physics
    {
        // Pairs of boxes in contact at the last step, older first; true for a trigger contact.
        static Dictionary<(BoxCollider, BoxCollider), bool> contacts = new Dictionary<(BoxCollider, BoxCollider), bool>();

        static List<BoxCollider> Boxes() => Engine.Active().SelectMany(o => o.components.OfType<BoxCollider>()).ToList();

        /// <summary>The nearest box that the ray hits, triggers included.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = default;
            float nearest = float.MaxValue;
            foreach (BoxCollider box in Boxes())
                if (box.Hit(ray, out float distance) && distance < nearest)
                {
                    nearest = distance;
                    hitInfo = new RaycastHit { point = ray.origin + ray.direction * distance, transform = box.transform };
                }
            return nearest < float.MaxValue;
        }

        internal static void Step()
        {
            List<BoxCollider> boxes = Boxes();
            var now = new Dictionary<(BoxCollider, BoxCollider), bool>();
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    BoxCollider a = boxes[i], b = boxes[j];
                    if (Related(a.transform, b.transform) || Related(b.transform, a.transform) || !a.Overlaps(b))
                        continue;
                    Rigidbody bodyA = a.GetComponent<Rigidbody>(), bodyB = b.GetComponent<Rigidbody>();
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (trigger ? bodyA != null || bodyB != null : bodyA != null && !bodyA.isKinematic || bodyB != null && !bodyB.isKinematic)
                        now[(a, b)] = trigger;
                }
            // Only enter, trigger-stay and trigger-exit messages go out here, while Unity also
            // sends OnCollisionStay and OnCollisionExit.
            foreach (KeyValuePair<(BoxCollider, BoxCollider), bool> contact in now)
            {
                bool was = contacts.TryGetValue(contact.Key, out bool wasTrigger);
                if (!contact.Value && (!was || wasTrigger))
                    Send(contact.Key, "OnCollisionEnter");
                if (contact.Value && !(was && wasTrigger))
                    Send(contact.Key, "OnTriggerEnter");
                if (contact.Value)
                    Send(contact.Key, "OnTriggerStay");
            }
            foreach (KeyValuePair<(BoxCollider, BoxCollider), bool> contact in contacts)
                if (contact.Value && !(now.TryGetValue(contact.Key, out bool trigger) && trigger))
                    Send(contact.Key, "OnTriggerExit");
            contacts = now;
        }

        static bool Related(Transform child, Transform ancestor) =>
            child.parent != null && (child.parent == ancestor || Related(child.parent, ancestor));

        // The newer of the two objects hears of the contact first; a destroyed one hears nothing.
        static void Send((BoxCollider older, BoxCollider newer) pair, string message)
        {
            if (pair.older == null || pair.newer == null)
                return;
            foreach ((BoxCollider self, BoxCollider other) in new[] { (pair.newer, pair.older), (pair.older, pair.newer) })
                Engine.Send(self.gameObject, message, message.StartsWith("OnCollision") ? new Collision { transform = other.transform } : (object)other);
        }
    }
}
