// Stand-in for UnityEngine.Camera: perspective/orthographic projection through the transform over the
// full Screen; nothing is rendered.
namespace UnityEngine
{
    public partial class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public float depth;
        public int cullingMask = -1;
        public DepthTextureMode depthTextureMode;
        float m_Aspect = -1f;

        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
        public float aspect { get => m_Aspect > 0f ? m_Aspect : (float)pixelWidth / pixelHeight; set => m_Aspect = value; }

        // First enabled camera tagged MainCamera, else the first enabled camera.
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (Camera c in FindObjectsOfType(typeof(Camera)))
                {
                    if (!c.enabled) continue;
                    if (c.CompareTag("MainCamera")) return c;
                    if (first == null) first = c;
                }
                return first;
            }
        }
        public static Camera mainCamera => main;

        // Camera space looks down -z, as in OpenGL.
        public Matrix4x4 worldToCameraMatrix => Matrix4x4.Scale(new Vector3(1, 1, -1)) * transform.worldToLocalMatrix;
        public Matrix4x4 projectionMatrix => orthographic
            ? Matrix4x4.Ortho(-orthographicSize * aspect, orthographicSize * aspect, -orthographicSize, orthographicSize, nearClipPlane, farClipPlane)
            : Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);

        // Screen pixels (x, y) and z = depth in world units in front of the camera.
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = worldToCameraMatrix.MultiplyPoint3x4(p);
            Vector4 clip = projectionMatrix * new Vector4(c.x, c.y, c.z, 1f);
            float w = clip.w == 0f ? 1e-6f : clip.w;
            return new Vector3((clip.x / w + 1f) * 0.5f * pixelWidth, (clip.y / w + 1f) * 0.5f * pixelHeight, -c.z);
        }

        // Ray from the near plane through the screen point.
        public Ray ScreenPointToRay(Vector3 sp)
        {
            float nx = 2f * sp.x / pixelWidth - 1f, ny = 2f * sp.y / pixelHeight - 1f;
            Quaternion rot = transform.rotation;
            Vector3 pos = transform.position;
            if (orthographic)
                return new Ray(pos + rot * new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, nearClipPlane), rot * Vector3.forward);
            float th = Mathf.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f);
            Vector3 local = new Vector3(nx * th * aspect, ny * th, 1f);
            return new Ray(pos + rot * (local * nearClipPlane), rot * local);
        }

    }
}
