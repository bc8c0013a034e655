// Stand-in for Unity's rendering side: Camera (orthographic, for ScreenToWorldPoint), Canvas, Animator,
// Renderer/SpriteRenderer, LayerMask. Nothing is drawn; the values are kept for the code that reads them.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        private static Camera cachedMain;

        public float orthographicSize { get; set; } = 5f;

        // The scene's camera tagged MainCamera; one is made if the scene has none.
        public static Camera main
        {
            get
            {
                if (cachedMain != null && cachedMain.isActiveAndEnabled && cachedMain.CompareTag("MainCamera")) return cachedMain;
                cachedMain = Runtime.FindMainCamera();
                return cachedMain;
            }
        }

        internal static void Forget()
        {
            cachedMain = null;
        }

        /// <summary>
        /// Rotation, viewport and perspective are ignored here, unlike in Unity; for example, size
        /// 5 on a 1080-pixel-high screen maps 108 pixels to 1 unit.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unitsPerPixel = 2f * orthographicSize / Screen.height;
            Vector3 c = transform.position;
            return new Vector3(c.x + (position.x - Screen.width / 2f) * unitsPerPixel,
                c.y + (position.y - Screen.height / 2f) * unitsPerPixel,
                c.z + position.z);
        }
    }

    public class Canvas : Behaviour
    {
        public bool overrideSorting { get; set; }
        public int sortingOrder { get; set; }
        public Camera worldCamera { get; set; }
    }

    public class Animator : Behaviour
    {
        /// <summary>
        /// The body is empty, whereas Unity starts the named state.
        /// </summary>
        public void Play(string stateName) { }
    }

    public class Renderer : Component
    {
        private Material ownMaterial;

        public bool enabled { get; set; } = true;

        public int sortingOrder { get; set; }

        public Material material
        {
            get { return ownMaterial ?? (ownMaterial = new Material { name = name }); }
            set { ownMaterial = value; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public static class LayerMask
    {
        private static readonly List<string> layers = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        public static int NameToLayer(string layerName)
        {
            // An unknown name is added as a new layer here, whereas Unity returns -1.
            int i = layers.IndexOf(layerName);
            if (i >= 0) return i;
            layers.Add(layerName);
            return layers.Count - 1;
        }
    }
}
