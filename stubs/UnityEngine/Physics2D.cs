// Stand-in for the game engine's 2D physics (UnityEngine): box colliders, trigger messages, line casts and layers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public abstract Bounds bounds { get; }

        internal bool Live
        {
            get { return enabledSelf && !destroyed && go.activeInHierarchy; }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);
        public Vector2 offset = Vector2.zero;

        // The box around the transform's position, moved by the offset and sized by the lossy scale.
        public override Bounds bounds
        {
            get
            {
                // Rotation is ignored here, so a turned box keeps its unturned width and height,
                // while Unity's bounds enclose the rotated box.
                Vector3 scale = transform.lossyScale;
                Vector3 center = transform.position + Vector3.Scale(offset, scale);
                return new Bounds(new Vector3(center.x, center.y, transform.position.z),
                    new Vector3(Math.Abs(size.x * scale.x), Math.Abs(size.y * scale.y), 0f));
            }
        }
    }

    /// <summary>
    /// Holds only collider and distance, unlike Unity's RaycastHit2D, which also gives point,
    /// normal and fraction and converts to bool for "if (hit)" tests.
    /// </summary>
    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }

        public float distance { get; internal set; }
    }

    public static class Physics2D
    {
        private const int DefaultRaycastLayers = ~(1 << 2);

        private static Dictionary<long, Collider2D[]> contacts = new Dictionary<long, Collider2D[]>();

        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit2D[] hits = LinecastAll(start, end, layerMask);
            return hits.Length > 0 ? hits[0] : new RaycastHit2D();
        }

        // Every live collider the segment meets, nearest to the start first; one that holds the
        // start is met at distance 0.
        public static RaycastHit2D[] LinecastAll(Vector2 start, Vector2 end, int layerMask = DefaultRaycastLayers)
        {
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            Vector2 d = end - start;
            foreach (Collider2D c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0)
                {
                    continue;
                }
                Bounds b = c.bounds;
                float enter = 0f;
                float exit = 1f;
                if (Slab(start.x, d.x, b.min.x, b.max.x, ref enter, ref exit) && Slab(start.y, d.y, b.min.y, b.max.y, ref enter, ref exit))
                {
                    hits.Add(new RaycastHit2D { collider = c, distance = enter * d.magnitude });
                }
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        private static bool Slab(float from, float delta, float min, float max, ref float enter, ref float exit)
        {
            if (Math.Abs(delta) < 1e-9f)
            {
                return from >= min && from <= max;
            }
            float t1 = (min - from) / delta;
            float t2 = (max - from) / delta;
            enter = Math.Max(enter, Math.Min(t1, t2));
            exit = Math.Min(exit, Math.Max(t1, t2));
            return enter <= exit;
        }

        private static List<Collider2D> Colliders()
        {
            List<Collider2D> list = new List<Collider2D>();
            foreach (Behaviour b in EngineHost.behaviours)
            {
                if (b is Collider2D c && c.Live)
                {
                    list.Add(c);
                }
            }
            return list;
        }

        // Each frame: OnTriggerEnter2D for pairs that began to overlap, Stay2D for those that go on,
        // Exit2D for those that ended, on both objects.
        internal static void Step()
        {
            // Every overlapping pair of live colliders gets trigger messages here, with no
            // isTrigger or Rigidbody2D check; Unity sends them only when one collider is a trigger
            // and a Rigidbody2D is involved.
            List<Collider2D> all = Colliders();
            Dictionary<long, Collider2D[]> now = new Dictionary<long, Collider2D[]>();
            for (int i = 0; i < all.Count; i++)
            {
                Bounds a = all[i].bounds;
                for (int j = i + 1; j < all.Count; j++)
                {
                    Bounds b = all[j].bounds;
                    if (all[i].go != all[j].go && a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y)
                    {
                        now[((long)all[i].id << 32) | (uint)all[j].id] = new[] { all[i], all[j] };
                    }
                }
            }
            Dictionary<long, Collider2D[]> before = contacts;
            contacts = now;
            foreach (KeyValuePair<long, Collider2D[]> pair in now)
            {
                Tell(pair.Value, before.ContainsKey(pair.Key) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
            }
            foreach (KeyValuePair<long, Collider2D[]> pair in before)
            {
                if (!now.ContainsKey(pair.Key))
                {
                    Tell(pair.Value, "OnTriggerExit2D");
                }
            }
        }

        // An ended pair is still told to the side that is left when the other is gone.
        private static void Tell(Collider2D[] pair, string message)
        {
            bool exit = message == "OnTriggerExit2D";
            for (int i = 0; i < 2; i++)
            {
                if (!pair[i].destroyed && (exit || !pair[1 - i].destroyed))
                {
                    EngineHost.Send(pair[i].go, message, true, pair[1 - i], SendMessageOptions.DontRequireReceiver);
                }
            }
        }

        internal static void Reset()
        {
            contacts = new Dictionary<long, Collider2D[]>();
        }
    }

    public struct LayerMask
    {
        /// <summary>
        /// Layer names come from this fixed table, while Unity reads them from the project's layer
        /// settings, so any other layer name gives -1 here.
        /// </summary>
        private static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Vehicle" };

        public int value { get; set; }

        public static implicit operator int(LayerMask mask)
        {
            return mask.value;
        }

        public static implicit operator LayerMask(int value)
        {
            return new LayerMask { value = value };
        }

        public static int NameToLayer(string layerName)
        {
            return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(names, layerName);
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string layerName in layerNames)
            {
                int layer = NameToLayer(layerName);
                if (layer >= 0)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }
    }
}
