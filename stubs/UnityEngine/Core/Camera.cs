// Stand-in for Unity's Camera (UnityEngine): Camera.main by tag, and screen/world conversion over a fixed 1280x720 screen. Not Unity.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        float? aspectOverride;

        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public float aspect
        {
            get { return aspectOverride ?? (float)Screen.width / Screen.height; }
            set { aspectOverride = value; }
        }
        public void ResetAspect() { aspectOverride = null; }
        /// <summary>
        /// The camera's viewport rect is not modelled in this stub, so the pixel size is always the
        /// whole screen, unlike Unity, where a camera's rect can make it smaller.
        /// </summary>
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;

        /// <summary>The first enabled camera on an active scene object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                if (IsMain(cachedMain)) return cachedMain;
                cachedMain = null;
                foreach (Camera c in Engine.Live<Camera>())
                    if (IsMain(c)) return cachedMain = c;
                return null;
            }
        }
        static Camera cachedMain;
        static bool IsMain(Camera c) => !ReferenceEquals(c, null) && !c.destroyed && c.enabledFlag && !c.gameObjectRef.destroyed
            && c.gameObjectRef.activeInHierarchy && c.gameObjectRef.tag == "MainCamera" && !Engine.IsAsset(c.gameObjectRef);
        /// <summary>
        /// This stub always returns the main camera, unlike Unity, which gives the camera that is
        /// currently rendering.
        /// </summary>
        public static Camera current => main;
        public static Camera[] allCameras
        {
            get { return Engine.Live<Camera>().FindAll(c => c.isActiveAndEnabled).ToArray(); }
        }

        // Half the view's height in world units at `distance` in front of the camera.
        float HalfHeight(float distance) =>
            orthographic ? orthographicSize : Math.Abs(distance) * (float)Math.Tan(fieldOfView * Math.PI / 360.0);

        /// <summary>Screen pixels (z = distance from the camera) to world; the camera's rotation is ignored.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            float hh = HalfHeight(p.z), hw = hh * aspect;
            return new Vector3(c.x + (p.x / Screen.width * 2f - 1f) * hw, c.y + (p.y / Screen.height * 2f - 1f) * hh, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 c = transform.position;
            float dz = w.z - c.z;
            float hh = HalfHeight(dz), hw = hh * aspect;
            return new Vector3(((w.x - c.x) / hw + 1f) / 2f * Screen.width, ((w.y - c.y) / hh + 1f) / 2f * Screen.height, dz);
        }

        public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3(p.x / Screen.width, p.y / Screen.height, p.z);
        public Vector3 ViewportToScreenPoint(Vector3 p) => new Vector3(p.x * Screen.width, p.y * Screen.height, p.z);
        public Vector3 ViewportToWorldPoint(Vector3 p) => ScreenToWorldPoint(ViewportToScreenPoint(p));
        public Vector3 WorldToViewportPoint(Vector3 w) => ScreenToViewportPoint(WorldToScreenPoint(w));
    }
}
