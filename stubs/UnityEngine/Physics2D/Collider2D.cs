// Stand-in for Unity's Collider2D (UnityEngine): a shape placed by its transform's world position and scale (rotation ignored). Not Unity.
namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        protected Collider2D()
        {
            PhysicsWorld.Register(this);
        }

        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }

        // The body on this object or the nearest parent, as in Unity.
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D body = t.GetComponent<Rigidbody2D>();
                    if (body != null) return body;
                }
                return null;
            }
        }

        public bool OverlapPoint(Vector2 point)
        {
            // This stub tests an unrotated world box or circle, while Unity tests the collider's
            // shape as turned by its transform's rotation.
            return ContainsPoint(point);
        }

        // Product of the local scales up the hierarchy (no rotation).
        internal Vector2 WorldScale()
        {
            float sx = 1f, sy = 1f;
            // Rotation anywhere up the hierarchy is left out of this product, so under a rotated
            // parent with non-uniform scale it can differ from Unity's lossyScale.
            for (Transform t = transform; t != null; t = t.parent)
            {
                Vector3 s = t.localScale;
                sx *= s.x;
                sy *= s.y;
            }
            return new Vector2(sx, sy);
        }

        internal Vector2 WorldCenter()
        {
            Vector3 p = transform.position;
            Vector2 s = WorldScale();
            // The offset is scaled but never rotated, unlike Unity, where a rotated transform also
            // turns the collider's offset.
            return new Vector2(p.x + offset.x * s.x, p.y + offset.y * s.y);
        }

        internal abstract Shape GetShape();

        internal bool ContainsPoint(Vector2 p)
        {
            return GetShape().Contains(p);
        }
    }

    // A world-space box (centre and half extents) or circle, as the simulation and queries see a collider.
    internal struct Shape
    {
        public bool circle;
        public Vector2 center;
        public Vector2 half;
        public float radius;

        public float MinX { get { return center.x - (circle ? radius : half.x); } }
        public float MaxX { get { return center.x + (circle ? radius : half.x); } }
        public float MinY { get { return center.y - (circle ? radius : half.y); } }
        public float MaxY { get { return center.y + (circle ? radius : half.y); } }
        public float Area { get { return circle ? Mathf.PI * radius * radius : 4f * half.x * half.y; } }

        public Shape Moved(Vector2 d)
        {
            Shape s = this;
            s.center = new Vector2(center.x + d.x, center.y + d.y);
            return s;
        }

        public bool Contains(Vector2 p)
        {
            float dx = p.x - center.x, dy = p.y - center.y;
            if (circle) return dx * dx + dy * dy <= radius * radius;
            return Mathf.Abs(dx) <= half.x && Mathf.Abs(dy) <= half.y;
        }

        public bool OverlapsCircle(Vector2 c, float r)
        {
            if (circle)
            {
                float dx = c.x - center.x, dy = c.y - center.y, rr = r + radius;
                return dx * dx + dy * dy <= rr * rr;
            }
            float px = Mathf.Clamp(c.x, center.x - half.x, center.x + half.x);
            float py = Mathf.Clamp(c.y, center.y - half.y, center.y + half.y);
            float ex = c.x - px, ey = c.y - py;
            return ex * ex + ey * ey <= r * r;
        }

        // Overlap or contact within skin.
        public bool Overlaps(Shape o, float skin)
        {
            if (circle) return o.OverlapsCircle(center, radius + skin);
            if (o.circle) return OverlapsCircle(o.center, o.radius + skin);
            return Mathf.Abs(center.x - o.center.x) <= half.x + o.half.x + skin
                && Mathf.Abs(center.y - o.center.y) <= half.y + o.half.y + skin;
        }

        // Height of the upper surface over the x span [minX, maxX], or NaN when the span misses the shape.
        public float TopOver(float minX, float maxX)
        {
            const float eps = 1e-4f;
            if (maxX <= MinX + eps || minX >= MaxX - eps) return float.NaN;
            if (!circle) return center.y + half.y;
            float nx = Mathf.Clamp(center.x, minX, maxX);
            float dx = nx - center.x;
            float h = radius * radius - dx * dx;
            if (h < 0f) return float.NaN;
            return center.y + (float)System.Math.Sqrt(h);
        }

        // Ray from o along unit direction d up to maxDist. A ray that starts inside hits at distance 0.
        public bool Ray(Vector2 o, Vector2 d, float maxDist, out float dist, out Vector2 normal)
        {
            dist = 0f;
            normal = new Vector2(-d.x, -d.y);
            if (Contains(o)) return true;
            if (circle)
            {
                float fx = o.x - center.x, fy = o.y - center.y;
                float b = fx * d.x + fy * d.y;
                float c = fx * fx + fy * fy - radius * radius;
                float disc = b * b - c;
                if (disc < 0f) return false;
                float t = -b - (float)System.Math.Sqrt(disc);
                if (t < 0f || t > maxDist) return false;
                dist = t;
                float hx = o.x + d.x * t - center.x, hy = o.y + d.y * t - center.y;
                float len = (float)System.Math.Sqrt(hx * hx + hy * hy);
                normal = len > 0f ? new Vector2(hx / len, hy / len) : normal;
                return true;
            }
            float tmin = 0f, tmax = maxDist;
            int axis = -1;
            float sign = 0f;
            for (int i = 0; i < 2; i++)
            {
                float oi = i == 0 ? o.x : o.y;
                float di = i == 0 ? d.x : d.y;
                float lo = (i == 0 ? center.x - half.x : center.y - half.y);
                float hi = (i == 0 ? center.x + half.x : center.y + half.y);
                if (Mathf.Abs(di) < 1e-9f)
                {
                    if (oi < lo || oi > hi) return false;
                    continue;
                }
                float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
                float s = -1f;
                if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; s = 1f; }
                if (t1 > tmin) { tmin = t1; axis = i; sign = s; }
                if (t2 < tmax) tmax = t2;
                if (tmin > tmax) return false;
            }
            if (axis < 0) return false;
            dist = tmin;
            normal = axis == 0 ? new Vector2(sign, 0f) : new Vector2(0f, sign);
            return true;
        }
    }
}
