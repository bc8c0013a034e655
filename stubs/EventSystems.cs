// Stand-in for UnityEngine.EventSystems: the EventSystem that delivers the host's clicks as pointer
// events, PointerEventData, RaycastResult and the pointer handler interfaces. The object "under the
// pointer" is the one the host last clicked or hovered (Engine.Click, Engine.Hover); Engine.SetMouse moves
// the pointer off it.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public Vector2 position { get; set; }

        public InputButton button { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public class EventSystem : UIBehaviour
    {
        private static EventSystem cachedCurrent;
        internal static GameObject pointed;

        // The scene's EventSystem; one is made if the scene has none.
        public static EventSystem current
        {
            get
            {
                if (cachedCurrent != null && cachedCurrent.isActiveAndEnabled) return cachedCurrent;
                cachedCurrent = Runtime.FindEventSystem();
                return cachedCurrent;
            }
        }

        internal static void Forget()
        {
            cachedCurrent = null;
            pointed = null;
        }

        internal static GameObject Pointed
        {
            get { return pointed != null && pointed.activeInHierarchy ? pointed : null; }
        }

        public bool IsPointerOverGameObject()
        {
            GameObject p = Pointed;
            return p != null && p.Existing<UIBehaviour>() != null;
        }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            GameObject p = Pointed;
            if (p != null) raycastResults.Add(new RaycastResult { gameObject = p });
        }
    }
}
