// Stand-in for UnityEngine.UI: Graphic/Text/Image, Selectable/Button/InputField, ContentSizeFitter.
// Nothing is drawn; texts, colours, sprites and listeners are kept so the host can show and click them.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        private Material ownMaterial;

        public Color color { get; set; } = Color.white;

        public bool raycastTarget { get; set; } = true;

        public Material material
        {
            get { return ownMaterial ?? (ownMaterial = new Material { name = name }); }
            set { ownMaterial = value; }
        }

        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        private const float LineHeight = 24f;
        private const float CharWidth = 14f;

        public string text { get; set; } = "";

        // Lines of the text, wrapped at the width of the rect, times a line height.
        public float preferredHeight
        {
            get
            {
                if (string.IsNullOrEmpty(text)) return 0f;
                // Characters are a fixed 14 units wide rather than measured from a font as in
                // Unity; a 140-wide rect fits 10 per line, so 11 characters, a newline and 2 more
                // make 3 lines, or 72.
                int perLine = System.Math.Max(1, (int)(rectTransform.sizeDelta.x / CharWidth));
                int lines = 0;
                foreach (string line in text.Split('\n'))
                    lines += System.Math.Max(1, (line.Length + perLine - 1) / perLine);
                return lines * LineHeight;
            }
        }
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }

        public float alphaHitTestMinimumThreshold { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public UnityEvent onClick { get; set; } = new UnityEvent();
    }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }

        public string text { get; set; } = "";

        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
    }

    public class ContentSizeFitter : UIBehaviour
    {
        public void SetLayoutVertical()
        {
            // The height is always fitted to a Text here, whereas Unity does this only when
            // verticalFit asks for it.
            Text t = gameObject.Existing<Text>();
            if (t == null) return;
            RectTransform r = (RectTransform)transform;
            r.sizeDelta = new Vector2(r.sizeDelta.x, t.preferredHeight);
        }
    }
}
