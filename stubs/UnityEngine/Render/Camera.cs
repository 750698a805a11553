// Stand-in for Unity's Camera (UnityEngine core module), written from the project's callers: real projection math,
// perspective and orthographic, camera looking along its +Z, screen origin at the bottom-left.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public RenderTexture targetTexture;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public Color backgroundColor = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
        public int cullingMask = -1;
        public float depth;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);

        private float m_Aspect = -1f;
        private Matrix4x4? m_Projection;

        // The first enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (var cam in Object.FindObjectsOfType<Camera>())
                    if (cam != null && cam.isActiveAndEnabled && cam.gameObject.CompareTag("MainCamera")) return cam;
                return null;
            }
        }

        public static Camera[] allCameras
        {
            get
            {
                var list = new List<Camera>();
                foreach (var cam in Object.FindObjectsOfType<Camera>())
                    if (cam != null && cam.isActiveAndEnabled) list.Add(cam);
                return list.ToArray();
            }
        }
        public static int allCamerasCount => allCameras.Length;

        private float TargetWidth => targetTexture != null ? targetTexture.width : Screen.width;
        private float TargetHeight => targetTexture != null ? targetTexture.height : Screen.height;

        public Rect pixelRect
        {
            get => new Rect(rect.x * TargetWidth, rect.y * TargetHeight, rect.width * TargetWidth, rect.height * TargetHeight);
            set => rect = new Rect(value.x / TargetWidth, value.y / TargetHeight, value.width / TargetWidth, value.height / TargetHeight);
        }
        public int pixelWidth => Mathf.RoundToInt(pixelRect.width);
        public int pixelHeight => Mathf.RoundToInt(pixelRect.height);

        // Pixel aspect of the camera's rect inside its target (target texture or Screen), unless set.
        public float aspect
        {
            get
            {
                if (m_Aspect > 0f) return m_Aspect;
                Rect r = pixelRect;
                return r.height > 0f ? r.width / r.height : 1f;
            }
            set => m_Aspect = value;
        }
        public void ResetAspect() { m_Aspect = -1f; }

        public Matrix4x4 projectionMatrix
        {
            get
            {
                if (m_Projection.HasValue) return m_Projection.Value;
                if (orthographic)
                {
                    float h = orthographicSize, w = orthographicSize * aspect;
                    return Matrix4x4.Ortho(-w, w, -h, h, nearClipPlane, farClipPlane);
                }
                return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
            }
            set => m_Projection = value;
        }
        public void ResetProjectionMatrix() { m_Projection = null; }

        // World to view space (OpenGL convention: view space looks down -Z), scale of the transform ignored as Unity does.
        public Matrix4x4 worldToCameraMatrix => Matrix4x4.Scale(new Vector3(1f, 1f, -1f)) * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse;
        public Matrix4x4 cameraToWorldMatrix => worldToCameraMatrix.inverse;

        // Nothing is drawn by the stand-in; rendering clears the target to the background colour as an empty scene would.
        public void Render()
        {
            if (targetTexture != null && (clearFlags == CameraClearFlags.SolidColor || clearFlags == CameraClearFlags.Skybox))
                targetTexture.Fill(backgroundColor);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 view = worldToCameraMatrix.MultiplyPoint3x4(position);
            Vector4 clip = projectionMatrix * new Vector4(view.x, view.y, view.z, 1f);
            float w = clip.w != 0f ? clip.w : 1e-12f;
            return new Vector3((clip.x / w + 1f) * 0.5f, (clip.y / w + 1f) * 0.5f, -view.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position) => ViewportToScreenPoint(WorldToViewportPoint(position));

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3(r.width != 0f ? (position.x - r.x) / r.width : 0f, r.height != 0f ? (position.y - r.y) / r.height : 0f, position.z);
        }

        // z is the distance in front of the camera along its forward axis.
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            UnprojectViewport(position, out Vector3 near, out Vector3 far);
            Vector3 forward = transform.rotation * Vector3.forward;
            Vector3 camPos = transform.position;
            Vector3 dir = far - near;
            float along = Vector3.Dot(dir, forward);
            if (Mathf.Abs(along) < 1e-12f) return near;
            float t = (position.z - Vector3.Dot(near - camPos, forward)) / along;
            return near + dir * t;
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) => ViewportToWorldPoint(ScreenToViewportPoint(position));

        // The ray starts on the near plane and runs through the given point.
        public Ray ViewportPointToRay(Vector3 position)
        {
            UnprojectViewport(position, out Vector3 near, out Vector3 far);
            return new Ray(near, far - near);
        }

        public Ray ScreenPointToRay(Vector3 position) => ViewportPointToRay(ScreenToViewportPoint(position));

        private void UnprojectViewport(Vector3 viewport, out Vector3 nearWorld, out Vector3 farWorld)
        {
            Matrix4x4 inv = (projectionMatrix * worldToCameraMatrix).inverse;
            float nx = viewport.x * 2f - 1f, ny = viewport.y * 2f - 1f;
            nearWorld = inv.MultiplyPoint(new Vector3(nx, ny, -1f));
            farWorld = inv.MultiplyPoint(new Vector3(nx, ny, 1f));
        }
    }
}
