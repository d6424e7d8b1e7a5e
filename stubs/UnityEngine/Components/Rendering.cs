// Stand-in for Unity's renderers, cameras and canvases (Renderer, SpriteRenderer, MeshRenderer,
// TextMesh, Camera, Canvas, CanvasGroup, CanvasRenderer, RectTransformUtility): holders of their
// state. Nothing is drawn. A camera maps points as an orthographic camera looking down +z with no
// rotation, over its viewport rect of the screen (Screen.width x Screen.height pixels).
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material material { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class TextMesh : Component
    {
        public Color color { get; set; } = Color.white;
    }

    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;
        // The viewport rect, in fractions of the screen.
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        // The first enabled camera tagged MainCamera, else the first enabled camera.
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (var cam in FindObjectsOfType<Camera>())
                {
                    if (!cam.isActiveAndEnabled) continue;
                    if (cam.CompareTag("MainCamera")) return cam;
                    if (first == null) first = cam;
                }
                return first;
            }
        }

        private float PixelWidth { get { return rect.width * Screen.width; } }
        private float PixelHeight { get { return rect.height * Screen.height; } }
        private float HalfHeight { get { return orthographicSize; } }
        private float HalfWidth { get { return orthographicSize * PixelWidth / PixelHeight; } }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            return new Vector3((position.x - c.x) / (2f * HalfWidth) + 0.5f, (position.y - c.y) / (2f * HalfHeight) + 0.5f, position.z - c.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(rect.x * Screen.width + v.x * PixelWidth, rect.y * Screen.height + v.y * PixelHeight, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            float vx = (position.x - rect.x * Screen.width) / PixelWidth;
            float vy = (position.y - rect.y * Screen.height) / PixelHeight;
            return new Vector3(c.x + (vx - 0.5f) * 2f * HalfWidth, c.y + (vy - 0.5f) * 2f * HalfHeight, c.z + position.z);
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
        public bool overrideSorting { get; set; }
        public Camera worldCamera { get; set; }
    }

    public class CanvasGroup : Behaviour
    {
        private float m_Alpha = 1f;

        public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    // Holds the alpha that Graphic.CrossFadeAlpha fades (SetAlpha sets it at once); read back with GetAlpha.
    public class CanvasRenderer : Component
    {
        private float from = 1f, to = 1f, start, duration;
        private bool unscaled;

        private float Now { get { return unscaled ? Time.unscaledTime : Time.time; } }

        public float GetAlpha()
        {
            if (duration <= 0f) return to;
            float t = Mathf.Clamp01((Now - start) / duration);
            return Mathf.Lerp(from, to, t);
        }

        public void SetAlpha(float alpha)
        {
            to = alpha;
            duration = 0f;
        }

        internal void FadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            from = GetAlpha();
            unscaled = ignoreTimeScale;
            start = Now;
            to = alpha;
            this.duration = duration;
        }
    }

    public static class RectTransformUtility
    {
        // The world point under screenPoint on the rect's plane (z of the rect); with no camera the
        // screen point is the world point (a screen-space overlay canvas).
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            float z = rect.position.z;
            if (cam == null)
            {
                worldPoint = new Vector3(screenPoint.x, screenPoint.y, z);
                return true;
            }
            worldPoint = cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, z - cam.transform.position.z));
            return true;
        }
    }
}
