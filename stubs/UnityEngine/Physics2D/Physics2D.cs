// Stand-in for Unity's Physics2D (UnityEngine): gravity, the layer collision matrix and the queries (ray, line, circle, point) over live scene colliders. Not Unity.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics2D
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);
        public static bool queriesHitTriggers { get; set; } = true;

        // ignored[a, b] true when layers a and b do not collide.
        static readonly bool[,] ignored = new bool[32, 32];

        public static void IgnoreLayerCollision(int layer1, int layer2)
        {
            IgnoreLayerCollision(layer1, layer2, true);
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
            if (layer1 < 0 || layer1 > 31 || layer2 < 0 || layer2 > 31) return;
            ignored[layer1, layer2] = ignore;
            ignored[layer2, layer1] = ignore;
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2)
        {
            if (layer1 < 0 || layer1 > 31 || layer2 < 0 || layer2 > 31) return false;
            return ignored[layer1, layer2];
        }

        internal static void ResetMatrix()
        {
            System.Array.Clear(ignored, 0, ignored.Length);
        }

        // Raycast: a zero direction tests the point itself; otherwise the nearest hit along the ray.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            return Raycast(origin, direction, float.PositiveInfinity, DefaultRaycastLayers);
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
        {
            return Raycast(origin, direction, distance, DefaultRaycastLayers);
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            List<RaycastHit2D> hits = Cast(origin, direction, distance, layerMask);
            return hits.Count > 0 ? hits[0] : new RaycastHit2D();
        }

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction)
        {
            return Cast(origin, direction, float.PositiveInfinity, DefaultRaycastLayers).ToArray();
        }

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance)
        {
            return Cast(origin, direction, distance, DefaultRaycastLayers).ToArray();
        }

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            return Cast(origin, direction, distance, layerMask).ToArray();
        }

        public static RaycastHit2D Linecast(Vector2 start, Vector2 end)
        {
            return Linecast(start, end, DefaultRaycastLayers);
        }

        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask)
        {
            Vector2 d = new Vector2(end.x - start.x, end.y - start.y);
            float len = Mathf.Sqrt(d.x * d.x + d.y * d.y);
            List<RaycastHit2D> hits = Cast(start, d, len, layerMask);
            return hits.Count > 0 ? hits[0] : new RaycastHit2D();
        }

        public static RaycastHit2D[] LinecastAll(Vector2 start, Vector2 end, int layerMask = DefaultRaycastLayers)
        {
            Vector2 d = new Vector2(end.x - start.x, end.y - start.y);
            return Cast(start, d, Mathf.Sqrt(d.x * d.x + d.y * d.y), layerMask).ToArray();
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius)
        {
            return OverlapCircle(point, radius, DefaultRaycastLayers);
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
        {
            Collider2D[] all = OverlapCircleAll(point, radius, layerMask);
            return all.Length > 0 ? all[0] : null;
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
        {
            List<Collider2D> found = new List<Collider2D>();
            foreach (Collider2D c in PhysicsWorld.Queryable(layerMask))
            {
                if (c.GetShape().OverlapsCircle(point, radius)) found.Add(c);
            }
            return found.ToArray();
        }

        public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers)
        {
            Collider2D[] all = OverlapPointAll(point, layerMask);
            return all.Length > 0 ? all[0] : null;
        }

        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = DefaultRaycastLayers)
        {
            List<Collider2D> found = new List<Collider2D>();
            foreach (Collider2D c in PhysicsWorld.Queryable(layerMask))
            {
                if (c.GetShape().Contains(point)) found.Add(c);
            }
            // Smallest first, so a point test names the most specific collider.
            found.Sort((a, b) => a.GetShape().Area.CompareTo(b.GetShape().Area));
            return found.ToArray();
        }

        // Hits sorted by distance. A zero direction (or zero length) reports the colliders containing the origin.
        static List<RaycastHit2D> Cast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            float len = Mathf.Sqrt(direction.x * direction.x + direction.y * direction.y);
            if (len < 1e-9f || distance <= 0f)
            {
                foreach (Collider2D c in OverlapPointAll(origin, layerMask))
                {
                    RaycastHit2D h = new RaycastHit2D();
                    h.collider = c;
                    h.point = origin;
                    h.normal = new Vector2(0f, 0f);
                    h.distance = 0f;
                    h.fraction = 0f;
                    hits.Add(h);
                }
                return hits;
            }
            Vector2 d = new Vector2(direction.x / len, direction.y / len);
            // An infinite distance, or one past 1e6 units, is cut to 1e6 here. Colliders farther
            // out are missed, and fraction is measured against 1e6, unlike an infinite Unity ray.
            if (float.IsInfinity(distance) || distance > 1e6f) distance = 1e6f;
            foreach (Collider2D c in PhysicsWorld.Queryable(layerMask))
            {
                float t;
                Vector2 n;
                if (!c.GetShape().Ray(origin, d, distance, out t, out n)) continue;
                RaycastHit2D h = new RaycastHit2D();
                h.collider = c;
                h.point = new Vector2(origin.x + d.x * t, origin.y + d.y * t);
                h.normal = n;
                h.distance = t;
                h.fraction = distance > 0f ? t / distance : 0f;
                hits.Add(h);
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }
    }
}
