// Part of the engine stand-in: Camera (perspective projection from its transform; renders nothing).
using System;

namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1, SolidColor = 2
    }
    public enum CameraType
    {
        Game = 1, Preview = 4
    }
    [Flags]
    public enum DepthTextureMode
    {
        None = 0, Depth = 1
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float orthographicSize = 5f;
        public Color backgroundColor = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0.019607844f);
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public CameraType cameraType = CameraType.Game;
        public DepthTextureMode depthTextureMode;
        public int cullingMask = -1;
        public RenderTexture targetTexture;

        static Camera s_Main;

        /// <summary>The first enabled camera tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                if (s_Main != null && s_Main.isActiveAndEnabled && s_Main.CompareTag("MainCamera")) return s_Main;
                s_Main = null;
                foreach (Camera c in FindObjectsOfType<Camera>())
                {
                    if (c.isActiveAndEnabled && c.CompareTag("MainCamera"))
                    {
                        s_Main = c;
                        break;
                    }
                }
                return s_Main;
            }
        }

        public int pixelWidth => targetTexture != null ? targetTexture.width : Screen.width;
        public int pixelHeight => targetTexture != null ? targetTexture.height : Screen.height;
        public float aspect => pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f;

        /// <summary>Renders nothing; a target texture is left cleared to the background colour.</summary>
        public void Render()
        {
            if (targetTexture != null) targetTexture.m_Fill = backgroundColor;
        }
        public void RenderDontRestore() => Render();

        // Camera space: x right, y up, z forward (the depth).
        Vector3 ToCamera(Vector3 world) => Quaternion.Inverse(transform.rotation) * (world - transform.position);
        Vector3 ToWorld(Vector3 local) => transform.position + transform.rotation * local;
        float Focal => 1f / (float)Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f);

        /// <summary>Screen pixels (origin bottom-left); z is the depth in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 c = ToCamera(position);
            float z = Math.Abs(c.z) < 1e-7f ? 1e-7f : c.z;
            float nx = c.x * Focal / aspect / z, ny = c.y * Focal / z;
            return new Vector3((nx + 1) * 0.5f * pixelWidth, (ny + 1) * 0.5f * pixelHeight, c.z);
        }

        /// <summary>The world point at the screen point, position.z units in front of the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float nx = position.x / pixelWidth * 2 - 1, ny = position.y / pixelHeight * 2 - 1;
            return ToWorld(new Vector3(nx * aspect * position.z / Focal, ny * position.z / Focal, position.z));
        }

        /// <summary>A ray from the near plane through the screen point.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            return new Ray(origin, origin - transform.position);
        }
    }
}
