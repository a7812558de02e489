// Plain stand-in of the Unity engine's physics types: Collider (Box, Sphere, Capsule, Mesh) with a
// world bounding box, Rigidbody, LayerMask, RaycastHit and Physics.Raycast against the colliders'
// bounding boxes. No physics engine: nothing moves or collides by itself; a caller makes two
// colliders meet through Physics.Meet, which sends OnTriggerEnter.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        bool enabledFlag = true;
        public bool isTrigger;

        public bool enabled
        {
            get { return enabledFlag; }
            set { enabledFlag = value; }
        }

        /// <summary>The world axis-aligned box around the collider.</summary>
        public Bounds bounds { get { return WorldBounds(); } }

        internal virtual Bounds WorldBounds()
        {
            return new Bounds(transform.position, Vector3.zero);
        }

        /// <summary>The world box around a local box, through the transform's position, rotation and scale.</summary>
        internal Bounds BoxBounds(Vector3 center, Vector3 size)
        {
            var t = transform;
            var e = size * 0.5f;
            var b = new Bounds(t.TransformPoint(center), Vector3.zero);
            for (int i = 0; i < 8; i++)
            {
                var corner = new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z);
                b.Encapsulate(t.TransformPoint(center + corner));
            }
            return b;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override Bounds WorldBounds()
        {
            return BoxBounds(center, size);
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        /// <summary>The sphere stays a sphere: its radius grows with the largest axis of the lossy scale.</summary>
        internal override Bounds WorldBounds()
        {
            var s = transform.lossyScale;
            float scale = Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
            float r = Mathf.Abs(radius) * scale;
            return new Bounds(transform.TransformPoint(center), new Vector3(r, r, r) * 2f);
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        /// <summary>The axis the capsule runs along: 0 x, 1 y, 2 z.</summary>
        public int direction = 1;

        /// <summary>The box around the capsule (height along its axis, at least the diameter), through the transform.</summary>
        internal override Bounds WorldBounds()
        {
            float d = Mathf.Abs(radius) * 2f;
            var size = new Vector3(d, d, d);
            size[Mathf.Clamp(direction, 0, 2)] = Mathf.Max(Mathf.Abs(height), d);
            return BoxBounds(center, size);
        }
    }

    /// <summary>
    /// Holds no mesh: its box is a unit cube around the transform (the transform's position, with
    /// the lossy scale as its size), or the local box set in meshBounds by the stand-in's host.
    /// </summary>
    public class MeshCollider : Collider
    {
        internal Bounds? meshBounds;

        internal override Bounds WorldBounds()
        {
            if (meshBounds.HasValue)
                return BoxBounds(meshBounds.Value.center, meshBounds.Value.size);
            return BoxBounds(Vector3.zero, Vector3.one);
        }
    }

    /// <summary>Kept for the legacy shortcut; nothing is simulated.</summary>
    public class Rigidbody : Component
    {
    }

    public struct RaycastHit
    {
        internal Vector3 m_Point;
        internal Vector3 m_Normal;
        internal float m_Distance;
        internal Collider m_Collider;

        public Vector3 point { get { return m_Point; } }
        public Vector3 normal { get { return m_Normal; } }
        public float distance { get { return m_Distance; } }
        public Collider collider { get { return m_Collider; } }
        public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
    }

    public struct LayerMask
    {
        static readonly string[] layerNames = new string[32];
        int m_Mask;

        static LayerMask()
        {
            layerNames[0] = "Default";
            layerNames[1] = "TransparentFX";
            layerNames[2] = "Ignore Raycast";
            layerNames[4] = "Water";
            layerNames[5] = "UI";
        }

        public int value
        {
            get { return m_Mask; }
            set { m_Mask = value; }
        }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask;
            mask.m_Mask = intVal;
            return mask;
        }

        /// <summary>The layer with that name: Unity's built-in ones, or one the host named; -1 for any other.</summary>
        public static int NameToLayer(string layerName)
        {
            for (int i = 0; i < layerNames.Length; i++)
                if (layerNames[i] != null && layerNames[i] == layerName)
                    return i;
            return -1;
        }

        /// <summary>The name of the layer, or an empty string when it has none.</summary>
        public static string LayerToName(int layer)
        {
            if (layer < 0 || layer >= layerNames.Length)
                return string.Empty;
            return layerNames[layer] ?? string.Empty;
        }

        /// <summary>Names a user layer (a project's layer settings); the host may call it through Host.</summary>
        internal static void SetLayerName(int layer, string layerName)
        {
            if (layer < 0 || layer >= layerNames.Length)
                throw new ArgumentOutOfRangeException("layer");
            layerNames[layer] = layerName;
        }
    }

    public static class Physics
    {
        /// <summary>Every layer but "Ignore Raycast", the engine's mask when none is given.</summary>
        const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, distance, DefaultRaycastLayers);
        }

        /// <summary>
        /// The nearest hit, within distance, on the bounding box of an enabled collider of an active
        /// object whose layer is in the mask. Triggers are hit too (as Unity 4 does by default); a
        /// collider the ray starts inside is not hit, as in the engine.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (var go in Runtime.AllGameObjects())
            {
                if (!go.activeInHierarchy || go.layer < 0 || go.layer > 31 || (layerMask & (1 << go.layer)) == 0)
                    continue;
                foreach (var c in go.components)
                {
                    var col = c as Collider;
                    if (col == null || col.destroyed || !col.enabled)
                        continue;
                    float d;
                    Vector3 normal;
                    if (!HitBox(ray, col.bounds, out d, out normal) || d > distance || (found && d >= hitInfo.m_Distance))
                        continue;
                    found = true;
                    hitInfo.m_Distance = d;
                    hitInfo.m_Point = ray.GetPoint(d);
                    hitInfo.m_Normal = normal;
                    hitInfo.m_Collider = col;
                }
            }
            return found;
        }

        /// <summary>Slab test: where the ray enters the box, and the face it enters through; false from inside.</summary>
        static bool HitBox(Ray ray, Bounds box, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            Vector3 min = box.min, max = box.max, o = ray.origin, dir = ray.direction;
            double tEnter = double.NegativeInfinity, tExit = double.PositiveInfinity;
            int enterAxis = -1;
            float enterSign = 0f;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(dir[i]) < 1e-12)
                {
                    if (o[i] < min[i] || o[i] > max[i])
                        return false;
                    continue;
                }
                double t1 = (min[i] - o[i]) / dir[i];
                double t2 = (max[i] - o[i]) / dir[i];
                float sign = -1f;
                if (t1 > t2)
                {
                    double tmp = t1;
                    t1 = t2;
                    t2 = tmp;
                    sign = 1f;
                }
                if (t1 > tEnter)
                {
                    tEnter = t1;
                    enterAxis = i;
                    enterSign = sign;
                }
                tExit = Math.Min(tExit, t2);
            }
            if (enterAxis < 0 || tEnter > tExit || tEnter < 0)
                return false;
            distance = (float)tEnter;
            normal[enterAxis] = enterSign;
            return true;
        }

        /// <summary>
        /// A stand-in hook, not an engine member: the caller makes two colliders meet (there is no
        /// simulation to find it). When either is a trigger, each object's scripts get
        /// OnTriggerEnter with the other collider; two solid colliders send nothing (the game
        /// handles no OnCollisionEnter). Disabled colliders or inactive objects do not meet.
        /// </summary>
        public static void Meet(Collider a, Collider b)
        {
            if (a == null || b == null || !a.enabled || !b.enabled)
                return;
            if (!a.gameObject.activeInHierarchy || !b.gameObject.activeInHierarchy)
                return;
            if (!a.isTrigger && !b.isTrigger)
                return;
            a.gameObject.SendMessage("OnTriggerEnter", b, SendMessageOptions.DontRequireReceiver);
            b.gameObject.SendMessage("OnTriggerEnter", a, SendMessageOptions.DontRequireReceiver);
        }
    }
}
