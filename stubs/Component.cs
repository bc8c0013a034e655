// Stand-in for UnityEngine.Component and UnityEngine.Behaviour: what is attached to a GameObject,
// and the part of it that can be enabled or disabled.

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject { get { return go; } }

        public Transform transform { get { return go.transform; } }

        /// <summary>
        /// A component without a GameObject keeps a name of its own here; in Unity, every component
        /// shares its GameObject's name.
        /// </summary>
        public override string name
        {
            get { return go != null ? go.name : base.name; }
            set { if (go != null) go.name = value; else base.name = value; }
        }

        public bool CompareTag(string tag)
        {
            return go.CompareTag(tag);
        }

        public T GetComponent<T>()
        {
            return go.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return go.GetComponentInChildren<T>();
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledField = true;

        public bool enabled
        {
            get { return enabledField; }
            set { Runtime.SetEnabled(this, value); }
        }

        public bool isActiveAndEnabled
        {
            get { return enabledField && go != null && go.activeInHierarchy; }
        }
    }
}
