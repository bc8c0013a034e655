// Stand-in for UnityEngine.GameObject: a named node with a Transform, components and an active flag.
// GetComponent of a missing non-abstract component adds one (the prefab that would have held it is missing);
// on the scene controller's object it first gives the shared component of that type; a prefab's is the
// class it holds (see FillIn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true;
        internal bool isTemplate;
        private readonly Transform ownTransform;

        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool template)
        {
            this.name = name;
            isTemplate = template;
            // Every object gets a RectTransform here, while Unity's new GameObject(name) gets a
            // plain Transform.
            ownTransform = new RectTransform();
            ownTransform.go = this;
            components.Add(ownTransform);
            if (!template) Runtime.roots.Add(this);
        }

        public Transform transform { get { return ownTransform; } }

        public GameObject gameObject { get { return this; } }

        public int layer { get; set; }

        internal string tag = "Untagged";

        public bool activeSelf { get { return activeSelfField; } }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !activeSelfField) return false;
                Transform p = ownTransform.parentTransform;
                return p == null ? !isTemplate : p.go.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            Runtime.SetActive(this, value);
        }

        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)Runtime.AddComponent(this, typeof(T), true);
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            Component found = Existing(type);
            if (found != null || destroyed) return found;
            found = FillIn.SharedOnController(this, type);
            if (found != null || !Runtime.CanAdd(type)) return found;
            return Runtime.AddComponent(this, FillIn.PrefabClass(this, type), true);
        }

        public T GetComponentInChildren<T>()
        {
            // This search also finds components on inactive children, unlike Unity's
            // GetComponentInChildren, which skips inactive objects by default; when nothing is
            // found, the component is added to this object itself.
            Component found = ExistingInChildren(typeof(T));
            if (found == null && !destroyed && Runtime.CanAdd(typeof(T))) found = Runtime.AddComponent(this, typeof(T), true);
            return (T)(object)found;
        }

        internal Component Existing(Type type)
        {
            for (int i = 0; i < components.Count; i++)
            {
                Component c = components[i];
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        internal T Existing<T>() where T : Component
        {
            return (T)Existing(typeof(T));
        }

        internal Component ExistingInChildren(Type type)
        {
            Component found = Existing(type);
            if (found != null) return found;
            foreach (Transform child in ownTransform.children)
            {
                found = child.go.ExistingInChildren(type);
                if (found != null) return found;
            }
            return null;
        }

        public static GameObject Find(string name)
        {
            return Runtime.Find(name);
        }
    }
}
