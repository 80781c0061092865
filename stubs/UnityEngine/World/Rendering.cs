// Stand-in for UnityEngine's Camera, Renderer, MeshRenderer, SpriteRenderer, Material, Shader, Sprite, Texture,
// Texture2D and RenderTexture (engine not available here): state only, nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A camera's settings, Camera.main and screen-to-world rays by pinhole maths. Render draws nothing.
    /// </summary>
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public RenderTexture targetTexture { get; set; }

        /// <summary>
        /// The first enabled camera on an active object tagged "MainCamera", else the first such camera.
        /// </summary>
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (GameObject root in Engine.RootObjects)
                {
                    foreach (Camera cam in root.GetComponentsInChildren<Camera>())
                    {
                        if (!cam.enabled || !cam.gameObject.activeInHierarchy)
                        {
                            continue;
                        }
                        if (cam.gameObject.CompareTag("MainCamera"))
                        {
                            return cam;
                        }
                        if (first == null)
                        {
                            first = cam;
                        }
                    }
                }
                return first;
            }
        }

        /// <summary>
        /// Width over height of the camera's part of the screen.
        /// </summary>
        public float aspect
        {
            get { return Screen.width * rect.width / (Screen.height * rect.height); }
        }

        public void Render()
        {
        }

        /// <summary>
        /// The ray from the camera through a pixel of its viewport.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            float nx = (position.x - rect.x * Screen.width) / (rect.width * Screen.width) * 2f - 1f;
            float ny = (position.y - rect.y * Screen.height) / (rect.height * Screen.height) * 2f - 1f;
            Transform t = transform;
            float tan = (float)System.Math.Tan(fieldOfView * 0.5f * System.Math.PI / 180.0);
            return new Ray(t.position, t.forward + t.right * (nx * tan * aspect) + t.up * (ny * tan));
        }
    }

    /// <summary>
    /// Holds the material; material and sharedMaterial are the same one here (nothing tells a copy apart).
    /// </summary>
    public class Renderer : Component
    {
        public Material sharedMaterial { get; set; }

        public Material material
        {
            get { return sharedMaterial; }
            set { sharedMaterial = value; }
        }
    }

    /// <summary>
    /// A renderer of a mesh; nothing beyond Renderer.
    /// </summary>
    public class MeshRenderer : Renderer
    {
    }

    /// <summary>
    /// A renderer of a sprite with a tint colour.
    /// </summary>
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    /// <summary>
    /// A shader known by name; Find returns the same object for the same name.
    /// </summary>
    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> Known = new Dictionary<string, Shader>();

        public static Shader Find(string name)
        {
            Shader shader;
            if (!Known.TryGetValue(name, out shader))
            {
                shader = new Shader();
                shader.name = name;
                Known[name] = shader;
            }
            return shader;
        }
    }

    /// <summary>
    /// A material: its shader and name.
    /// </summary>
    public class Material : Object
    {
        public Shader shader { get; set; }

        public Material(Shader shader)
        {
            this.shader = shader;
        }
    }

    /// <summary>
    /// Image size and name; no pixels are kept.
    /// </summary>
    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    /// <summary>
    /// A texture of the given size.
    /// </summary>
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    /// <summary>
    /// A render target of the given size and depth-buffer bits.
    /// </summary>
    public class RenderTexture : Texture
    {
        public int depth { get; set; }

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
        }
    }

    /// <summary>
    /// A region of a texture.
    /// </summary>
    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            Sprite sprite = new Sprite();
            sprite.texture = texture;
            sprite.rect = rect;
            return sprite;
        }
    }
}
