// Plain stand-in for the Unity engine's physics (not Unity itself): axis-aligned boxes, box and ray
// queries filtered by layer masks, and gravity on rigidbodies. Colliders of inactive objects, and
// those that a ray starts inside, are skipped.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        internal Vector3 min => transform.position - half;
        internal Vector3 max => transform.position + half;
        /// <summary>
        /// Extents come from scale alone and ignore rotation, unlike Unity's oriented box
        /// colliders.
        /// </summary>
        private Vector3 half => Vector3.Scale(transform.lossyScale, ((BoxCollider)this).size) / 2;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Collider collider;
    }

    public class Rigidbody : Component
    {
        public Vector3 linearVelocity;

        // A body with nothing under it falls.
        internal void Fall(float seconds)
        {
            // Any collider straight below, at any distance, stops the body where it is, unlike
            // Unity, where a body keeps falling until it touches a collider.
            if (Physics.Raycast(transform.position, Vector3.down, Mathf.Infinity, ~0))
            {
                linearVelocity = Vector3.zero;
                return;
            }
            linearVelocity.y -= 9.81f * seconds;
            transform.position += linearVelocity * seconds;
        }
    }

    public struct LayerMask
    {
        private static readonly Dictionary<string, int> layers = new Dictionary<string, int>();
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };

        // Each new name gets its own layer, after the engine's built-in ones.
        public static int NameToLayer(string layerName)
        {
            // An unknown name makes a new layer here, unlike Unity, which returns -1.
            if (!layers.TryGetValue(layerName, out int layer))
                layers[layerName] = layer = 8 + layers.Count;
            return layer;
        }
    }

    public static class Physics
    {
        private static IEnumerable<Collider> Colliders(int layerMask)
        {
            return Engine.all.OfType<Collider>().Where(c => c.Running && (layerMask & 1 << c.gameObject.layer) != 0).ToArray();
        }

        /// <summary>
        /// The orientation is ignored here, unlike Unity, which rotates the box by it.
        /// </summary>
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask)
        {
            Vector3 min = center - halfExtents, max = center + halfExtents;
            return Colliders(layerMask).Where(c =>
            {
                Vector3 cMin = c.min, cMax = c.max;
                return Enumerable.Range(0, 3).All(i => cMin[i] < max[i] && cMax[i] > min[i]);
            }).ToArray();
        }

        public static bool CheckBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layermask)
        {
            return OverlapBox(center, halfExtents, orientation, layermask).Length > 0;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            return Raycast(origin, direction, out RaycastHit _, maxDistance, layerMask);
        }

        // The nearest hit wins.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            Vector3 d = direction.normalized;
            float nearest = maxDistance;
            foreach (Collider c in Colliders(layerMask))
            {
                Vector3 min = c.min, max = c.max;
                if (Enumerable.Range(0, 3).All(i => min[i] < origin[i] && origin[i] < max[i]))
                    continue;
                float near = 0, far = nearest;
                for (int i = 0; i < 3 && near <= far; i++)
                {
                    if (d[i] == 0)
                    {
                        if (origin[i] < min[i] || origin[i] > max[i])
                            far = -1;
                        continue;
                    }
                    float t1 = (min[i] - origin[i]) / d[i], t2 = (max[i] - origin[i]) / d[i];
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (near > far)
                    continue;
                nearest = near;
                hitInfo = new RaycastHit { point = origin + d * near, collider = c };
            }
            return hitInfo.collider != null;
        }
    }
}
