// Stand-in for Unity's asset types: Material, Sprite, Texture, Texture2D, AudioClip, TextAsset.
// The art and sound are missing: these are blank placeholders; TextAsset carries the text of a data file.

namespace UnityEngine
{
    public class Material : Object
    {
        public void SetColor(string name, Color value) { }
        public void SetFloat(string name, float value) { }
        public void SetTexture(string name, Texture value) { }
    }

    public class Sprite : Object { }

    public class Texture : Object { }

    public class Texture2D : Texture { }

    public class AudioClip : Object { }

    public class TextAsset : Object
    {
        private readonly string content;

        public TextAsset() : this("") { }

        internal TextAsset(string text)
        {
            content = text;
        }

        public string text { get { return content; } }
    }
}
