// Stand-in for the Unity engine (2-D physics): not Unity's code, written from the callers in src/ with Unity's documented behaviour.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SimulationMode2D
    {
        FixedUpdate,
        Update,
        Script
    }

    public class Rigidbody2D : Component
    {
        internal static readonly List<Rigidbody2D> all = new List<Rigidbody2D>();

        // Runtime state: Instantiate leaves it at its initial value, as Unity does.
        [NonSerialized] private Vector2 currentVelocity;
        [NonSerialized] internal Vector2 force;
        [NonSerialized] internal List<Collider2D> colliders = new List<Collider2D>();

        private float bodyMass = 1f;
        private float linearDrag;
        private bool isSimulated = true;
        private float gravity = 1f;

        public Rigidbody2D()
        {
            all.Add(this);
            Physics2D.dirty = true;
        }

        public Vector2 velocity
        {
            get { return currentVelocity; }
            set { currentVelocity = value; }
        }

        public float mass
        {
            get { return bodyMass; }
            set { bodyMass = Math.Max(value, 0.0001f); }
        }

        public float drag
        {
            get { return linearDrag; }
            set { linearDrag = Math.Max(value, 0f); }
        }

        /// <summary>
        /// Turning this off keeps the body out of movement and contacts in Simulate, but its
        /// colliders still stay in the per-layer lists that OverlapCircleAll and Raycast search.
        /// Unity removes the colliders of a body that is not simulated from queries as well.
        /// </summary>
        public bool simulated
        {
            get { return isSimulated; }
            set { isSimulated = value; }
        }

        // Kept for the callers; the game is top-down, so there is no gravity to scale.
        public float gravityScale
        {
            get { return gravity; }
            set { gravity = value; }
        }

        // A force over the next step: velocity += force / mass * step when it is simulated.
        public void AddForce(Vector2 f)
        {
            force += f;
        }
    }

    // A collider's shape in world space, without rotation: a circle (radius in hx) or a box.
    internal struct Shape
    {
        internal bool circle;
        internal float x;
        internal float y;
        internal float hx;
        internal float hy;

        internal static Shape Circle(float x, float y, float r)
        {
            return new Shape { circle = true, x = x, y = y, hx = r, hy = r };
        }

        internal static Shape Box(float x, float y, float hx, float hy)
        {
            return new Shape { circle = false, x = x, y = y, hx = hx, hy = hy };
        }

        internal bool Same(Shape o)
        {
            return circle == o.circle && x == o.x && y == o.y && hx == o.hx && hy == o.hy;
        }
    }

    public class Collider2D : Behaviour
    {
        internal static readonly List<Collider2D> all = new List<Collider2D>();
        private static int nextId;

        // Runtime bookkeeping of the physics; never copied by Instantiate.
        [NonSerialized] internal int id;
        [NonSerialized] internal Rigidbody2D body;
        [NonSerialized] internal Shape shape;
        [NonSerialized] internal bool linked;
        [NonSerialized] internal bool big;
        [NonSerialized] internal int cx0;
        [NonSerialized] internal int cy0;
        [NonSerialized] internal int cx1;
        [NonSerialized] internal int cy1;
        [NonSerialized] internal int mark;

        private bool trigger;
        private Vector2 centreOffset;

        public Collider2D()
        {
            id = ++nextId;
            all.Add(this);
            Physics2D.dirty = true;
        }

        public bool isTrigger
        {
            get { return trigger; }
            set { trigger = value; }
        }

        public Vector2 offset
        {
            get { return centreOffset; }
            set { centreOffset = value; }
        }

        // The Rigidbody2D on this object or, failing that, on the nearest parent (the body the
        // collider moves with), or null.
        public Rigidbody2D attachedRigidbody
        {
            get { return FindBody(); }
        }

        internal Rigidbody2D FindBody()
        {
            for (Transform t = transform; !(t is null); t = t.parent)
            {
                foreach (Component c in t.gameObject.components)
                {
                    if (c is Rigidbody2D rb && !rb.destroyed)
                    {
                        return rb;
                    }
                }
            }
            return null;
        }

        internal override void EngineOnEnable()
        {
            Physics2D.dirty = true;
        }

        internal Vector2 WorldCentre(out float sx, out float sy)
        {
            Transform t = transform;
            Vector3 p = t.position;
            Vector3 s = t.lossyScale;
            sx = Math.Abs(s.x);
            sy = Math.Abs(s.y);
            return new Vector2(p.x + centreOffset.x * sx, p.y + centreOffset.y * sy);
        }

        internal virtual Shape WorldShape()
        {
            Vector2 c = WorldCentre(out float sx, out float sy);
            return Shape.Box(c.x, c.y, 0f, 0f);
        }
    }

    public class CircleCollider2D : Collider2D
    {
        private float circleRadius = 0.5f;

        public float radius
        {
            get { return circleRadius; }
            set { circleRadius = value; }
        }

        internal override Shape WorldShape()
        {
            Vector2 c = WorldCentre(out float sx, out float sy);
            return Shape.Circle(c.x, c.y, Math.Abs(circleRadius) * Math.Max(sx, sy));
        }
    }

    public class BoxCollider2D : Collider2D
    {
        private Vector2 boxSize = new Vector2(1f, 1f);

        public Vector2 size
        {
            get { return boxSize; }
            set { boxSize = value; }
        }

        /// <summary>
        /// The transform's rotation is ignored, so a rotated box stays axis-aligned here and its
        /// offset is not turned. Unity rotates a BoxCollider2D and its offset with the transform.
        /// </summary>
        internal override Shape WorldShape()
        {
            Vector2 c = WorldCentre(out float sx, out float sy);
            return Shape.Box(c.x, c.y, Math.Abs(boxSize.x) * 0.5f * sx, Math.Abs(boxSize.y) * 0.5f * sy);
        }
    }

    public class Collision2D
    {
        private readonly Collider2D incoming;
        private readonly Collider2D own;
        private readonly Rigidbody2D incomingBody;

        internal Collision2D(Collider2D collider, Collider2D otherCollider, Rigidbody2D rigidbody)
        {
            incoming = collider;
            own = otherCollider;
            incomingBody = rigidbody;
        }

        // The other object's collider.
        public Collider2D collider
        {
            get { return incoming; }
        }

        // This object's own collider.
        public Collider2D otherCollider
        {
            get { return own; }
        }

        public Rigidbody2D rigidbody
        {
            get { return incomingBody; }
        }

        public Transform transform
        {
            get { return incomingBody != null ? incomingBody.transform : incoming != null ? incoming.transform : null; }
        }

        public GameObject gameObject
        {
            get { return incomingBody != null ? incomingBody.gameObject : incoming != null ? incoming.gameObject : null; }
        }
    }

    public struct RaycastHit2D
    {
        private Collider2D hitCollider;
        private Vector2 hitPoint;
        private Vector2 hitNormal;
        private float hitDistance;

        internal RaycastHit2D(Collider2D collider, Vector2 point, Vector2 normal, float distance)
        {
            hitCollider = collider;
            hitPoint = point;
            hitNormal = normal;
            hitDistance = distance;
        }

        public Collider2D collider
        {
            get { return hitCollider; }
        }

        public Vector2 point
        {
            get { return hitPoint; }
            set { hitPoint = value; }
        }

        public Vector2 normal
        {
            get { return hitNormal; }
            set { hitNormal = value; }
        }

        public float distance
        {
            get { return hitDistance; }
            set { hitDistance = value; }
        }

        // The body's transform when the collider has one, else the collider's.
        public Transform transform
        {
            get
            {
                if (hitCollider == null)
                {
                    return null;
                }
                Rigidbody2D rb = hitCollider.body;
                return rb != null ? rb.transform : hitCollider.transform;
            }
        }

        public static implicit operator bool(RaycastHit2D hit)
        {
            return hit.hitCollider != null;
        }
    }

    public static class Physics2D
    {
        // Static colliders (no rigidbody) sit in a uniform grid of CellSize squares, refreshed at
        // each Simulate and before a query after a collider or body was added or enabled. Colliders
        // on bodies are kept by layer and looked at where they are.
        private const float CellSize = 2f;
        private const int BigCells = 256;
        private const int MaxQueryCells = 4096;
        // Longest sub-step of a swept move, the penetration a move may end with, and the distance
        // within which a resting body still touches a solid.
        private const float SubStep = 0.05f;
        private const float Tol = 0.004f;
        private const float Skin = 0.01f;

        internal static bool dirty = true;
        private static bool simulating;
        private static int stamp;
        private static readonly int[] ignoreMatrix = new int[32];
        private static readonly Dictionary<long, List<Collider2D>> cells = new Dictionary<long, List<Collider2D>>();
        private static readonly List<Collider2D> bigStatics = new List<Collider2D>();
        private static readonly List<Collider2D>[] dynamicByLayer = NewLayerLists();

        private static HashSet<long> touching = new HashSet<long>();
        private static HashSet<long> touchingNow = new HashSet<long>();
        private static HashSet<long> overlapping = new HashSet<long>();
        private static HashSet<long> overlappingNow = new HashSet<long>();
        private static readonly List<Contact> events = new List<Contact>();

        // Scratch lists of the queries and of the step.
        private static readonly List<Collider2D> near = new List<Collider2D>();
        private static readonly List<Collider2D> candidates = new List<Collider2D>();
        private static readonly List<Collider2D> own = new List<Collider2D>();
        private static readonly List<Shape> ownShapes = new List<Shape>();
        private static readonly List<Pair> solids = new List<Pair>();
        private static readonly List<Pair> triggers = new List<Pair>();
        private static readonly List<Collider2D> moved = new List<Collider2D>();
        private static readonly List<Shape> movedShapes = new List<Shape>();

        private struct Pair
        {
            internal int own;
            internal Collider2D other;
            internal float depth0;
            internal bool hit;
        }

        private struct Contact
        {
            internal Collider2D a;
            internal Collider2D b;
            internal bool trigger;
        }

        public static SimulationMode2D simulationMode { get; set; } = SimulationMode2D.FixedUpdate;

        private static List<Collider2D>[] NewLayerLists()
        {
            List<Collider2D>[] lists = new List<Collider2D>[32];
            for (int i = 0; i < 32; i++)
            {
                lists[i] = new List<Collider2D>();
            }
            return lists;
        }

        // Layer matrix ---------------------------------------------------------------------------

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (layer1 < 0 || layer1 > 31 || layer2 < 0 || layer2 > 31)
            {
                throw new ArgumentOutOfRangeException("layer1", "Layers must be in the range 0 to 31.");
            }
            if (ignore)
            {
                ignoreMatrix[layer1] |= 1 << layer2;
                ignoreMatrix[layer2] |= 1 << layer1;
            }
            else
            {
                ignoreMatrix[layer1] &= ~(1 << layer2);
                ignoreMatrix[layer2] &= ~(1 << layer1);
            }
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2)
        {
            if (layer1 < 0 || layer1 > 31 || layer2 < 0 || layer2 > 31)
            {
                throw new ArgumentOutOfRangeException("layer1", "Layers must be in the range 0 to 31.");
            }
            return (ignoreMatrix[layer1] & (1 << layer2)) != 0;
        }

        private static int Layer(Collider2D c)
        {
            return c.gameObject.layer & 31;
        }

        private static bool Collides(Collider2D a, Collider2D b)
        {
            return (ignoreMatrix[Layer(a)] & (1 << Layer(b))) == 0;
        }

        private static bool Live(Collider2D c)
        {
            return !c.destroyed && c.isEnabled && c.gameObject.activeInHierarchy;
        }

        private static bool InMask(Collider2D c, int mask)
        {
            return (mask & (1 << Layer(c))) != 0;
        }

        // The grid ---------------------------------------------------------------------------------

        private static long Key(int x, int y)
        {
            return ((long)x << 32) ^ (uint)y;
        }

        // The cell range of a box, false when it is too far out or not finite.
        private static bool Range(float minX, float minY, float maxX, float maxY, out int x0, out int y0, out int x1, out int y1)
        {
            double a = Math.Floor(minX / CellSize), b = Math.Floor(minY / CellSize);
            double c = Math.Floor(maxX / CellSize), d = Math.Floor(maxY / CellSize);
            x0 = y0 = x1 = y1 = 0;
            if (!(a > -1e8 && b > -1e8 && c < 1e8 && d < 1e8 && a <= c && b <= d))
            {
                return false;
            }
            x0 = (int)a;
            y0 = (int)b;
            x1 = (int)c;
            y1 = (int)d;
            return true;
        }

        private static void Link(Collider2D c)
        {
            Shape s = c.shape;
            bool ok = Range(s.x - s.hx, s.y - s.hy, s.x + s.hx, s.y + s.hy, out int x0, out int y0, out int x1, out int y1);
            c.linked = true;
            if (!ok || (long)(x1 - x0 + 1) * (y1 - y0 + 1) > BigCells)
            {
                c.big = true;
                bigStatics.Add(c);
                return;
            }
            c.big = false;
            c.cx0 = x0;
            c.cy0 = y0;
            c.cx1 = x1;
            c.cy1 = y1;
            for (int x = x0; x <= x1; x++)
            {
                for (int y = y0; y <= y1; y++)
                {
                    long k = Key(x, y);
                    if (!cells.TryGetValue(k, out List<Collider2D> list))
                    {
                        list = new List<Collider2D>();
                        cells[k] = list;
                    }
                    list.Add(c);
                }
            }
        }

        private static void Unlink(Collider2D c)
        {
            if (!c.linked)
            {
                return;
            }
            c.linked = false;
            if (c.big)
            {
                bigStatics.Remove(c);
                return;
            }
            for (int x = c.cx0; x <= c.cx1; x++)
            {
                for (int y = c.cy0; y <= c.cy1; y++)
                {
                    if (cells.TryGetValue(Key(x, y), out List<Collider2D> list))
                    {
                        list.Remove(c);
                    }
                }
            }
        }

        // Brings the grid, the bodies' collider lists and the per-layer lists of body colliders up
        // to date.
        internal static void Refresh()
        {
            dirty = false;
            Collider2D.all.RemoveAll(Gone);
            Rigidbody2D.all.RemoveAll(b => b.destroyed);
            foreach (Rigidbody2D b in Rigidbody2D.all)
            {
                b.colliders.Clear();
            }
            foreach (List<Collider2D> list in dynamicByLayer)
            {
                list.Clear();
            }
            foreach (Collider2D c in Collider2D.all)
            {
                // Colliders that are off are looked at again once they are on: enabling one marks
                // the physics dirty, and every Simulate refreshes.
                if (c.gameObject is null || !c.isEnabled || !c.gameObject.activeInHierarchy)
                {
                    continue;
                }
                Rigidbody2D b = c.FindBody();
                c.body = b;
                if (!(b is null))
                {
                    Unlink(c);
                    b.colliders.Add(c);
                    dynamicByLayer[Layer(c)].Add(c);
                    continue;
                }
                Shape s = c.WorldShape();
                if (c.linked && s.Same(c.shape))
                {
                    continue;
                }
                Unlink(c);
                c.shape = s;
                Link(c);
            }
        }

        private static bool Gone(Collider2D c)
        {
            if (c.destroyed)
            {
                Unlink(c);
                return true;
            }
            return false;
        }

        // Every static collider whose grid cells meet the box, each once.
        private static void Gather(float minX, float minY, float maxX, float maxY, List<Collider2D> into)
        {
            into.Clear();
            if (!Range(minX, minY, maxX, maxY, out int x0, out int y0, out int x1, out int y1) || (long)(x1 - x0 + 1) * (y1 - y0 + 1) > MaxQueryCells)
            {
                foreach (Collider2D c in Collider2D.all)
                {
                    if (c.linked)
                    {
                        into.Add(c);
                    }
                }
                return;
            }
            stamp++;
            for (int x = x0; x <= x1; x++)
            {
                for (int y = y0; y <= y1; y++)
                {
                    if (cells.TryGetValue(Key(x, y), out List<Collider2D> list))
                    {
                        foreach (Collider2D c in list)
                        {
                            if (c.mark != stamp)
                            {
                                c.mark = stamp;
                                into.Add(c);
                            }
                        }
                    }
                }
            }
            into.AddRange(bigStatics);
        }

        // Shapes -----------------------------------------------------------------------------------

        // How far shape a, moved by (dx, dy), reaches into shape b: positive when they overlap,
        // negative for the gap between them.
        private static float Depth(Shape a, float dx, float dy, Shape b)
        {
            float ax = a.x + dx, ay = a.y + dy;
            if (a.circle && b.circle)
            {
                float ex = ax - b.x, ey = ay - b.y;
                return a.hx + b.hx - (float)Math.Sqrt(ex * ex + ey * ey);
            }
            if (!a.circle && !b.circle)
            {
                return Math.Min(a.hx + b.hx - Math.Abs(ax - b.x), a.hy + b.hy - Math.Abs(ay - b.y));
            }
            float r, px, py, hx, hy;
            if (a.circle)
            {
                r = a.hx;
                px = ax - b.x;
                py = ay - b.y;
                hx = b.hx;
                hy = b.hy;
            }
            else
            {
                r = b.hx;
                px = b.x - ax;
                py = b.y - ay;
                hx = a.hx;
                hy = a.hy;
            }
            float ox = Math.Abs(px) - hx, oy = Math.Abs(py) - hy;
            if (ox <= 0f && oy <= 0f)
            {
                return r + Math.Min(-ox, -oy);
            }
            float gx = Math.Max(ox, 0f), gy = Math.Max(oy, 0f);
            return r - (float)Math.Sqrt(gx * gx + gy * gy);
        }

        // Where a ray from o along the unit direction d first meets the shape, within max. A ray
        // that starts inside meets it at 0, with the normal against the ray.
        private static bool Ray(Shape s, Vector2 o, Vector2 d, float max, out float t, out Vector2 normal)
        {
            t = 0f;
            normal = -d;
            if (s.circle)
            {
                float mx = o.x - s.x, my = o.y - s.y;
                float c = mx * mx + my * my - s.hx * s.hx;
                if (c < 0f)
                {
                    return true;
                }
                float b = mx * d.x + my * d.y;
                float disc = b * b - c;
                if (b > 0f || disc < 0f)
                {
                    return false;
                }
                t = Math.Max(0f, -b - (float)Math.Sqrt(disc));
                if (t > max)
                {
                    return false;
                }
                float nx = mx + d.x * t, ny = my + d.y * t;
                float len = (float)Math.Sqrt(nx * nx + ny * ny);
                if (len > 0f)
                {
                    normal = new Vector2(nx / len, ny / len);
                }
                return true;
            }
            float minX = s.x - s.hx, maxX = s.x + s.hx, minY = s.y - s.hy, maxY = s.y + s.hy;
            if (o.x > minX && o.x < maxX && o.y > minY && o.y < maxY)
            {
                return true;
            }
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            Vector2 n = Vector2.zero;
            if (d.x == 0f)
            {
                if (o.x < minX || o.x > maxX)
                {
                    return false;
                }
            }
            else
            {
                float t1 = (minX - o.x) / d.x, t2 = (maxX - o.x) / d.x;
                if (t1 > t2)
                {
                    float k = t1;
                    t1 = t2;
                    t2 = k;
                }
                near = t1;
                far = t2;
                n = new Vector2(d.x > 0f ? -1f : 1f, 0f);
            }
            if (d.y == 0f)
            {
                if (o.y < minY || o.y > maxY)
                {
                    return false;
                }
            }
            else
            {
                float t1 = (minY - o.y) / d.y, t2 = (maxY - o.y) / d.y;
                if (t1 > t2)
                {
                    float k = t1;
                    t1 = t2;
                    t2 = k;
                }
                if (t1 > near)
                {
                    near = t1;
                    n = new Vector2(0f, d.y > 0f ? -1f : 1f);
                }
                far = Math.Min(far, t2);
            }
            if (near > far || far < 0f)
            {
                return false;
            }
            t = Math.Max(0f, near);
            if (t > max)
            {
                return false;
            }
            normal = n;
            return true;
        }

        // Queries ----------------------------------------------------------------------------------

        private static int ById(Collider2D a, Collider2D b)
        {
            return a.id.CompareTo(b.id);
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask)
        {
            if (dirty)
            {
                Refresh();
            }
            float r = Math.Max(radius, 0f);
            Shape q = Shape.Circle(point.x, point.y, r);
            Gather(point.x - r, point.y - r, point.x + r, point.y + r, near);
            List<Collider2D> found = new List<Collider2D>();
            foreach (Collider2D c in near)
            {
                if (InMask(c, layerMask) && Live(c) && Depth(q, 0f, 0f, c.shape) > -1e-5f)
                {
                    found.Add(c);
                }
            }
            near.Clear();
            for (int l = 0; l < 32; l++)
            {
                if ((layerMask & (1 << l)) == 0)
                {
                    continue;
                }
                foreach (Collider2D c in dynamicByLayer[l])
                {
                    if (InMask(c, layerMask) && Live(c) && Depth(q, 0f, 0f, c.WorldShape()) > -1e-5f)
                    {
                        found.Add(c);
                    }
                }
            }
            found.Sort(ById);
            return found.ToArray();
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
        {
            Collider2D[] all = OverlapCircleAll(point, radius, layerMask);
            return all.Length > 0 ? all[0] : null;
        }

        // Casts the ray; fills hits (when given) with every hit, and returns the nearest.
        private static RaycastHit2D Cast(Vector2 origin, Vector2 direction, float distance, int layerMask, List<RaycastHit2D> hits)
        {
            RaycastHit2D best = default(RaycastHit2D);
            float len = direction.magnitude;
            if (!(len > 0f) || float.IsNaN(distance))
            {
                return best;
            }
            if (dirty)
            {
                Refresh();
            }
            Vector2 d = new Vector2(direction.x / len, direction.y / len);
            float max = Math.Max(distance, 0f);
            float ex = origin.x + d.x * max, ey = origin.y + d.y * max;
            if (float.IsInfinity(max))
            {
                ex = d.x > 0f ? float.PositiveInfinity : d.x < 0f ? float.NegativeInfinity : origin.x;
                ey = d.y > 0f ? float.PositiveInfinity : d.y < 0f ? float.NegativeInfinity : origin.y;
            }
            Gather(Math.Min(origin.x, ex), Math.Min(origin.y, ey), Math.Max(origin.x, ex), Math.Max(origin.y, ey), near);
            int count = near.Count;
            for (int l = 0; l < 32; l++)
            {
                if ((layerMask & (1 << l)) != 0)
                {
                    near.AddRange(dynamicByLayer[l]);
                }
            }
            for (int i = 0; i < near.Count; i++)
            {
                Collider2D c = near[i];
                if (!InMask(c, layerMask) || !Live(c) || !Ray(i < count ? c.shape : c.WorldShape(), origin, d, max, out float t, out Vector2 n))
                {
                    continue;
                }
                RaycastHit2D hit = new RaycastHit2D(c, new Vector2(origin.x + d.x * t, origin.y + d.y * t), n, t);
                if (best.collider is null || ByDistance(hit, best) < 0)
                {
                    best = hit;
                }
                if (hits != null)
                {
                    hits.Add(hit);
                }
            }
            near.Clear();
            if (hits != null)
            {
                hits.Sort(ByDistance);
            }
            return best;
        }

        private static int ByDistance(RaycastHit2D a, RaycastHit2D b)
        {
            int c = a.distance.CompareTo(b.distance);
            return c != 0 ? c : a.collider.id.CompareTo(b.collider.id);
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            return Cast(origin, direction, distance, layerMask, null);
        }

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            Cast(origin, direction, distance, layerMask, hits);
            return hits.ToArray();
        }

        // The step -----------------------------------------------------------------------------------

        public static bool Simulate(float step)
        {
            if (simulating || !(step > 0f))
            {
                return false;
            }
            simulating = true;
            try
            {
                Refresh();
                touchingNow.Clear();
                overlappingNow.Clear();
                events.Clear();
                Rigidbody2D[] bodies = Rigidbody2D.all.ToArray();
                foreach (Rigidbody2D b in bodies)
                {
                    if (Moves(b))
                    {
                        Step(b, step);
                    }
                    else
                    {
                        b.force = Vector2.zero;
                    }
                }
                BodyContacts(bodies);
                BodyTriggers();
                HashSet<long> swap = touching;
                touching = touchingNow;
                touchingNow = swap;
                swap = overlapping;
                overlapping = overlappingNow;
                overlappingNow = swap;
                Contact[] list = events.ToArray();
                events.Clear();
                // Only the enter messages are sent. Unity also sends OnCollisionStay2D and
                // OnTriggerStay2D while a contact lasts, and the matching Exit messages when it
                // ends.
                foreach (Contact e in list)
                {
                    if (e.trigger)
                    {
                        SendTo(e.a, "OnTriggerEnter2D", e.b);
                        SendTo(e.b, "OnTriggerEnter2D", e.a);
                    }
                    else
                    {
                        SendTo(e.a, "OnCollisionEnter2D", new Collision2D(e.b, e.a, e.b.body));
                        SendTo(e.b, "OnCollisionEnter2D", new Collision2D(e.a, e.b, e.a.body));
                    }
                }
            }
            finally
            {
                simulating = false;
            }
            return true;
        }

        private static bool Moves(Rigidbody2D b)
        {
            return !b.destroyed && b.simulated && b.gameObject.activeInHierarchy;
        }

        private static void SendTo(Collider2D self, string message, object arg)
        {
            if (self.destroyed || !self.gameObject.activeInHierarchy)
            {
                return;
            }
            GameObject go = self.gameObject;
            Engine.Send(go, message, arg);
            Rigidbody2D rb = self.body;
            if (!(rb is null) && !rb.destroyed && !ReferenceEquals(rb.gameObject, go))
            {
                Engine.Send(rb.gameObject, message, arg);
            }
        }

        private static long PairKey(Collider2D a, Collider2D b)
        {
            int lo = Math.Min(a.id, b.id), hi = Math.Max(a.id, b.id);
            return ((long)lo << 32) | (uint)hi;
        }

        private static void Touch(Collider2D a, Collider2D b, bool trigger)
        {
            long k = PairKey(a, b);
            HashSet<long> now = trigger ? overlappingNow : touchingNow;
            HashSet<long> before = trigger ? overlapping : touching;
            if (now.Add(k) && !before.Contains(k))
            {
                events.Add(new Contact { a = a, b = b, trigger = trigger });
            }
        }

        // Integrates one body and moves it, stopped and sliding at static solids.
        private static void Step(Rigidbody2D b, float dt)
        {
            // Velocity changes only by the added force here. Unity also adds Physics2D.gravity,
            // scaled by gravityScale, on each step.
            Vector2 v = b.velocity + b.force * (dt / b.mass);
            b.force = Vector2.zero;
            if (b.drag > 0f)
            {
                v = v * (1f / (1f + dt * b.drag));
            }
            Move(b, v.x * dt, v.y * dt, v);
        }

        // Moves the body by (dx, dy), stopped and sliding at static solids, and leaves it with the
        // velocity v less the parts that a solid stopped.
        private static void Move(Rigidbody2D b, float dx, float dy, Vector2 v)
        {
            own.Clear();
            ownShapes.Clear();
            float minX = float.PositiveInfinity, minY = float.PositiveInfinity;
            float maxX = float.NegativeInfinity, maxY = float.NegativeInfinity;
            foreach (Collider2D c in b.colliders)
            {
                if (!Live(c))
                {
                    continue;
                }
                Shape s = c.WorldShape();
                own.Add(c);
                ownShapes.Add(s);
                minX = Math.Min(minX, s.x - s.hx + Math.Min(dx, 0f));
                minY = Math.Min(minY, s.y - s.hy + Math.Min(dy, 0f));
                maxX = Math.Max(maxX, s.x + s.hx + Math.Max(dx, 0f));
                maxY = Math.Max(maxY, s.y + s.hy + Math.Max(dy, 0f));
            }
            if (own.Count == 0)
            {
                Place(b, dx, dy);
                b.velocity = v;
                return;
            }
            Gather(minX - Skin, minY - Skin, maxX + Skin, maxY + Skin, candidates);
            solids.Clear();
            triggers.Clear();
            foreach (Collider2D s in candidates)
            {
                if (!(s.body is null) || !Live(s))
                {
                    continue;
                }
                for (int i = 0; i < own.Count; i++)
                {
                    if (!Collides(own[i], s))
                    {
                        continue;
                    }
                    Pair p = new Pair { own = i, other = s };
                    if (own[i].isTrigger || s.isTrigger)
                    {
                        triggers.Add(p);
                    }
                    else
                    {
                        p.depth0 = Depth(ownShapes[i], 0f, 0f, s.shape);
                        solids.Add(p);
                    }
                }
            }
            // A body already sunk into a solid (the game snaps positions to its pixel grid) may
            // slide on at that depth into the solids beside it, as it would on one long surface.
            float sunk = 0f;
            foreach (Pair p in solids)
            {
                sunk = Math.Max(sunk, p.depth0);
            }
            for (int i = 0; i < solids.Count; i++)
            {
                Pair p = solids[i];
                p.depth0 = Math.Max(p.depth0, sunk);
                solids[i] = p;
            }
            float fx = dx, fy = dy;
            if (solids.Count > 0 && (dx != 0f || dy != 0f))
            {
                float t = Sweep(0f, 0f, dx, dy);
                fx = dx * t;
                fy = dy * t;
                if (t < 1f)
                {
                    float rx = dx * (1f - t), ry = dy * (1f - t);
                    if (rx != 0f)
                    {
                        float tx = Sweep(fx, fy, rx, 0f);
                        fx += rx * tx;
                        if (tx < 1f)
                        {
                            v.x = 0f;
                        }
                    }
                    if (ry != 0f)
                    {
                        float ty = Sweep(fx, fy, 0f, ry);
                        fy += ry * ty;
                        if (ty < 1f)
                        {
                            v.y = 0f;
                        }
                    }
                }
            }
            Place(b, fx, fy);
            b.velocity = v;
            foreach (Pair p in solids)
            {
                if (p.hit || Depth(ownShapes[p.own], fx, fy, p.other.shape) > -Skin)
                {
                    Touch(own[p.own], p.other, false);
                }
            }
            foreach (Pair p in triggers)
            {
                if (Depth(ownShapes[p.own], fx, fy, p.other.shape) > 0f)
                {
                    Touch(own[p.own], p.other, true);
                }
            }
        }

        private static void Place(Rigidbody2D b, float dx, float dy)
        {
            if (dx == 0f && dy == 0f)
            {
                return;
            }
            Transform t = b.transform;
            Vector3 p = t.position;
            t.position = new Vector3(p.x + dx, p.y + dy, p.z);
        }

        // True when the body's colliders, moved by (x, y), reach into a solid further than they may:
        // more than Tol (or, at rest, Tol / 2), or deeper than they already were when the step began.
        private static bool Over(float x, float y, bool rest)
        {
            for (int i = 0; i < solids.Count; i++)
            {
                Pair p = solids[i];
                float limit = rest ? Math.Max(Tol * 0.5f, p.depth0) : Math.Max(Tol, p.depth0 + Tol * 0.5f);
                if (Depth(ownShapes[p.own], x, y, p.other.shape) > limit)
                {
                    return true;
                }
            }
            return false;
        }

        // The fraction of the move (dx, dy) from (x, y) that is free, tested in sub-steps and then
        // narrowed down; the solids met are marked as hit.
        private static float Sweep(float x, float y, float dx, float dy)
        {
            float len = (float)Math.Sqrt(dx * dx + dy * dy);
            int n = Math.Max(1, (int)Math.Ceiling(len / SubStep));
            float free = 0f;
            for (int k = 1; k <= n; k++)
            {
                float t = (float)k / n;
                if (!Over(x + dx * t, y + dy * t, false))
                {
                    free = t;
                    continue;
                }
                float lo = free, hi = t;
                for (int i = 0; i < 12; i++)
                {
                    float mid = (lo + hi) * 0.5f;
                    if (Over(x + dx * mid, y + dy * mid, true))
                    {
                        hi = mid;
                    }
                    else
                    {
                        lo = mid;
                    }
                }
                for (int i = 0; i < solids.Count; i++)
                {
                    Pair p = solids[i];
                    if (Depth(ownShapes[p.own], x + dx * hi, y + dy * hi, p.other.shape) > Math.Max(Tol * 0.5f, p.depth0))
                    {
                        p.hit = true;
                        solids[i] = p;
                    }
                }
                return lo;
            }
            return 1f;
        }

        // Solid colliders of two moving bodies whose layers collide are pushed apart, each body by
        // the other's share of the two masses (the rest when a static solid stops it), and lose the
        // velocity with which they approach each other along the contact normal. The live colliders
        // of the moving bodies and their shapes, kept up to date, are left for BodyTriggers.
        private static void BodyContacts(Rigidbody2D[] bodies)
        {
            moved.Clear();
            movedShapes.Clear();
            foreach (Rigidbody2D b in bodies)
            {
                if (!Moves(b))
                {
                    continue;
                }
                foreach (Collider2D c in b.colliders)
                {
                    if (Live(c))
                    {
                        moved.Add(c);
                        movedShapes.Add(c.WorldShape());
                    }
                }
            }
            bool pushed = true;
            for (int pass = 0; pass < 4 && pushed; pass++)
            {
                pushed = false;
                for (int i = 0; i < moved.Count; i++)
                {
                    for (int j = i + 1; j < moved.Count; j++)
                    {
                        Collider2D a = moved[i], c = moved[j];
                        if (a.isTrigger || c.isTrigger || ReferenceEquals(a.body, c.body) || !Collides(a, c))
                        {
                            continue;
                        }
                        float depth = Depth(movedShapes[i], 0f, 0f, movedShapes[j]);
                        if (depth <= -Skin)
                        {
                            continue;
                        }
                        Touch(a, c, false);
                        if (depth <= 0f)
                        {
                            continue;
                        }
                        pushed = true;
                        Rigidbody2D ba = a.body, bc = c.body;
                        Vector2 n = Normal(movedShapes[i], movedShapes[j]);
                        float share = bc.mass / (ba.mass + bc.mass);
                        Move(ba, -n.x * depth * share, -n.y * depth * share, ba.velocity);
                        Reshape(ba);
                        depth = Depth(movedShapes[i], 0f, 0f, movedShapes[j]);
                        if (depth > 0f)
                        {
                            Move(bc, n.x * depth, n.y * depth, bc.velocity);
                            Reshape(bc);
                        }
                        depth = Depth(movedShapes[i], 0f, 0f, movedShapes[j]);
                        if (depth > 0f)
                        {
                            Move(ba, -n.x * depth, -n.y * depth, ba.velocity);
                            Reshape(ba);
                        }
                        // Only the velocity with which the bodies approach along the normal is
                        // removed, so contacts between bodies here have no bounce and no friction.
                        // Unity also applies the friction and bounciness of the physics material.
                        float closing = Vector2.Dot(bc.velocity - ba.velocity, n);
                        if (closing < 0f)
                        {
                            float impulse = -closing / (1f / ba.mass + 1f / bc.mass);
                            ba.velocity -= n * (impulse / ba.mass);
                            bc.velocity += n * (impulse / bc.mass);
                        }
                    }
                }
            }
        }

        // Brings the shapes kept for the body's colliders up to date after it was moved.
        private static void Reshape(Rigidbody2D b)
        {
            for (int m = 0; m < moved.Count; m++)
            {
                if (ReferenceEquals(moved[m].body, b))
                {
                    movedShapes[m] = moved[m].WorldShape();
                }
            }
        }

        // The contact normal from shape a to shape b: between the centres of two circles, else
        // along the axis on which their boxes overlap least.
        private static Vector2 Normal(Shape a, Shape b)
        {
            float ex = b.x - a.x, ey = b.y - a.y;
            if (a.circle && b.circle)
            {
                float len = (float)Math.Sqrt(ex * ex + ey * ey);
                return len > 0f ? new Vector2(ex / len, ey / len) : new Vector2(1f, 0f);
            }
            if (a.hx + b.hx - Math.Abs(ex) < a.hy + b.hy - Math.Abs(ey))
            {
                return new Vector2(ex < 0f ? -1f : 1f, 0f);
            }
            return new Vector2(0f, ey < 0f ? -1f : 1f);
        }

        // Trigger overlaps between colliders of two moving bodies, one of them a trigger, from the
        // colliders and shapes that BodyContacts left.
        private static void BodyTriggers()
        {
            for (int i = 0; i < moved.Count; i++)
            {
                Collider2D a = moved[i];
                if (!a.isTrigger)
                {
                    continue;
                }
                for (int j = 0; j < moved.Count; j++)
                {
                    Collider2D c = moved[j];
                    if (ReferenceEquals(c.body, a.body) || !Collides(a, c))
                    {
                        continue;
                    }
                    if (Depth(movedShapes[i], 0f, 0f, movedShapes[j]) > 0f)
                    {
                        Touch(a, c, true);
                    }
                }
            }
        }
    }
}
