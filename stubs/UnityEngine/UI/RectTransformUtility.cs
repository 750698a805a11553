// Stand-in for Unity's RectTransformUtility (UnityEngine, UI module): screen points to points on a RectTransform and back, with real math.
namespace UnityEngine
{
    public sealed class RectTransformUtility
    {
        RectTransformUtility() { }

        // The top-most active canvas above rect when it draws in screen space (overlay or camera), else null.
        static Canvas ScreenSpaceRoot(RectTransform rect)
        {
            var c = rect.GetComponentInParent<Canvas>();
            if (c == null) return null;
            c = c.rootCanvas;
            return c.renderMode == RenderMode.WorldSpace ? null : c;
        }

        /// <summary>The camera a graphic raycaster would use for rect's canvas (null for overlay).</summary>
        public static Camera EventCameraFor(RectTransform rect)
        {
            var c = rect != null ? rect.GetComponentInParent<Canvas>() : null;
            return c != null ? c.eventCamera : null;
        }

        // Point where the line origin + dir * t meets rect's plane; t must be >= 0 unless anyDirection.
        static bool HitPlane(RectTransform rect, Vector3 origin, Vector3 dir, bool anyDirection, out Vector3 hit)
        {
            hit = Vector3.zero;
            Vector3 normal = rect.rotation * Vector3.back;
            float denom = Vector3.Dot(dir, normal);
            if (Mathf.Abs(denom) < 1e-6f) return false;
            float t = Vector3.Dot(rect.position - origin, normal) / denom;
            if (t < 0f && !anyDirection) return false;
            hit = origin + dir * t;
            return true;
        }

        /// <summary>
        /// World point on rect's plane under screen point. A screen-space canvas covers the screen, so the point is read off its root
        /// RectTransform (world = screen xy for the stand-in's overlay layout); otherwise the camera's ray (or, without a camera,
        /// a ray straight along +z from z = -100 at the screen xy) meets the plane.
        /// </summary>
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = Vector3.zero;
            if (rect == null) return false;
            var root = ScreenSpaceRoot(rect);
            var rootRt = root != null ? root.transform as RectTransform : null;
            if (rootRt != null && Screen.width > 0 && Screen.height > 0)
            {
                Rect r = rootRt.rect;
                Vector3 local = new Vector3(r.xMin + screenPoint.x / Screen.width * r.width, r.yMin + screenPoint.y / Screen.height * r.height, 0f);
                Vector3 onCanvas = rootRt.TransformPoint(local);
                return HitPlane(rect, onCanvas, rootRt.rotation * Vector3.forward, true, out worldPoint);
            }
            if (cam != null)
            {
                Ray ray = cam.ScreenPointToRay(new Vector3(screenPoint.x, screenPoint.y, 0f));
                return HitPlane(rect, ray.origin, ray.direction, false, out worldPoint);
            }
            return HitPlane(rect, new Vector3(screenPoint.x, screenPoint.y, -100f), Vector3.forward, false, out worldPoint);
        }

        /// <summary>Screen point in rect's local space (relative to its pivot); false when the screen ray misses its plane.</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            Vector3 world;
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out world)) return false;
            Vector3 local = rect.InverseTransformPoint(world);
            localPoint = new Vector2(local.x, local.y);
            return true;
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
        {
            return RectangleContainsScreenPoint(rect, screenPoint, null);
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            Vector2 p;
            if (!ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out p)) return false;
            Rect r = rect.rect;
            return p.x >= r.xMin && p.x <= r.xMax && p.y >= r.yMin && p.y <= r.yMax;
        }

        /// <summary>Screen point of a world point: the camera's projection, or the world xy without a camera (overlay canvases).</summary>
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            if (cam == null) return new Vector2(worldPoint.x, worldPoint.y);
            Vector3 s = cam.WorldToScreenPoint(worldPoint);
            return new Vector2(s.x, s.y);
        }

        public static Ray ScreenPointToRay(Camera cam, Vector2 screenPos)
        {
            if (cam != null) return cam.ScreenPointToRay(new Vector3(screenPos.x, screenPos.y, 0f));
            return new Ray(new Vector3(screenPos.x, screenPos.y, -100f), Vector3.forward);
        }
    }
}
