// Stand-in for Unity's camera and physics: Camera projection, Physics.Raycast against BoxColliders, 2-D trigger overlaps.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Camera : Behaviour
    {
        static readonly List<Camera> s_cameras = new List<Camera>();
        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;

        internal override void OnAttach() => s_cameras.Add(this);
        internal override void OnDetach() => s_cameras.Remove(this);

        // The first enabled camera tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (Camera c in s_cameras)
                    if (c.m_enabled && c.m_gameObject.IsLive && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        /// <summary>
        /// This stub gives a read-only ratio of the whole screen, whereas Unity's Camera.aspect can
        /// be set and otherwise follows the camera's viewport rectangle.
        /// </summary>
        public float aspect => (float)Screen.width / Screen.height;

        // Half the view's height at distance 1 (perspective) or in world units (orthographic).
        float HalfHeight => orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

        // Screen x/y in pixels, z the distance in front of the camera.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Transform t = transform;
            Vector3 local = Quaternion.Inverse(t.rotation) * (position - t.position);
            float scale = orthographic ? HalfHeight : HalfHeight * (Mathf.Abs(local.z) < 1E-06f ? 1E-06f : local.z);
            float nx = local.x / (scale * aspect), ny = local.y / scale;
            return new Vector3((nx + 1f) * 0.5f * Screen.width, (ny + 1f) * 0.5f * Screen.height, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 local = ViewLocal(position, position.z);
            return transform.position + transform.rotation * local;
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Transform t = transform;
            if (orthographic)
                return new Ray(t.position + t.rotation * ViewLocal(position, nearClipPlane), t.forward);
            Vector3 dir = ViewLocal(position, 1f);
            return new Ray(t.position + t.rotation * (dir * nearClipPlane), t.rotation * dir);
        }

        Vector3 ViewLocal(Vector3 screen, float z)
        {
            float nx = screen.x / Screen.width * 2f - 1f, ny = screen.y / Screen.height * 2f - 1f;
            float h = orthographic ? HalfHeight : HalfHeight * z;
            return new Vector3(nx * h * aspect, ny * h, z);
        }
    }

    public partial struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;
        public Transform transform => collider != null ? collider.transform : null;
    }

    public static partial class Physics
    {
        public const int DefaultRaycastLayers = -5;

        // Nearest active, enabled BoxCollider on a layer in the mask; rays starting inside a box do not hit it.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default;
            bool hit = false;
            // Only BoxColliders are tested in this stub, unlike Unity, whose Raycast hits any
            // enabled 3D collider type on the mask's layers.
            foreach (BoxCollider box in BoxCollider.s_all)
            {
                if (!box.enabled || !box.m_gameObject.IsLive || (layerMask & (1 << box.m_gameObject.layer)) == 0) continue;
                if (box.Intersect(ray, out float distance, out Vector3 normal) && distance <= maxDistance && (!hit || distance < hitInfo.distance))
                {
                    hit = true;
                    hitInfo = new RaycastHit { point = ray.GetPoint(distance), normal = normal, distance = distance, collider = box };
                }
            }
            return hit;
        }
    }

    public abstract partial class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    public partial class BoxCollider : Collider
    {
        internal static readonly List<BoxCollider> s_all = new List<BoxCollider>();
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override void OnAttach() => s_all.Add(this);
        internal override void OnDetach() => s_all.Remove(this);

        // Slab test in the box's local space, which keeps the ray's parameter (the affine map preserves it).
        internal bool Intersect(Ray ray, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            Transform t = transform;
            Vector3 o = t.InverseTransformPoint(ray.origin), d = t.InverseTransformVector(ray.direction);
            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                float half = Mathf.Abs(size[i]) * 0.5f, lo = center[i] - half, hi = center[i] + half;
                if (Mathf.Abs(d[i]) < 1E-12f)
                {
                    if (o[i] < lo || o[i] > hi) return false;
                    continue;
                }
                float t1 = (lo - o[i]) / d[i], t2 = (hi - o[i]) / d[i];
                if (t1 > t2) (t1, t2) = (t2, t1);
                if (t1 > tMin) { tMin = t1; axis = i; }
                if (t2 < tMax) tMax = t2;
                if (tMin > tMax) return false;
            }
            if (tMin < 0f || axis < 0) return false;
            Vector3 n = Vector3.zero;
            n[axis] = d[axis] > 0f ? -1f : 1f;
            normal = t.TransformDirection(n);
            distance = tMin;
            return true;
        }
    }

    public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezePosition = 3, FreezeRotation = 4, FreezeAll = 7 }

    public partial class Rigidbody2D : Component
    {
        public RigidbodyConstraints2D constraints;
    }

    public abstract partial class Collider2D : Behaviour
    {
        internal static readonly List<Collider2D> s_all = new List<Collider2D>();
        public bool isTrigger;
        public Vector2 offset;

        internal override void OnAttach() => s_all.Add(this);
        internal override void OnDetach() => s_all.Remove(this);

        // The Rigidbody2D on this object or a parent.
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.m_parent)
                    if (t.m_gameObject.Find(typeof(Rigidbody2D)) is Rigidbody2D rb) return rb;
                return null;
            }
        }

        internal abstract Vector2 HalfExtents(Vector3 lossyScale);

        // World-space axis-aligned box from position, lossy scale, offset and size; rotation is ignored.
        internal bool Overlaps(Collider2D other)
        {
            Box(out Vector2 a0, out Vector2 a1);
            other.Box(out Vector2 b0, out Vector2 b1);
            return a0.x < b1.x && b0.x < a1.x && a0.y < b1.y && b0.y < a1.y;
        }

        void Box(out Vector2 min, out Vector2 max)
        {
            Transform t = transform;
            Vector3 s = t.lossyScale, p = t.position;
            Vector2 c = new Vector2(p.x + offset.x * s.x, p.y + offset.y * s.y), h = HalfExtents(s);
            min = c - h;
            max = c + h;
        }
    }

    public partial class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);
        internal override Vector2 HalfExtents(Vector3 s) => new Vector2(Mathf.Abs(size.x * s.x) * 0.5f, Mathf.Abs(size.y * s.y) * 0.5f);
    }

    // Overlap is tested with the circle's bounding box.
    public partial class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override Vector2 HalfExtents(Vector3 s) { float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)); return new Vector2(r, r); }
    }

    public static partial class Engine
    {
        internal static readonly HashSet<(int, int)> s_overlaps = new HashSet<(int, int)>();

        // Each frame: pairs of active, enabled Collider2D, one a trigger and one side with a Rigidbody2D, that start
        // to overlap call OnTriggerEnter2D on the scripts of both objects.
        static void StepTriggers2D()
        {
            var live = Collider2D.s_all.FindAll(c => c.m_enabled && c.m_gameObject.IsLive);
            var now = new HashSet<(int, int)>();
            var entered = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider2D a = live[i], b = live[j];
                    if (!a.isTrigger && !b.isTrigger || a.m_gameObject == b.m_gameObject) continue;
                    Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if (ra == null && rb == null || ra == rb || !a.Overlaps(b)) continue;
                    var key = a.m_id < b.m_id ? (a.m_id, b.m_id) : (b.m_id, a.m_id);
                    now.Add(key);
                    if (!s_overlaps.Contains(key)) entered.Add((a, b));
                }
            s_overlaps.Clear();
            s_overlaps.UnionWith(now);
            // Only entry is reported here: the stub never sends OnTriggerStay2D or
            // OnTriggerExit2D, which Unity sends while a pair keeps overlapping and when it
            // separates.
            foreach (var (a, b) in entered)
            {
                SendTrigger(a.m_gameObject, b);
                SendTrigger(b.m_gameObject, a);
            }
        }

        // Unity sends trigger messages to disabled scripts too.
        static void SendTrigger(GameObject go, Collider2D other)
        {
            if (!go.IsLive || other.m_destroyed) return;
            foreach (Component c in go.m_components.ToArray())
                if (c is MonoBehaviour mb && mb.m_awoken) Call(mb, mb.Msgs.OnTriggerEnter2D, new object[] { other });
        }
    }
}
