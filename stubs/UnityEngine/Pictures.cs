// Stand-in for the game engine's pictures (UnityEngine): textures, sprites, materials, renderers and the camera, kept as data without drawing.
namespace UnityEngine
{
    public class Texture2D : Object
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public int width { get; private set; }

        public int height { get; private set; }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { name = texture.name, texture = texture, rect = rect };
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Vector2 mainTextureScale = Vector2.one;
        internal Renderer owner;

        internal Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            mainTextureScale = source.mainTextureScale;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        private Material mat;

        // The renderer's own material: made, or copied from the one it shares with its original, when first asked for.
        public Material material
        {
            get
            {
                if (mat == null || mat.owner != this)
                {
                    mat = mat == null ? new Material() : new Material(mat);
                    mat.owner = this;
                }
                return mat;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    // An orthographic camera looking at its own x and y.
    public sealed class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        // The camera on the object tagged MainCamera.
        public static Camera main
        {
            get
            {
                GameObject go = GameObject.FindWithTag("MainCamera");
                return go == null ? null : go.GetComponent<Camera>();
            }
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            float pixelsPerUnit = Screen.height / (2f * orthographicSize);
            return new Vector3((position.x - c.x) * pixelsPerUnit + Screen.width / 2f,
                (position.y - c.y) * pixelsPerUnit + Screen.height / 2f, position.z - c.z);
        }
    }

    // The UI is laid out in screen pixels: a RectTransform's world position is a point on the screen.
    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            Vector3 p = cam == null ? worldPoint : cam.WorldToScreenPoint(worldPoint);
            return new Vector2(p.x, p.y);
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
        {
            Vector3 p = rect.position;
            Vector3 s = rect.lossyScale;
            Rect r = rect.rect;
            float x = (screenPoint.x - p.x) / s.x;
            float y = (screenPoint.y - p.y) / s.y;
            return x >= r.xMin && x <= r.xMax && y >= r.yMin && y <= r.yMax;
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; private set; }
    }
}
