using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Components.Utilities
{
    /// <summary>
    /// Screen, input, bounds and screenshot helpers.
    /// </summary>
    public static class CommonUtil
    {
        /// <summary>
        /// The canvas is 720 units wide: canvas units per screen pixel.
        /// </summary>
        public static float GetSCreenScale()
        {
            return 720f / Screen.width;
        }

        /// <summary>
        /// The first touch while there is one, else the mouse.
        /// </summary>
        public static Vector2 GetInputPosition()
        {
            if (Input.touchCount > 0)
            {
                return Input.GetTouch(0).position;
            }
            return Input.mousePosition;
        }

        /// <summary>
        /// The world bounds of the object's renderers and its children's; an empty box at its
        /// position when it has none.
        /// </summary>
        public static Bounds GetBounds(GameObject obj)
        {
            Renderer[] renderers = obj.GetComponentsInChildren<Renderer>();
            if (renderers.Length == 0)
            {
                return new Bounds(obj.transform.position, Vector3.zero);
            }
            Bounds bounds = renderers[0].bounds;
            for (int i = 1; i < renderers.Length; i++)
            {
                bounds.Encapsulate(renderers[i].bounds);
            }
            return bounds;
        }

        /// <summary>
        /// The 8 corners of the bounds.
        /// </summary>
        public static Vector3[] GetVertexPositions(Bounds bounds)
        {
            Vector3 min = bounds.min;
            Vector3 max = bounds.max;
            return new Vector3[] {
                new Vector3(min.x, min.y, min.z), new Vector3(max.x, min.y, min.z),
                new Vector3(min.x, max.y, min.z), new Vector3(max.x, max.y, min.z),
                new Vector3(min.x, min.y, max.z), new Vector3(max.x, min.y, max.z),
                new Vector3(min.x, max.y, max.z), new Vector3(max.x, max.y, max.z)
            };
        }

        /// <summary>
        /// The screen rectangle around the points as the camera projects them.
        /// </summary>
        public static Rect GetRect(Camera camera, Vector3[] points)
        {
            Vector2 min = new Vector2(float.MaxValue, float.MaxValue);
            Vector2 max = new Vector2(float.MinValue, float.MinValue);
            foreach (Vector3 point in points)
            {
                Vector3 screen = camera.WorldToScreenPoint(point);
                min = Vector2.Min(min, screen);
                max = Vector2.Max(max, screen);
            }
            return Rect.MinMaxRect(min.x, min.y, max.x, max.y);
        }

        /// <summary>
        /// The objects hit by a ray from the camera on cameraObj through the screen point, nearest first.
        /// </summary>
        public static List<GameObject> GetOverGameObject(GameObject cameraObj, Vector2 position)
        {
            Ray ray = cameraObj.GetComponent<Camera>().ScreenPointToRay(position);
            RaycastHit[] hits = Physics.RaycastAll(ray);
            Array.Sort(hits, (a, b) => a.distance.CompareTo(b.distance));
            List<GameObject> objects = new List<GameObject>();
            foreach (RaycastHit hit in hits)
            {
                objects.Add(hit.collider.gameObject);
            }
            return objects;
        }

        /// <summary>
        /// Reads rect of the screen at the end of the frame, writes it as a JPG to path and calls back
        /// with the path.
        /// </summary>
        public static IEnumerator DownloadScreenShot(Rect rect, string path, Action<string> callback = null)
        {
            yield return new WaitForEndOfFrame();
            Texture2D texture = ReadPixels(rect);
            File.WriteAllBytes(path, texture.EncodeToJPG());
            UnityEngine.Object.Destroy(texture);
            callback?.Invoke(path);
        }

        /// <summary>
        /// Renders the view of the camera on cameraObj into a picture of rect's size, writes it as a
        /// JPG to path and calls back with the path.
        /// </summary>
        public static IEnumerator DownloadScreenShot(Component cameraObj, Rect rect, string path, Action<string> callback = null)
        {
            yield return new WaitForEndOfFrame();
            Camera camera = cameraObj.GetComponent<Camera>();
            RenderTexture renderTexture = new RenderTexture((int)rect.width, (int)rect.height, 24);
            RenderTexture target = camera.targetTexture;
            camera.targetTexture = renderTexture;
            camera.Render();
            RenderTexture.active = renderTexture;
            Texture2D texture = ReadPixels(new Rect(0, 0, rect.width, rect.height));
            RenderTexture.active = null;
            camera.targetTexture = target;
            UnityEngine.Object.Destroy(renderTexture);
            File.WriteAllBytes(path, texture.EncodeToJPG());
            UnityEngine.Object.Destroy(texture);
            callback?.Invoke(path);
        }

        /// <summary>
        /// Reads rect of the screen at the end of the frame and calls back with the texture.
        /// </summary>
        public static IEnumerator CaptureByRect(Rect rect, string path, Action<Texture2D> callback)
        {
            yield return new WaitForEndOfFrame();
            callback?.Invoke(ReadPixels(rect));
        }

        /// <summary>
        /// Writes the texture as a JPG to path and calls back with the path.
        /// </summary>
        public static IEnumerator WriteToLocalFile(Texture2D texture, string path, Action<string> callback = null)
        {
            yield return null;
            File.WriteAllBytes(path, texture.EncodeToJPG());
            callback?.Invoke(path);
        }

        /// <summary>
        /// A copy of background with texture drawn on it, its bottom-left corner at x, y and its size
        /// divided by scale (screen pixels back to canvas units).
        /// </summary>
        public static Texture2D Combine(Texture2D texture, Texture2D background, int x, int y, float scale = 1f)
        {
            int width = background.width;
            int height = background.height;
            int drawWidth = (int)(texture.width / scale);
            int drawHeight = (int)(texture.height / scale);
            Color[] pixels = background.GetPixels();
            for (int j = 0; j < drawHeight; j++)
            {
                for (int i = 0; i < drawWidth; i++)
                {
                    int px = x + i;
                    int py = y + j;
                    if (px < 0 || py < 0 || px >= width || py >= height)
                    {
                        continue;
                    }
                    pixels[py * width + px] = texture.GetPixelBilinear((i + 0.5f) / drawWidth, (j + 0.5f) / drawHeight);
                }
            }
            Texture2D result = new Texture2D(width, height, TextureFormat.RGB24, false);
            result.SetPixels(pixels);
            result.Apply();
            return result;
        }

        public static Sprite GetSpriteByTexture(Texture2D texture)
        {
            if (texture == null)
            {
                return null;
            }
            return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        }

        /// <summary>
        /// The pixels of rect on the active render target (the screen when none).
        /// </summary>
        private static Texture2D ReadPixels(Rect rect)
        {
            Texture2D texture = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
            texture.ReadPixels(rect, 0, 0);
            texture.Apply();
            return texture;
        }
    }
}
