// Plain stand-in of the Unity engine's Camera: keeps its settings (field of view, clip planes,
// viewport rect, culling mask, projection) and does the real projection math between world,
// viewport and screen points. Nothing is drawn.
namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    [System.Flags]
    public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2 }

    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.192f, 0.302f, 0.475f, 0.02f);
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        /// <summary>The depth textures the camera is asked to make; kept, nothing is rendered.</summary>
        public DepthTextureMode depthTextureMode { get; set; }
        bool customProjection;
        Matrix4x4 projection;

        /// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in Object.FindObjectsOfType(typeof(Camera)))
                    if (c.enabled && c.gameObject.tag == "MainCamera")
                        return c;
                return null;
            }
        }

        internal static Camera rendering;

        /// <summary>The camera rendering now (in OnWillRenderObject); outside rendering the main camera.</summary>
        public static Camera current
        {
            get { return rendering != null ? rendering : main; }
        }

        /// <summary>The Unity 3 name of orthographic.</summary>
        public bool isOrthoGraphic
        {
            get { return orthographic; }
            set { orthographic = value; }
        }

        /// <summary>The viewport rect in screen pixels.</summary>
        public Rect pixelRect
        {
            get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
        }

        public int pixelWidth { get { return (int)pixelRect.width; } }
        public int pixelHeight { get { return (int)pixelRect.height; } }

        public float aspect
        {
            get
            {
                var r = pixelRect;
                return r.height > 0f ? r.width / r.height : 1f;
            }
        }

        /// <summary>Built from the field of view (or orthographic size), aspect and clip planes until one is set.</summary>
        public Matrix4x4 projectionMatrix
        {
            get
            {
                if (customProjection)
                    return projection;
                if (orthographic)
                {
                    float w = orthographicSize * aspect;
                    return Matrix4x4.Ortho(-w, w, -orthographicSize, orthographicSize, nearClipPlane, farClipPlane);
                }
                return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
            }
            set
            {
                projection = value;
                customProjection = true;
            }
        }

        public void ResetProjectionMatrix()
        {
            customProjection = false;
        }

        /// <summary>World to view space: the camera looks down -z in view space.</summary>
        public Matrix4x4 worldToCameraMatrix
        {
            get { return Matrix4x4.Scale(new Vector3(1f, 1f, -1f)) * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse; }
        }

        public Matrix4x4 cameraToWorldMatrix
        {
            get { return worldToCameraMatrix.inverse; }
        }

        /// <summary>x and y from 0 to 1 over the viewport (y up), z the distance along the view direction.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var v = worldToCameraMatrix.MultiplyPoint(position);
            var clip = projectionMatrix * new Vector4(v.x, v.y, v.z, 1f);
            float w = clip.w != 0f ? clip.w : 1f;
            return new Vector3((clip.x / w + 1f) * 0.5f, (clip.y / w + 1f) * 0.5f, -v.z);
        }

        /// <summary>x and y in screen pixels (y up from the bottom), z the distance along the view direction.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var v = WorldToViewportPoint(position);
            var r = pixelRect;
            return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
        }

        /// <summary>The world point at viewport (x, y) and at distance z along the view direction.</summary>
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector3 near, far;
            ViewSpaceLine(position, out near, out far);
            float dz = far.z - near.z;
            float t = dz != 0f ? (-position.z - near.z) / dz : 0f;
            return cameraToWorldMatrix.MultiplyPoint(near + (far - near) * t);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(ScreenToViewport(position));
        }

        /// <summary>A world ray starting on the near plane and going through the viewport point.</summary>
        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 near, far;
            ViewSpaceLine(position, out near, out far);
            var toWorld = cameraToWorldMatrix;
            var origin = toWorld.MultiplyPoint(near);
            return new Ray(origin, toWorld.MultiplyPoint(far) - origin);
        }

        /// <summary>A world ray starting on the near plane and going through the screen pixel (y up).</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            return ViewportPointToRay(ScreenToViewport(position));
        }

        /// <summary>Nothing is drawn.</summary>
        public void Render()
        {
        }

        Vector3 ScreenToViewport(Vector3 position)
        {
            var r = pixelRect;
            return new Vector3(
                r.width != 0f ? (position.x - r.x) / r.width : 0f,
                r.height != 0f ? (position.y - r.y) / r.height : 0f,
                position.z);
        }

        // The view-space points of the viewport point on the near and on the far plane.
        void ViewSpaceLine(Vector3 viewport, out Vector3 near, out Vector3 far)
        {
            var inv = projectionMatrix.inverse;
            float x = viewport.x * 2f - 1f, y = viewport.y * 2f - 1f;
            near = inv.MultiplyPoint(new Vector3(x, y, -1f));
            far = inv.MultiplyPoint(new Vector3(x, y, 1f));
        }
    }
}
