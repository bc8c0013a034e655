// Stand-in for UnityEngine.Resources. Prefab paths give a blank template GameObject (not in the scene)
// named after the last path segment (a hover tip's has the tag "tip", by which HoverTipController removes it);
// sprites, clips, materials and textures are blank placeholders;
// TextAsset reads <AppContext.BaseDirectory>/Resources/<path>.txt|.csv|.bytes, null when there is none.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        // Enough for the literal indexes the code uses on sprite sheets (fogSprite[46]).
        public const int LoadAllCount = 48;

        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            return Load(path, typeof(GameObject));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            T[] all = new T[LoadAllCount];
            for (int i = 0; i < all.Length; i++)
                all[i] = (T)Load(path + "_" + i, typeof(T));
            return all;
        }

        private static Object Load(string path, Type type)
        {
            string key = type.Name + ":" + path;
            if (cache.TryGetValue(key, out Object found) && found) return found;
            Object made = Make(path, type);
            if (made != null) cache[key] = made;
            return made;
        }

        private static Object Make(string path, Type type)
        {
            string last = path.Substring(path.LastIndexOf('/') + 1);
            if (type == typeof(GameObject) || type == typeof(Object))
                return new GameObject(last, true) { tag = path.Contains("/HoverTips/") ? "tip" : "Untagged" };
            if (type == typeof(TextAsset))
            {
                foreach (string ext in new[] { ".txt", ".csv", ".bytes" })
                {
                    string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                    if (File.Exists(file)) return new TextAsset(File.ReadAllText(file)) { name = last };
                }
                return null;
            }
            if (type.IsAbstract) return null;
            if (typeof(Component).IsAssignableFrom(type)) return ((GameObject)Load(path, typeof(GameObject))).GetComponent(type);
            Object blank = (Object)Activator.CreateInstance(type, true);
            blank.name = last;
            return blank;
        }
    }
}
