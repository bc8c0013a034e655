// Stand-in for the scenes and prefabs, which are not written: when a component is added, its null public
// and [SerializeField] fields of engine types are filled as the scene or prefab would have set them.
// A GameObject field gets a new child named after the field; a component field a new child carrying that
// component; arrays and lists get ArrayCount children (AssetArrayCount placeholders for sprites etc.).
// The scene controller and the components in its own fields are shared: any other field whose (game) type
// fits one of them gets that same instance. A scene controller type is never made by filling (it exists
// only as its own scene's root). Components made by filling are filled in turn, down to MaxDepth.
// Instantiate copies the serialized fields the same way Unity does.
// A prefab asked for a missing game component of a base type holds the subclass named after the prefab, less
// "(Clone)" and "Panel", plus "Tip" (textListPanel holds a TextListTip); without one, the type itself.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class FillIn
    {
        internal const int ArrayCount = 24;
        internal const int AssetArrayCount = 128;   // a fleet's 4 facings in each of the data's 32 colour styles (FleetModelController)
        internal const int MaxDepth = 4;

        internal static readonly List<Component> shared = new List<Component>();
        private static int current = -1;
        private static readonly Assembly engine = typeof(Object).Assembly;
        private static readonly Dictionary<Type, FieldInfo[]> fillable = new Dictionary<Type, FieldInfo[]>();
        private static readonly Dictionary<Type, FieldInfo[]> allFields = new Dictionary<Type, FieldInfo[]>();
        private static readonly Dictionary<Type, Type[]> subclasses = new Dictionary<Type, Type[]>();

        internal static void BuildScene(GameObject root, Type controllerType)
        {
            Runtime.BeginBatch();
            try
            {
                Component controller = Runtime.AddComponent(root, controllerType, false);
                shared.Add(controller);
                var level = new List<Component>();
                foreach (FieldInfo f in Fillable(controllerType))
                {
                    Type t = f.FieldType;
                    if (f.GetValue(controller) != null || !IsGameComponent(t) || !Runtime.CanAdd(t)) continue;
                    Component c = Runtime.AddComponent(Child(f.Name, root.transform), t, false);
                    shared.Add(c);
                    f.SetValue(controller, c);
                    level.Add(c);
                }
                FillAt(controller, 0);
                foreach (Component c in level) FillAt(c, 1);
            }
            finally
            {
                Runtime.EndBatch();
            }
        }

        internal static void Fill(Component c)
        {
            FillAt(c, current + 1);
        }

        private static void FillAt(Component c, int depth)
        {
            if (depth > MaxDepth) return;
            FieldInfo[] fields = Fillable(c.GetType());
            if (fields.Length == 0) return;
            int saved = current;
            current = depth;
            try
            {
                foreach (FieldInfo f in fields)
                {
                    if (f.GetValue(c) != null || f.FieldType == c.GetType()) continue;   // a link to another of its kind is set at run time (Troop.launchTroop)
                    object v = Make(f.FieldType, f.Name, c.transform, true);
                    if (v != null) f.SetValue(c, v);
                }
            }
            finally
            {
                current = saved;
            }
        }

        private static object Make(Type t, string name, Transform parent, bool single)
        {
            if (t == typeof(GameObject)) return Child(name, parent);
            if (typeof(Component).IsAssignableFrom(t))
            {
                if (single && IsGameComponent(t))
                {
                    Component s = Shared(t);
                    if (s != null) return s;
                }
                if (typeof(Transform).IsAssignableFrom(t)) return Child(name, parent).transform;
                if (!Runtime.CanAdd(t) || Runtime.scenes.ContainsValue(t)) return null;
                return Runtime.AddComponent(Child(name, parent), t, true);
            }
            if (IsAsset(t))
            {
                Object a = (Object)Activator.CreateInstance(t, true);
                a.name = name;
                return a;
            }
            Type e = ElementType(t);
            if (e == null) return null;
            int n = IsAsset(e) ? AssetArrayCount : ArrayCount;
            if (t.IsArray)
            {
                Array arr = Array.CreateInstance(e, n);
                for (int i = 0; i < n; i++) arr.SetValue(Make(e, name + "[" + i + "]", parent, false), i);
                return arr;
            }
            IList list = (IList)Activator.CreateInstance(t);
            for (int i = 0; i < n; i++) list.Add(Make(e, name + "[" + i + "]", parent, false));
            return list;
        }

        private static GameObject Child(string name, Transform parent)
        {
            GameObject go = new GameObject(name, true);
            go.transform.parentTransform = parent;
            parent.children.Add(go.transform);
            go.isTemplate = parent.go.isTemplate;
            return go;
        }

        // The scene controller's object may have carried the components its fields name (the code asks
        // owner.GetComponent<StartUILanguage>() for owner.UILanguage): there, GetComponent gives the shared one.
        internal static Component SharedOnController(GameObject go, Type t)
        {
            if (shared.Count == 0 || shared[0].go != go || !IsGameComponent(t)) return null;
            return Shared(t);
        }

        private static Component Shared(Type t)
        {
            foreach (Component s in shared)
                if (!s.destroyed && t.IsInstanceOfType(s)) return s;
            return null;
        }

        internal static Type PrefabClass(GameObject go, Type t)
        {
            if (!IsGameComponent(t)) return t;
            if (!subclasses.TryGetValue(t, out Type[] subs))
                subclasses[t] = subs = Array.FindAll(t.Assembly.GetTypes(), s => s.IsSubclassOf(t));
            string name = go.name.Replace("(Clone)", "").Replace("Panel", "") + "Tip";
            return Array.Find(subs, s => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase)) ?? t;
        }

        private static bool IsGameComponent(Type t)
        {
            return typeof(Component).IsAssignableFrom(t) && t.Assembly != engine;
        }

        private static bool IsAsset(Type t)
        {
            return typeof(Object).IsAssignableFrom(t) && !typeof(Component).IsAssignableFrom(t)
                && t != typeof(GameObject) && t != typeof(TextAsset) && t != typeof(Object) && !t.IsAbstract;
        }

        private static bool IsFillable(Type t)
        {
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t) || IsAsset(t)) return true;
            Type e = ElementType(t);
            return e != null && (e == typeof(GameObject) || typeof(Component).IsAssignableFrom(e) || IsAsset(e));
        }

        private static Type ElementType(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 ? t.GetElementType() : null;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return t.GetGenericArguments()[0];
            return null;
        }

        // The fields a scene or prefab would set: public or [SerializeField], not [HideInInspector] or
        // [NonSerialized], not static or readonly, declared by the game's classes.
        private static IEnumerable<FieldInfo> Serialized(Type type)
        {
            for (Type t = type; t != null && t.Assembly != engine; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    yield return f;
                }
        }

        private static FieldInfo[] Fillable(Type type)
        {
            if (fillable.TryGetValue(type, out FieldInfo[] fields)) return fields;
            var list = new List<FieldInfo>();
            foreach (FieldInfo f in Serialized(type))
                if (IsFillable(f.FieldType) && !f.IsDefined(typeof(HideInInspector), false)) list.Add(f);
            fields = list.ToArray();
            fillable[type] = fields;
            return fields;
        }

        // ---- Instantiate: copy the fields of one component onto its copy

        internal static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            Type type = from.GetType();
            if (from is Behaviour b) ((Behaviour)to).enabledField = b.enabledField;
            if (type.Assembly == engine)
            {
                foreach (FieldInfo f in AllFields(type))
                {
                    object v = f.GetValue(from);
                    if (v is Events.UnityEventBase) v = Activator.CreateInstance(v.GetType());
                    else if (f.FieldType != typeof(Material)) v = Remap(v, map);
                    f.SetValue(to, v);
                }
                return;
            }
            foreach (FieldInfo f in Serialized(type)) f.SetValue(to, Remap(f.GetValue(from), map));
        }

        private static FieldInfo[] AllFields(Type type)
        {
            if (allFields.TryGetValue(type, out FieldInfo[] fields)) return fields;
            var list = new List<FieldInfo>();
            for (Type t = type; t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && t != typeof(MonoBehaviour) && t != typeof(Behaviour)) list.Add(f);
            fields = list.ToArray();
            allFields[type] = fields;
            return fields;
        }

        private static object Remap(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (map.TryGetValue(v, out object copy)) return copy;
            if (v is Array a && a.Rank == 1)
            {
                Array c = (Array)a.Clone();
                for (int i = 0; i < c.Length; i++)
                {
                    object x = c.GetValue(i);
                    if (x != null && map.TryGetValue(x, out object y)) c.SetValue(y, i);
                }
                return c;
            }
            Type t = v.GetType();
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList src = (IList)v;
                IList c = (IList)Activator.CreateInstance(t);
                foreach (object x in src) c.Add(x != null && map.TryGetValue(x, out object y) ? y : x);
                return c;
            }
            // Any other reference, such as a plain [Serializable] class instance or a Dictionary,
            // is shared by the original and the copy, unlike Unity, whose Instantiate gives the
            // copy its own serialized instance and leaves fields it cannot serialize at their
            // initial value.
            return v;
        }
    }
}
