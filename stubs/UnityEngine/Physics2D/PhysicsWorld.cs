// Stand-in for Unity's 2D physics step (UnityEngine): moves bodies each fixed step, rests them on solid colliders and sends contact and mouse messages. Not Unity.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class PhysicsWorld
    {
        // Every collider and body ever made that is not yet destroyed; filtered for liveness at use.
        static readonly List<Collider2D> colliders = new List<Collider2D>();
        static readonly HashSet<Collider2D> colliderSet = new HashSet<Collider2D>(ReferenceEqualityComparer.Instance);
        static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        static readonly HashSet<Rigidbody2D> bodySet = new HashSet<Rigidbody2D>(ReferenceEqualityComparer.Instance);

        // Pairs of colliders (by instance id) touching at the end of the last step.
        static HashSet<long> touching = new HashSet<long>();

        const float ContactSkin = 0.01f;
        const float GroundStep = 0.3f;
        const float BodyStep = 0.1f;

#pragma warning disable CA2255 // the engine hooks its per-frame work in when the assembly loads
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Init()
#pragma warning restore CA2255
        {
            Engine.OnFixedStep += Simulate;
            Engine.OnReset += Reset;
        }

        internal static void Register(Collider2D c)
        {
            if (colliderSet.Add(c)) colliders.Add(c);
        }

        internal static void Register(Rigidbody2D b)
        {
            if (bodySet.Add(b)) bodies.Add(b);
        }

        static void Reset()
        {
            touching.Clear();
            Physics2D.ResetMatrix();
            Physics2D.gravity = new Vector2(0f, -9.81f);
            hovered = null;
            tapPending = false;
            Prune(true);
        }

        // Drops destroyed entries (and, on reset, everything but assets).
        static void Prune(bool resetting)
        {
            colliders.RemoveAll(c => c == null || (resetting && !IsAssetObject(c.gameObject)));
            bodies.RemoveAll(b => b == null || (resetting && !IsAssetObject(b.gameObject)));
            colliderSet.Clear();
            foreach (Collider2D c in colliders) colliderSet.Add(c);
            bodySet.Clear();
            foreach (Rigidbody2D b in bodies) bodySet.Add(b);
        }

        // Prunes, then adds any collider or body that was made without going through its constructor.
        static void Sync()
        {
            Prune(false);
            foreach (GameObject go in Engine.AllObjects())
            {
                if (go == null) continue;
                foreach (Collider2D c in go.GetComponents<Collider2D>()) Register(c);
                foreach (Rigidbody2D b in go.GetComponents<Rigidbody2D>()) Register(b);
            }
        }

        static bool IsAssetObject(GameObject go)
        {
            return go != null && Engine.IsAsset(go);
        }

        static bool InScene(Component c)
        {
            if (c == null) return false;
            GameObject go = c.gameObject;
            return go != null && go.activeInHierarchy && !Engine.IsAsset(go);
        }

        internal static bool Live(Collider2D c)
        {
            return c != null && c.enabled && InScene(c);
        }

        // Colliders a query may report: live, on a layer in the mask, triggers only when queries hit them.
        internal static List<Collider2D> Queryable(int layerMask)
        {
            List<Collider2D> found = new List<Collider2D>();
            for (int i = 0; i < colliders.Count; i++)
            {
                Collider2D c = colliders[i];
                if (c == null) continue;
                GameObject go = c.gameObject;
                if (go == null) continue;
                int layer = go.layer;
                if (layer < 0 || layer > 31 || (layerMask & (1 << layer)) == 0) continue;
                if (c.isTrigger && !Physics2D.queriesHitTriggers) continue;
                if (!c.enabled || !go.activeInHierarchy || Engine.IsAsset(go)) continue;
                found.Add(c);
            }
            return found;
        }

        sealed class Item
        {
            public Collider2D collider;
            public Rigidbody2D body;
            public Shape shape;
            public float minX, maxX;
            public int layer;
            public bool trigger, hasBody, dynamic;
            public int id;

            public void SetShape(Shape value)
            {
                shape = value;
                minX = value.MinX;
                maxX = value.MaxX;
            }
        }

        static bool LayersCollide(int a, int b)
        {
            return !Physics2D.GetIgnoreLayerCollision(a, b);
        }

        static int steps;

        static void Simulate(float dt)
        {
            if (dt > 0f)
            {
                if (++steps % 25 == 1) Sync();
                List<Item> items = Gather();
                Move(items, dt);
                foreach (Item it in items) if (it.collider != null) it.SetShape(it.collider.GetShape());
                Contacts(items);
            }
            if (tapPending) DispatchTap();
        }

        static List<Item> Gather()
        {
            List<Item> items = new List<Item>();
            for (int i = 0; i < colliders.Count; i++)
            {
                Collider2D c = colliders[i];
                if (!Live(c)) continue;
                Item it = new Item();
                it.collider = c;
                it.body = c.attachedRigidbody;
                it.hasBody = it.body != null;
                it.dynamic = it.hasBody && it.body.bodyType == RigidbodyType2D.Dynamic;
                it.SetShape(c.GetShape());
                it.layer = c.gameObject.layer;
                it.trigger = c.isTrigger;
                it.id = c.GetInstanceID();
                items.Add(it);
            }
            return items;
        }

        static void Move(List<Item> items, float dt)
        {
            List<Rigidbody2D> live = new List<Rigidbody2D>();
            foreach (Rigidbody2D b in bodies) if (InScene(b)) live.Add(b);

            Dictionary<Rigidbody2D, List<Item>> own = new Dictionary<Rigidbody2D, List<Item>>(ReferenceEqualityComparer.Instance);
            foreach (Item it in items)
            {
                if (it.body == null) continue;
                List<Item> list;
                if (!own.TryGetValue(it.body, out list)) { list = new List<Item>(); own[it.body] = list; }
                list.Add(it);
            }

            // Kinematic bodies move by their velocity.
            foreach (Rigidbody2D b in live)
            {
                if (b.bodyType != RigidbodyType2D.Kinematic) continue;
                Vector2 v = b.velocity;
                if (v.x == 0f && v.y == 0f) continue;
                Shift(b, own, new Vector2(v.x * dt, v.y * dt));
            }

            // Dynamic bodies, lowest first so that what they rest on has settled.
            List<Rigidbody2D> dynamic = live.FindAll(b => b.bodyType == RigidbodyType2D.Dynamic);
            Dictionary<Rigidbody2D, float> bottom = new Dictionary<Rigidbody2D, float>(ReferenceEqualityComparer.Instance);
            foreach (Rigidbody2D b in dynamic) bottom[b] = Bottom(b, own);
            dynamic.Sort((a, c) => bottom[a].CompareTo(bottom[c]));

            // Unlike Unity, a dynamic body here never rotates and its mass plays no part. Two
            // bodies never stop each other sideways. A body is only set down on a top below it
            // whose height its bottom has dropped past this step, when that bottom started no more
            // than 0.1 units under a dynamic body's top or 0.3 under any other. It is also pushed
            // out of solids that have no body.
            foreach (Rigidbody2D b in dynamic)
            {
                RigidbodyConstraints2D k = b.constraints;
                bool freezeX = (k & RigidbodyConstraints2D.FreezePositionX) != 0;
                bool freezeY = (k & RigidbodyConstraints2D.FreezePositionY) != 0;
                Vector2 g = Physics2D.gravity;
                Vector2 v = b.velocity;
                v = new Vector2(v.x + g.x * b.gravityScale * dt, v.y + g.y * b.gravityScale * dt);
                if (freezeX) v.x = 0f;
                if (freezeY) v.y = 0f;
                Vector2 d = new Vector2(v.x * dt, v.y * dt);

                List<Item> mine;
                own.TryGetValue(b, out mine);
                if (mine != null) PushOut(b, own, mine, items, freezeX, freezeY);
                if (!freezeY && mine != null)
                {
                    float spanMin = float.PositiveInfinity, spanMax = float.NegativeInfinity;
                    foreach (Item m in mine)
                    {
                        if (m.trigger) continue;
                        spanMin = Math.Min(spanMin, m.minX + d.x);
                        spanMax = Math.Max(spanMax, m.maxX + d.x);
                    }
                    float best = float.NegativeInfinity;
                    foreach (Item s in items)
                    {
                        if (s.trigger || s.maxX <= spanMin || s.minX >= spanMax) continue;
                        if (ReferenceEquals(s.body, b)) continue;
                        float oldBottom = float.PositiveInfinity, minX = float.PositiveInfinity, maxX = float.NegativeInfinity;
                        foreach (Item m in mine)
                        {
                            if (m.trigger || !LayersCollide(m.layer, s.layer)) continue;
                            oldBottom = Math.Min(oldBottom, m.shape.MinY);
                            minX = Math.Min(minX, m.minX + d.x);
                            maxX = Math.Max(maxX, m.maxX + d.x);
                        }
                        if (float.IsInfinity(oldBottom)) continue;
                        float top = s.shape.TopOver(minX, maxX);
                        if (float.IsNaN(top)) continue;
                        float step = s.dynamic ? BodyStep : GroundStep;
                        if (oldBottom + d.y < top && oldBottom >= top - step && top > best)
                        {
                            best = top;
                            d.y = top - oldBottom;
                        }
                    }
                    if (!float.IsNegativeInfinity(best) && v.y < 0f) v.y = 0f;
                }
                b.velocity = v;
                if (d.x != 0f || d.y != 0f) Shift(b, own, d);
                if (d.x != 0f && mine != null) Push(b, mine, v.x, own);
            }
        }

        // A body moving sideways into a body free to roll (rotation not frozen) sets it rolling at least as fast.
        // Bodies whose rotation is frozen would slide, and with no friction here they are not pushed at all.
        static void Push(Rigidbody2D b, List<Item> mine, float vx, Dictionary<Rigidbody2D, List<Item>> own)
        {
            foreach (KeyValuePair<Rigidbody2D, List<Item>> other in own)
            {
                Rigidbody2D o = other.Key;
                if (ReferenceEquals(o, b) || o.bodyType != RigidbodyType2D.Dynamic || (o.constraints & RigidbodyConstraints2D.FreezeRotation) != 0) continue;
                if (o.velocity.x * vx > 0f && Math.Abs(o.velocity.x) >= Math.Abs(vx)) continue;
                foreach (Item m in mine)
                    foreach (Item n in other.Value)
                        if (!m.trigger && !n.trigger && LayersCollide(m.layer, n.layer) && m.shape.Overlaps(n.shape, -ContactSkin)
                            && (n.shape.center.x - m.shape.center.x) * vx > 0f)
                            o.velocity = new Vector2(vx, o.velocity.y);
            }
        }

        // A body overlapping a solid collider that has no body is pushed out of it the shortest way
        // (up onto its top for a body placed half a unit into the ground), along an axis not frozen.
        static void PushOut(Rigidbody2D b, Dictionary<Rigidbody2D, List<Item>> own, List<Item> mine, List<Item> items, bool freezeX, bool freezeY)
        {
            foreach (Item s in items)
            {
                if (s.trigger || s.hasBody) continue;
                foreach (Item m in mine)
                {
                    if (m.trigger || !LayersCollide(m.layer, s.layer)) continue;
                    float left = m.maxX - s.minX, right = s.maxX - m.minX;
                    float down = m.shape.MaxY - s.shape.MinY, up = s.shape.MaxY - m.shape.MinY;
                    if (Math.Min(left, right) <= ContactSkin || Math.Min(down, up) <= ContactSkin) continue;
                    float x = left < right ? -left : right, y = down < up ? -down : up;
                    Vector2 d = Math.Abs(x) < Math.Abs(y) ? new Vector2(freezeX ? 0f : x, 0f) : new Vector2(0f, freezeY ? 0f : y);
                    if (d.x != 0f || d.y != 0f) Shift(b, own, d);
                    break;
                }
            }
        }

        static float Bottom(Rigidbody2D b, Dictionary<Rigidbody2D, List<Item>> own)
        {
            List<Item> mine;
            if (own.TryGetValue(b, out mine) && mine.Count > 0)
            {
                float y = float.PositiveInfinity;
                foreach (Item m in mine) y = Math.Min(y, m.shape.MinY);
                return y;
            }
            return b.transform.position.y;
        }

        static void Shift(Rigidbody2D b, Dictionary<Rigidbody2D, List<Item>> own, Vector2 d)
        {
            Transform t = b.transform;
            Vector3 p = t.position;
            t.position = new Vector3(p.x + d.x, p.y + d.y, p.z);
            List<Item> mine;
            if (own.TryGetValue(b, out mine))
                foreach (Item m in mine) m.SetShape(m.shape.Moved(d));
        }

        struct Contact
        {
            public Item a, b;
        }

        static void Contacts(List<Item> items)
        {
            HashSet<long> now = new HashSet<long>();
            List<Contact> started = new List<Contact>();
            // Sweep along x: only pairs whose x spans meet are tested.
            Item[] sorted = items.ToArray();
            float[] minX = new float[sorted.Length];
            for (int i = 0; i < sorted.Length; i++) minX[i] = sorted[i].minX;
            Array.Sort(minX, sorted);
            for (int i = 0; i < sorted.Length; i++)
            {
                Item a = sorted[i];
                float maxX = a.maxX + ContactSkin;
                bool aBody = a.hasBody;
                for (int j = i + 1; j < sorted.Length && minX[j] <= maxX; j++)
                {
                    Item b = sorted[j];
                    bool bBody = b.hasBody;
                    if (!aBody && !bBody) continue;
                    if (aBody && ReferenceEquals(a.body, b.body)) continue;
                    if (!a.shape.Overlaps(b.shape, ContactSkin)) continue;
                    if (!LayersCollide(a.layer, b.layer)) continue;
                    bool trigger = a.trigger || b.trigger;
                    if (!trigger && !a.dynamic && !b.dynamic) continue;
                    long key = a.id < b.id ? ((long)a.id << 32) ^ (uint)b.id : ((long)b.id << 32) ^ (uint)a.id;
                    now.Add(key);
                    if (!touching.Contains(key)) started.Add(new Contact { a = a.id < b.id ? a : b, b = a.id < b.id ? b : a });
                }
            }
            touching = now;

            // Only the Enter messages are sent. Unlike Unity, OnCollisionStay2D,
            // OnCollisionExit2D, OnTriggerStay2D and OnTriggerExit2D never fire here, even though
            // touching still tracks each pair from one step to the next.
            foreach (Contact c in started)
            {
                if (c.a.collider == null || c.b.collider == null) continue;
                if (c.a.trigger || c.b.trigger)
                {
                    Send(c.a.collider, c.a.body, "OnTriggerEnter2D", c.b.collider);
                    if (c.a.collider == null || c.b.collider == null) continue;
                    Send(c.b.collider, c.b.body, "OnTriggerEnter2D", c.a.collider);
                }
                else
                {
                    Send(c.a.collider, c.a.body, "OnCollisionEnter2D", MakeCollision(c.a, c.b));
                    if (c.a.collider == null || c.b.collider == null) continue;
                    Send(c.b.collider, c.b.body, "OnCollisionEnter2D", MakeCollision(c.b, c.a));
                }
            }
        }

        static Collision2D MakeCollision(Item self, Item other)
        {
            Collision2D col = new Collision2D();
            col.collider = other.collider;
            col.otherCollider = self.collider;
            col.rigidbody = other.body;
            col.otherRigidbody = self.body;
            Vector2 vo = other.body != null ? other.body.velocity : new Vector2(0f, 0f);
            Vector2 vs = self.body != null ? self.body.velocity : new Vector2(0f, 0f);
            col.relativeVelocity = new Vector2(vo.x - vs.x, vo.y - vs.y);
            return col;
        }

        // To the collider's object, and to its body's object when that is another one.
        static void Send(Collider2D target, Rigidbody2D body, string message, object arg)
        {
            GameObject go = target != null ? target.gameObject : null;
            if (go != null) go.SendMessage(message, arg);
            if (body != null && body.gameObject != null && body.gameObject != go) body.gameObject.SendMessage(message, arg);
        }

        // ---- Mouse: a tap picks the front collider under the point and sends OnMouseOver, OnMouseDown, OnMouseUp. ----

        static bool tapPending;
        static Vector2 tapPoint;
        static GameObject hovered;

        internal static void QueueTap(Vector2 worldPoint)
        {
            tapPending = true;
            tapPoint = worldPoint;
        }

        internal static void FlushTap()
        {
            if (tapPending) DispatchTap();
        }

        /// <summary>
        /// One tap sends OnMouseOver, OnMouseDown and OnMouseUp to the picked object in the same
        /// step, and OnMouseExit to the object hovered before. Unlike Unity, OnMouseEnter,
        /// OnMouseDrag and OnMouseUpAsButton are never sent.
        /// </summary>
        static void DispatchTap()
        {
            tapPending = false;
            GameObject target = PickTarget(tapPoint);
            if (hovered != null && hovered != target) hovered.SendMessage("OnMouseExit");
            hovered = target;
            if (target == null) return;
            target.SendMessage("OnMouseOver");
            if (target == null) return;
            target.SendMessage("OnMouseDown");
            if (target == null) return;
            target.SendMessage("OnMouseUp");
        }

        static readonly string[] MouseMessages = { "OnMouseDown", "OnMouseUp", "OnMouseOver", "OnMouseExit" };
        static readonly Dictionary<Type, bool> receives = new Dictionary<Type, bool>();

        // The object a tap at this world point reaches: among live colliders containing the point (not on
        // "Ignore Raycast", not behind the camera), the nearest to the camera (smallest z), then the smallest;
        // objects that handle mouse messages first. The message goes to the collider's body's object, if any.
        internal static GameObject PickTarget(Vector2 point)
        {
            float camZ = float.NegativeInfinity;
            Camera cam = Camera.main;
            if (cam != null) camZ = cam.transform.position.z;
            List<KeyValuePair<Collider2D, GameObject>> found = new List<KeyValuePair<Collider2D, GameObject>>();
            for (int i = 0; i < colliders.Count; i++)
            {
                Collider2D c = colliders[i];
                if (!Live(c) || c.gameObject.layer == 2) continue;
                if (c.transform.position.z < camZ) continue;
                if (!c.ContainsPoint(point)) continue;
                Rigidbody2D body = c.attachedRigidbody;
                found.Add(new KeyValuePair<Collider2D, GameObject>(c, body != null ? body.gameObject : c.gameObject));
            }
            if (found.Count == 0) return null;
            // An object whose scripts define a mouse method beats a nearer one that has none.
            // Unity does not do this: there the nearest collider under the pointer gets the
            // messages whether or not anything handles them.
            found.Sort((x, y) =>
            {
                bool rx = HandlesMouse(x.Value), ry = HandlesMouse(y.Value);
                if (rx != ry) return rx ? -1 : 1;
                float zx = x.Key.transform.position.z, zy = y.Key.transform.position.z;
                if (Math.Abs(zx - zy) > 1e-3f) return zx.CompareTo(zy);
                return x.Key.GetShape().Area.CompareTo(y.Key.GetShape().Area);
            });
            return found[0].Value;
        }

        static bool HandlesMouse(GameObject go)
        {
            foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
            {
                if (mb == null) continue;
                Type t = mb.GetType();
                bool r;
                if (!receives.TryGetValue(t, out r))
                {
                    r = false;
                    for (Type k = t; k != null && k != typeof(MonoBehaviour) && !r; k = k.BaseType)
                        foreach (string name in MouseMessages)
                            if (k.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) != null) { r = true; break; }
                    receives[t] = r;
                }
                if (r) return true;
            }
            return false;
        }
    }
}
