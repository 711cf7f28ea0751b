// Stand-in for the Unity engine (no registry serves it): an orthographic camera that maps screen
// pixels (origin bottom-left) onto the world, box colliders, ray casts by layer, and the touches
// and keys that the host feeds for one frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Screen points map to world rays through a camera that is always orthographic, and ray casts
    /// test box colliders on active objects; unlike Unity, Screen is a fixed, writable 1080 by 1920
    /// and layer names are a fixed table, not project settings.
    /// </summary>
    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
        public Transform transform => collider?.transform;
    }

    public class Collider : Component
    {
        public bool enabled = true;
        /// <summary>The box's size before the object's scale, as a BoxCollider's size.</summary>
        public Vector3 size = Vector3.one;

        /// <summary>
        /// A ray whose origin lies inside the box hits it here at distance 0, while Unity's ray
        /// casts miss a collider they start inside.
        /// </summary>
        internal bool Hit(Ray ray, out float distance)
        {
            distance = 0;
            var s = Vector3.Scale(transform.lossyScale, size);
            if (Math.Abs(s.x * s.y * s.z) < 1e-9f) return false;
            var inverse = Quaternion.Inverse(transform.rotation);
            var o = inverse * (ray.origin - transform.position);
            var d = inverse * ray.direction;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            float[] os = { o.x / s.x, o.y / s.y, o.z / s.z }, ds = { d.x / s.x, d.y / s.y, d.z / s.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(ds[i]) < 1e-9f) { if (Math.Abs(os[i]) > 0.5f) return false; continue; }
                float a = (-0.5f - os[i]) / ds[i], b = (0.5f - os[i]) / ds[i];
                near = Math.Max(near, Math.Min(a, b));
                far = Math.Min(far, Math.Max(a, b));
            }
            if (near > far || far < 0) return false;
            distance = Math.Max(near, 0);
            return true;
        }

        /// <summary>The screen rectangle (x0, y0, x1, y1) that a touch must hit.</summary>
        internal (float, float, float, float) ScreenRect(Camera camera)
        {
            var s = Vector3.Scale(transform.lossyScale, size) * 0.5f;
            var points = new List<Vector3>();
            foreach (var x in new[] { -1, 1 }) foreach (var y in new[] { -1, 1 }) foreach (var z in new[] { -1, 1 })
                points.Add(camera.WorldToScreenPoint(transform.position + transform.rotation * new Vector3(s.x * x, s.y * y, s.z * z)));
            return (points.Min(p => p.x), points.Min(p => p.y), points.Max(p => p.x), points.Max(p => p.y));
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public RenderTexture targetTexture;
        public int scaledPixelWidth => Screen.width;
        public int scaledPixelHeight => Screen.height;

        /// <summary>Nothing renders: the target texture is left blank.</summary>
        public void Render() { if (targetTexture != null) Array.Clear(targetTexture.pixels); }

        float UnitsPerPixel => 2 * orthographicSize / scaledPixelHeight;

        /// <summary>
        /// The ray starts at the camera's position, not on its near clip plane as in Unity, and
        /// pixel sizes come from Screen, ignoring the viewport rect.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            var r = transform.rotation;
            var offset = new Vector3((position.x - scaledPixelWidth / 2f) * UnitsPerPixel, (position.y - scaledPixelHeight / 2f) * UnitsPerPixel, 0);
            return new Ray(transform.position + r * offset, r * new Vector3(0, 0, 1));
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3(local.x / UnitsPerPixel + scaledPixelWidth / 2f, local.y / UnitsPerPixel + scaledPixelHeight / 2f, local.z);
        }
    }

    public static class Screen
    {
        public static int width = 1080, height = 1920;
    }

    public static class LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "GameArea", "FieldSelectors", "Table" };
        public static int NameToLayer(string name) => Array.IndexOf(names, name);
        public static string LayerToName(int layer) => layer >= 0 && layer < names.Length ? names[layer] : "";
        public static int GetMask(params string[] layerNames) => layerNames.Select(NameToLayer).Where(l => l >= 0).Aggregate(0, (m, l) => m | 1 << l);
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            bool found = false;
            foreach (var go in PlayerLoop.Walk())
            {
                if ((layerMask & 1 << go.layer) == 0) continue;
                foreach (var c in go.components.OfType<Collider>())
                    if (c.enabled && c.Hit(ray, out float d) && d <= maxDistance && (!found || d < hitInfo.distance))
                    {
                        found = true;
                        hitInfo = new RaycastHit { collider = c, distance = d, point = ray.origin + ray.direction * d };
                    }
            }
            return found;
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    public enum KeyCode { None, Space, Return, Escape, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z }

    public static class Input
    {
        static readonly List<Touch> touches = new List<Touch>();
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

        public static int touchCount => touches.Count;
        public static Touch GetTouch(int index) => touches[index];
        public static Vector3 mousePosition { get; private set; }
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);

        /// <summary>The host's touch for the coming frame.</summary>
        public static void SetTouch(TouchPhase phase, float x, float y)
        {
            touches.Add(new Touch { phase = phase, position = new Vector2(x, y) });
            mousePosition = new Vector3(x, y, 0);
        }

        /// <summary>The host's key press for the coming frame.</summary>
        public static void SetKeyDown(KeyCode key) => keys.Add(key);

        internal static void Clear() { touches.Clear(); keys.Clear(); }
    }
}
