// Stand-in for Unity's own part of running the game: the API the host (host/) and the tests use to
// register scenes, load them, run frames on the virtual clock, give input and read the screen.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Engine
    {
        private static readonly Dictionary<Type, System.Reflection.MethodInfo> mouseHandlers = new Dictionary<Type, System.Reflection.MethodInfo>();

        public static void RegisterScene(string sceneName, Type controllerType)
        {
            RegisterScene(sceneName, controllerType, sceneName);
        }

        // rootName: the name of the controller's object in the scene, where the code looks it up by name
        // (GameObject.Find("Board")); by default the scene's name.
        public static void RegisterScene(string sceneName, Type controllerType, string rootName)
        {
            Runtime.scenes[sceneName] = controllerType;
            Runtime.sceneRoots[sceneName] = rootName;
        }

        // Drops every object (no callbacks), keeps the scene table; time 0, input and shared objects cleared.
        public static void Reset()
        {
            Runtime.Reset();
        }

        public static void LoadScene(string sceneName)
        {
            Runtime.RequestScene(sceneName);
            Frame();
        }

        public static void Frame()
        {
            Runtime.Frame();
        }

        public static void Wait(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / Time.deltaTime - 0.001);
            for (int i = 0; i < frames; i++) Frame();
        }

        public static void PressButton(string name)
        {
            Input.nextButtons.Add(name);
        }

        // Moves the pointer (screen pixels, origin bottom left) off any clicked object, and sends the
        // message SetMousePosition(Vector2) to the active scripts that have it, as the input module would
        // (also sent once when a scene has been built; the pointer starts at the centre of the screen).
        // The next frame sees the move on the mouse axes (Input "Mouse X/Y", Rewired actions "MouseX/Y").
        public static void SetMouse(float x, float y)
        {
            Vector3 old = Input.mousePosition;
            Input.mousePosition = new Vector3(x, y, 0);
            Input.nextAxes["Mouse X"] = Input.nextAxes["MouseX"] = x - old.x;
            Input.nextAxes["Mouse Y"] = Input.nextAxes["MouseY"] = y - old.y;
            Point(null);
            SendMouse();
        }

        internal static void SendMouse()
        {
            Vector2 p = Input.mousePosition;
            foreach (GameObject go in Runtime.ActiveObjects())
                foreach (Component c in go.components.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || !mb.enabledField) continue;
                    if (!mouseHandlers.TryGetValue(c.GetType(), out var m))
                        mouseHandlers[c.GetType()] = m = c.GetType().GetMethod("SetMousePosition", new[] { typeof(Vector2) });
                    if (m == null) continue;
                    try
                    {
                        m.Invoke(c, new object[] { p });
                    }
                    catch (System.Reflection.TargetInvocationException e)
                    {
                        Runtime.Report(e.InnerException ?? e, c.GetType().Name + ".SetMousePosition");
                    }
                }
        }

        // The active object at that path from a scene root ("Root/child/grandchild"), else the first active
        // object with that name (breadth-first), else the first path match starting below the roots.
        public static GameObject Find(string pathOrName)
        {
            return Runtime.Find(pathOrName);
        }

        // Pointer onto the object, pointer down and up, then the onClick of its Button (or of the nearest
        // parent's) if interactable; then one frame.
        public static void Click(GameObject go)
        {
            if (go == null || !go.activeInHierarchy)
            {
                Debug.LogWarning("Click on an object that is not active: " + (go == null ? "null" : Runtime.PathOf(go)));
                Frame();
                return;
            }
            Point(go);
            var data = new PointerEventData(EventSystem.current) { position = Input.mousePosition, button = PointerEventData.InputButton.Left };
            Send<IPointerDownHandler>(go, h => h.OnPointerDown(data));
            Send<IPointerUpHandler>(go, h => h.OnPointerUp(data));
            // No OnPointerClick is sent, unlike Unity's input module. Only the nearest Button's
            // onClick runs, and a non-interactable Button found first still ends the search.
            for (Transform t = go.transform; t != null; t = t.parentTransform)
            {
                Button b = t.go.Existing<Button>();
                if (b == null) continue;
                if (b.interactable && b.isActiveAndEnabled)
                {
                    try
                    {
                        b.onClick.Invoke();
                    }
                    catch (Exception e)
                    {
                        Runtime.Report(e, "onClick of " + Runtime.PathOf(t.go));
                    }
                }
                break;
            }
            Frame();
        }

        // Pointer onto the object without a click (its pointer enter, the old one's exit), as the mouse over a
        // UI object; the next pointer move leaves it. Then one frame.
        public static void Hover(GameObject go)
        {
            Point(go);
            Frame();
        }

        // The text typed into the InputField as a whole, then its onValueChanged.
        public static void Type(GameObject go, string text)
        {
            InputField field = go == null ? null : go.Existing<InputField>();
            if (field == null)
            {
                Debug.LogWarning("No InputField on " + (go == null ? "null" : Runtime.PathOf(go)));
                return;
            }
            field.text = text;
            try
            {
                field.onValueChanged.Invoke(text);
            }
            catch (Exception e)
            {
                Runtime.Report(e, "input of " + Runtime.PathOf(go));
            }
        }

        // One line per active object that has a Text with text: "path: text", in hierarchy order.
        public static string Show()
        {
            var sb = new StringBuilder();
            foreach (GameObject r in Runtime.roots.ToArray()) ShowTree(r, sb);
            return sb.ToString();
        }

        private static void ShowTree(GameObject go, StringBuilder sb)
        {
            if (!go.activeInHierarchy) return;
            Text t = go.Existing<Text>();
            if (t != null && t.enabledField && !string.IsNullOrEmpty(t.text))
                sb.Append(Runtime.PathOf(go)).Append(": ").Append(t.text.Replace("\r", "").Replace("\n", "\\n")).Append('\n');
            foreach (Transform c in go.transform.children.ToArray()) ShowTree(c.go, sb);
        }

        public static bool QuitRequested { get { return Runtime.quitRequested; } }

        public static string CurrentScene { get { return Runtime.currentScene; } }

        // The exceptions the game's code threw into the engine (each also written to standard error).
        public static IReadOnlyList<Exception> Errors { get { return Runtime.errors; } }

        private static void Point(GameObject go)
        {
            GameObject old = EventSystem.Pointed;
            if (old == go) return;
            EventSystem.pointed = go;
            var data = new PointerEventData(EventSystem.current) { position = Input.mousePosition };
            // Enter and exit reach only the first object up the chain that has a handler. Unity's
            // input module sends them to every object in the chain below the common parent.
            if (old != null) Send<IPointerExitHandler>(old, h => h.OnPointerExit(data));
            if (go != null) Send<IPointerEnterHandler>(go, h => h.OnPointerEnter(data));
        }

        // To the handlers of the first object, from this one up through its parents, that has any.
        private static void Send<T>(GameObject go, Action<T> call) where T : class
        {
            for (Transform t = go.transform; t != null; t = t.parentTransform)
            {
                bool any = false;
                foreach (Component c in t.go.components.ToArray())
                {
                    if (!(c is T h) || (c is Behaviour b && !b.isActiveAndEnabled)) continue;
                    any = true;
                    try
                    {
                        call(h);
                    }
                    catch (Exception e)
                    {
                        Runtime.Report(e, typeof(T).Name + " of " + Runtime.PathOf(t.go));
                    }
                }
                if (any) return;
            }
        }
    }
}
