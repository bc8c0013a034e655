// Stand-in for Unity's player loop: the scene's objects, component lifecycle (Awake, OnEnable, Start,
// Update, OnDisable, OnDestroy, called by name through reflection), coroutines, frames on a virtual
// clock, Instantiate/Destroy, and scene loading. Engine (the host's API) drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    internal static class Runtime
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly Dictionary<string, Type> scenes = new Dictionary<string, Type>();
        internal static readonly Dictionary<string, string> sceneRoots = new Dictionary<string, string>();
        internal static readonly List<Exception> errors = new List<Exception>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly List<Component> pendingAwake = new List<Component>();
        private static int batch;
        internal static int frame;
        internal static bool inFrame;
        internal static bool quitRequested;
        internal static string currentScene;
        private static string pendingScene;

        // ---- lifecycle methods, found by name on the game's classes (private ones of base classes too)

        private sealed class Methods
        {
            /// <summary>
            /// Only these six messages are looked up, so a script's LateUpdate, FixedUpdate or
            /// OnApplicationQuit, which Unity calls, never runs in this stub.
            /// </summary>
            internal MethodInfo awake, onEnable, start, update, onDisable, onDestroy;
        }

        private static readonly Dictionary<Type, Methods> methodCache = new Dictionary<Type, Methods>();

        private static Methods MethodsOf(Type t)
        {
            if (methodCache.TryGetValue(t, out Methods m)) return m;
            m = new Methods
            {
                awake = Find(t, "Awake"),
                onEnable = Find(t, "OnEnable"),
                start = Find(t, "Start"),
                update = Find(t, "Update"),
                onDisable = Find(t, "OnDisable"),
                onDestroy = Find(t, "OnDestroy")
            };
            methodCache[t] = m;
            return m;
        }

        private static MethodInfo Find(Type t, string name)
        {
            for (Type x = t; x != null && x != typeof(MonoBehaviour); x = x.BaseType)
            {
                MethodInfo mi = x.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (mi != null) return mi;
            }
            return null;
        }

        private static object Call(MonoBehaviour mb, MethodInfo mi)
        {
            if (mi == null) return null;
            try
            {
                return mi.Invoke(mb, null);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException ?? e, mb.GetType().Name + "." + mi.Name);
                return null;
            }
        }

        internal static void Report(Exception e, string where)
        {
            errors.Add(e);
            Console.Error.WriteLine("Exception in " + where + ": " + e);
        }

        // ---- components and activation

        internal static bool CanAdd(Type t)
        {
            return typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !typeof(Transform).IsAssignableFrom(t);
        }

        internal static Component AddComponent(GameObject go, Type type, bool fill)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return go.transform;
            // Components named by a [RequireComponent] on the type are not added along with it, as
            // Unity would add them.
            Component c = (Component)Activator.CreateInstance(type, true);
            c.go = go;
            go.components.Add(c);
            Track(c);
            batch++;
            try
            {
                pendingAwake.Add(c);
                if (fill) FillIn.Fill(c);
            }
            finally
            {
                EndBatch();
            }
            return c;
        }

        // Only scripts with a Start or an Update take part in the frame loop.
        private static void Track(Component c)
        {
            if (!(c is MonoBehaviour mb)) return;
            Methods m = MethodsOf(mb.GetType());
            if (m.start != null || m.update != null) behaviours.Add(mb);
        }

        internal static void BeginBatch()
        {
            batch++;
        }

        // At the end of the outermost batch (a component added with its filled-in children, a clone, a
        // scene), the new components get Awake and OnEnable, all fields being set by then.
        internal static void EndBatch()
        {
            if (--batch > 0) return;
            while (pendingAwake.Count > 0)
            {
                Component[] now = pendingAwake.ToArray();
                pendingAwake.Clear();
                foreach (Component c in now)
                    if (c is MonoBehaviour mb && !mb.destroyed && mb.go.activeInHierarchy) Wake(mb);
            }
        }

        private static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, MethodsOf(mb.GetType()).awake);
            }
            if (mb.enabledField && !mb.onEnableCalled && !mb.destroyed && mb.go.activeInHierarchy)
            {
                mb.onEnableCalled = true;
                Call(mb, MethodsOf(mb.GetType()).onEnable);
            }
        }

        private static void Sleep(MonoBehaviour mb)
        {
            StopCoroutines(mb);
            if (!mb.onEnableCalled) return;
            mb.onEnableCalled = false;
            Call(mb, MethodsOf(mb.GetType()).onDisable);
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.activeSelfField == value) return;
            bool was = go.activeInHierarchy;
            go.activeSelfField = value;
            if (go.activeInHierarchy != was) Propagate(go, !was);
        }

        // Calls Awake/OnEnable (or OnDisable) on the subtree whose active state has just changed.
        private static void Propagate(GameObject go, bool nowActive)
        {
            if (go.destroyed || nowActive && !go.activeInHierarchy) return;
            Each(go, nowActive);
        }

        private static void Each(GameObject go, bool nowActive)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed)
                {
                    if (nowActive) Wake(mb);
                    else Sleep(mb);
                }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.go.activeSelfField && !child.go.destroyed) Each(child.go, nowActive);
        }

        internal static void SetEnabled(Behaviour b, bool value)
        {
            if (b.enabledField == value) return;
            b.enabledField = value;
            if (!(b is MonoBehaviour mb) || b.go == null || !b.go.activeInHierarchy) return;
            if (value) Wake(mb);
            else if (mb.onEnableCalled)
            {
                mb.onEnableCalled = false;
                Call(mb, MethodsOf(mb.GetType()).onDisable);
            }
        }

        internal static void SetParent(Transform t, Transform parent, bool worldPositionStays)
        {
            if (t.parentTransform == parent) return;
            for (Transform p = parent; p != null; p = p.parentTransform)
                if (p == t) return;
            GameObject go = t.go;
            bool was = go.activeInHierarchy;
            Vector3 world = t.position;
            if (t.parentTransform != null) t.parentTransform.children.Remove(t);
            else roots.Remove(go);
            t.parentTransform = parent;
            if (parent != null) parent.children.Add(t);
            else if (!go.isTemplate) roots.Add(go);
            if (parent != null && go.isTemplate && !parent.go.isTemplate) go.isTemplate = false;
            // Only the world position is restored here; Unity's SetParent with worldPositionStays
            // also keeps the world rotation and scale.
            if (worldPositionStays) t.position = world;
            if (go.activeInHierarchy != was) Propagate(go, !was);
        }

        // ---- coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (routine == null) return null;
            if (mb.destroyed || !mb.go.activeInHierarchy)
            {
                Debug.LogWarning("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(mb, routine);
            mb.coroutines.Add(co);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        private static void Step(Coroutine co)
        {
            while (!co.stopped)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Report(e, "coroutine of " + co.owner.GetType().Name);
                    Finish(co);
                    return;
                }
                if (co.stopped) return;
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0)
                    {
                        Finish(co);
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                if (y is Coroutine child && (child.done || child == co)) continue;
                co.wait = y;
                co.yieldFrame = frame;
                if (y is WaitForSeconds w) co.resumeTime = Time.time + w.seconds;
                return;
            }
        }

        private static void Finish(Coroutine co)
        {
            co.done = true;
            Remove(co);
            foreach (Coroutine waiting in coroutines.ToArray())
                if (!waiting.stopped && ReferenceEquals(waiting.wait, co)) Resume(waiting);
        }

        private static void Resume(Coroutine co)
        {
            co.wait = null;
            Step(co);
        }

        private static void Remove(Coroutine co)
        {
            coroutines.Remove(co);
            co.owner.coroutines.Remove(co);
        }

        internal static void StopCoroutine(Coroutine co)
        {
            co.stopped = true;
            Remove(co);
        }

        internal static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (Coroutine co in mb.coroutines.ToArray()) StopCoroutine(co);
        }

        private static bool Ready(Coroutine co)
        {
            if (co.stopped || co.done || co.yieldFrame >= frame) return false;
            object w = co.wait;
            if (w is WaitForSeconds) return Time.time >= co.resumeTime - 0.0001f;
            if (w is WaitUntil u)
            {
                try
                {
                    return u.predicate();
                }
                catch (Exception e)
                {
                    Report(e, "WaitUntil of " + co.owner.GetType().Name);
                    StopCoroutine(co);
                    return false;
                }
            }
            if (w is Coroutine) return false;
            // A yielded value of any kind not tested above resumes on the next frame, whereas
            // Unity resumes WaitForEndOfFrame at the end of the same frame and WaitForFixedUpdate
            // after the physics step.
            return true;
        }

        // ---- frames

        internal static void Frame()
        {
            inFrame = true;
            frame++;
            // Time.time comes from the frame count alone, not from measured real time as in Unity:
            // the first frame reads 0, and with a deltaTime of 0.02 frame 51 reads 1.
            Time.time = (frame - 1) * Time.deltaTime;
            Input.BeginFrame();
            try
            {
                MonoBehaviour[] all = behaviours.ToArray();
                foreach (MonoBehaviour mb in all)
                    if (!mb.started && !mb.destroyed && mb.isActiveAndEnabled)
                    {
                        mb.started = true;
                        if (Call(mb, MethodsOf(mb.GetType()).start) is IEnumerator r) StartCoroutine(mb, r);
                    }
                foreach (MonoBehaviour mb in all)
                    if (mb.started && !mb.destroyed && mb.isActiveAndEnabled)
                    {
                        MethodInfo u = MethodsOf(mb.GetType()).update;
                        if (u != null) Call(mb, u);
                    }
                foreach (Coroutine co in coroutines.ToArray())
                    if (Ready(co)) Resume(co);
                while (destroyQueue.Count > 0)
                {
                    Object[] now = destroyQueue.ToArray();
                    destroyQueue.Clear();
                    foreach (Object o in now) DestroyNow(o);
                }
                behaviours.RemoveAll(b => b.destroyed);
            }
            finally
            {
                inFrame = false;
                Input.EndFrame();
            }
            if (pendingScene != null)
            {
                string s = pendingScene;
                pendingScene = null;
                LoadSceneNow(s);
            }
        }

        // ---- destroy and clone

        internal static void DestroyLater(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (!destroyQueue.Contains(obj)) destroyQueue.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Propagate(go, false);
                Tear(go);
                Transform t = go.transform;
                if (t.parentTransform != null) t.parentTransform.children.Remove(t);
                else roots.Remove(go);
                t.parentTransform = null;
            }
            else if (obj is Transform t)
            {
                // Destroying a Transform here destroys its whole GameObject; Unity refuses to
                // destroy a Transform component and logs an error instead.
                DestroyNow(t.go);
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    if (c.go.activeInHierarchy) Sleep(mb);
                    StopCoroutines(mb);
                    if (mb.awoken) Call(mb, MethodsOf(mb.GetType()).onDestroy);
                }
                c.destroyed = true;
                c.go.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        private static void Tear(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed)
                {
                    StopCoroutines(mb);
                    if (mb.awoken) Call(mb, MethodsOf(mb.GetType()).onDestroy);
                }
            foreach (Transform child in go.transform.children.ToArray()) Tear(child.go);
            foreach (Component c in go.components) c.destroyed = true;
            go.destroyed = true;
        }

        internal static Object Clone(Object original)
        {
            if (original is null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject g) return CloneObject(g);
            if (original is Component c)
            {
                CloneObject(c.go, out Dictionary<object, object> map);
                return (Object)map[c];
            }
            return original.ShallowCopy();
        }

        private static GameObject CloneObject(GameObject g)
        {
            return CloneObject(g, out _);
        }

        // A copy of the object with its components (serialized fields copied, references into the copied
        // subtree pointed at the copies) and children, as a new root of the scene.
        private static GameObject CloneObject(GameObject g, out Dictionary<object, object> map)
        {
            map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            batch++;
            try
            {
                GameObject copy = CopyTree(g, null, map, pairs);
                copy.name = g.name + "(Clone)";
                foreach (var p in pairs) FillIn.CopyFields(p.Key, p.Value, map);
                foreach (var p in pairs) pendingAwake.Add(p.Value);
                return copy;
            }
            finally
            {
                EndBatch();
            }
        }

        private static GameObject CopyTree(GameObject g, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject n = new GameObject(g.name, parent != null);
            n.activeSelfField = g.activeSelfField;
            n.layer = g.layer;
            n.tag = g.tag;
            Transform t = n.transform, s = g.transform;
            if (parent != null)
            {
                t.parentTransform = parent;
                parent.children.Add(t);
                n.isTemplate = false;
            }
            t.localPositionField = s.localPositionField;
            t.localScaleField = s.localScaleField;
            t.rotationField = s.rotationField;
            ((RectTransform)t).sizeDelta = ((RectTransform)s).sizeDelta;
            ((RectTransform)t).pivot = ((RectTransform)s).pivot;
            map[g] = n;
            map[s] = t;
            foreach (Component c in g.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.go = n;
                n.components.Add(nc);
                Track(nc);
                map[c] = nc;
                pairs.Add(new KeyValuePair<Component, Component>(c, nc));
            }
            foreach (Transform child in s.children)
                if (!child.go.destroyed) CopyTree(child.go, t, map, pairs);
            return n;
        }

        // ---- scenes

        internal static void RequestScene(string name)
        {
            // Outside a frame the scene is built at once, while Unity's SceneManager.LoadScene
            // completes only in the next frame; inside a frame the load waits until that frame has
            // ended.
            if (inFrame) pendingScene = name;
            else LoadSceneNow(name);
        }

        internal static void LoadSceneNow(string name)
        {
            // Every root is destroyed, so no object survives the load the way one marked with
            // Unity's DontDestroyOnLoad would.
            foreach (GameObject root in roots.ToArray()) DestroyNow(root);
            roots.Clear();
            foreach (Coroutine co in coroutines.ToArray()) StopCoroutine(co);
            behaviours.RemoveAll(b => b.destroyed);
            destroyQueue.Clear();
            FillIn.shared.Clear();
            Camera.Forget();
            EventSystem.Forget();
            currentScene = name;
            // An unregistered name still leaves the old scene destroyed and currentScene set to
            // that name; Unity instead logs an error and keeps the scene that is loaded.
            if (!scenes.TryGetValue(name, out Type controller))
            {
                Debug.LogError("Scene '" + name + "' is not registered.");
                return;
            }
            FindMainCamera();
            FindEventSystem();
            FillIn.BuildScene(new GameObject(sceneRoots.TryGetValue(name, out string rootName) ? rootName : name), controller);
            Engine.SendMouse();
        }

        internal static Camera FindMainCamera()
        {
            foreach (GameObject go in ActiveObjects())
            {
                Camera c = go.Existing<Camera>();
                if (c != null && c.enabledField && go.CompareTag("MainCamera")) return c;
            }
            // When no active, enabled camera tagged MainCamera exists, one is made; in Unity such
            // a scene has no main camera and Camera.main gives null.
            GameObject cam = new GameObject("Main Camera");
            cam.tag = "MainCamera";
            cam.transform.position = new Vector3(0, 0, -10);
            return cam.AddComponent<Camera>();
        }

        internal static EventSystem FindEventSystem()
        {
            foreach (GameObject go in ActiveObjects())
            {
                EventSystem e = go.Existing<EventSystem>();
                if (e != null && e.enabledField) return e;
            }
            // Likewise an EventSystem is made here, where a Unity scene without one would have
            // none.
            return new GameObject("EventSystem").AddComponent<EventSystem>();
        }

        // ---- finding

        // The active objects of the scene, breadth-first.
        internal static IEnumerable<GameObject> ActiveObjects()
        {
            var queue = new Queue<GameObject>();
            foreach (GameObject r in roots.ToArray())
                if (r.activeInHierarchy) queue.Enqueue(r);
            while (queue.Count > 0)
            {
                GameObject go = queue.Dequeue();
                yield return go;
                foreach (Transform c in go.transform.children.ToArray())
                    if (c.go.activeSelfField && !c.go.destroyed) queue.Enqueue(c.go);
            }
        }

        internal static GameObject Find(string pathOrName)
        {
            if (string.IsNullOrEmpty(pathOrName)) return null;
            string[] parts = pathOrName.Trim('/').Split('/');
            foreach (GameObject r in roots.ToArray())
            {
                if (!r.activeInHierarchy || r.name != parts[0]) continue;
                GameObject found = Walk(r, parts, 1);
                if (found != null) return found;
            }
            foreach (GameObject go in ActiveObjects())
                if (go.name == pathOrName) return go;
            if (parts.Length == 1) return null;
            foreach (GameObject go in ActiveObjects())
            {
                if (go.name != parts[0]) continue;
                GameObject found = Walk(go, parts, 1);
                if (found != null) return found;
            }
            return null;
        }

        private static GameObject Walk(GameObject go, string[] parts, int i)
        {
            if (i == parts.Length) return go;
            foreach (Transform c in go.transform.children)
            {
                if (!c.go.activeSelfField || c.go.destroyed || c.go.name != parts[i]) continue;
                GameObject found = Walk(c.go, parts, i + 1);
                if (found != null) return found;
            }
            // "name[n]": the n-th child of that name (instantiated list items share their name).
            int open = parts[i].LastIndexOf('[');
            if (open > 0 && parts[i].EndsWith("]") && int.TryParse(parts[i].Substring(open + 1, parts[i].Length - open - 2), out int n))
                foreach (Transform c in go.transform.children)
                    if (c.go.activeSelfField && !c.go.destroyed && c.go.name == parts[i].Substring(0, open) && n-- == 0)
                        return Walk(c.go, parts, i + 1);
            return null;
        }

        internal static string PathOf(GameObject go)
        {
            string path = go.name;
            for (Transform p = go.transform.parentTransform; p != null; p = p.parentTransform) path = p.go.name + "/" + path;
            return path;
        }

        // ---- reset

        internal static void Reset()
        {
            foreach (GameObject r in roots.ToArray()) Drop(r);
            roots.Clear();
            behaviours.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            pendingAwake.Clear();
            errors.Clear();
            batch = 0;
            frame = 0;
            inFrame = false;
            quitRequested = false;
            currentScene = null;
            pendingScene = null;
            Time.time = 0f;
            Screen.Reset();
            Input.Reset();
            Resources.cache.Clear();
            FillIn.shared.Clear();
            Camera.Forget();
            EventSystem.Forget();
            Random.source = new System.Random(Random.Seed);
            Rewired.ReInput.controllers.Keyboard.enabled = true;
        }

        private static void Drop(GameObject go)
        {
            foreach (Component c in go.components)
            {
                c.destroyed = true;
                if (c is MonoBehaviour mb) mb.coroutines.Clear();
            }
            foreach (Transform child in go.transform.children) Drop(child.go);
            go.destroyed = true;
        }
    }
}
