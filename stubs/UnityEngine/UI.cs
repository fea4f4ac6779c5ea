// Stand-in for the Unity engine: UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems, and the
// namespaces UnityEngine.SceneManagement and UnityEngine.SocialPlatforms that the scripts import. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> _listeners = new List<Delegate>();
        public void RemoveAllListeners() => _listeners.Clear();
        public int GetListenerCount() => _listeners.Count;
        protected void Call(params object[] args)
        {
            foreach (Delegate d in _listeners.ToList())
                if (!(d.Target is Object o) || o)
                {
                    try { d.DynamicInvoke(args); }
                    catch (System.Reflection.TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
                }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => _listeners.Add(call);
        public void RemoveListener(UnityAction call) => _listeners.Remove(call);
        public void Invoke() => Call();
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => _listeners.Add(call);
        public void RemoveListener(UnityAction<T0> call) => _listeners.Remove(call);
        public void Invoke(T0 arg0) => Call(arg0);
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
    }

    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public Sprite sprite;
        public float fillAmount = 1;
        public Type type;
        public bool preserveAspect;
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
        public int fontSize = 14;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
        public Graphic targetGraphic;
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }
}

namespace UnityEngine.EventSystems
{
    using UnityEngine.Events;

    public class BaseEventData { }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
        public GameObject pointerEnter;
        public GameObject pointerDrag;
    }

    public enum EventTriggerType
    {
        PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick, Drag, Drop, Scroll,
        UpdateSelected, Select, Deselect, Move, InitializePotentialDrag, BeginDrag, EndDrag, Submit, Cancel
    }

    /// <summary>Answers that no finger is over the UI: the host presses UI elements by name instead.</summary>
    public class EventSystem : Behaviour
    {
        /// <summary>
        /// current holds an instance from the start, unlike Unity, where EventSystem.current stays
        /// null until an EventSystem component in a loaded scene is enabled.
        /// </summary>
        public static EventSystem current { get; set; } = new EventSystem();
        public bool IsPointerOverGameObject() => false;
        public bool IsPointerOverGameObject(int pointerId) => false;
    }

    public class EventTrigger : MonoBehaviour
    {
        [Serializable] public class TriggerEvent : UnityEvent<BaseEventData> { }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers = new List<Entry>();

        /// <summary>Calls the entries of that type, as the event system does when the pointer does it.</summary>
        public bool Fire(EventTriggerType type, BaseEventData data)
        {
            List<Entry> entries = triggers.Where(e => e.eventID == type).ToList();
            foreach (Entry e in entries) e.callback.Invoke(data);
            return entries.Count > 0;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    internal static class Namespace { }
}

namespace UnityEngine.SocialPlatforms
{
    internal static class Namespace { }
}
