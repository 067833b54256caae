// Stand-in for the Unity engine's UI (UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.Events):
// texts, buttons and toggles, their events, fading graphics and the event system's pointer clicks.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction a) => listeners.Add(a);
        public void Invoke() { foreach (var l in listeners.ToList()) l(); }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> a) => listeners.Add(a);
        public void RemoveListener(UnityAction<T0> a) => listeners.Remove(a);
        public void Invoke(T0 v) { foreach (var l in listeners.ToList()) l(v); }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    public class UIBehaviour : MonoBehaviour { }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
        public GameObject pointerPress;
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current => FindObjectsOfType<EventSystem>().FirstOrDefault();
        public int pixelDragThreshold = 5;

        // A press and release on a UI object, as the event system sends them: down, up and click go to
        // the nearest object up the hierarchy that handles each. Nothing happens while no enabled
        // event system is in the scene.
        public static bool Click(GameObject target)
        {
            if (current == null || !target.activeInHierarchy) return false;
            var data = new PointerEventData(current) { pointerPress = target };
            Send<IPointerDownHandler>(target, h => h.OnPointerDown(data));
            Send<IPointerUpHandler>(target, h => h.OnPointerUp(data));
            Send<IPointerClickHandler>(target, h => h.OnPointerClick(data));
            return true;
        }

        static void Send<T>(GameObject target, Action<T> call)
        {
            for (var t = target.transform; t != null; t = t.parent)
            {
                var handlers = t.gameObject.components.OfType<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToList();
                if (handlers.Count == 0) continue;
                foreach (var h in handlers)
                {
                    try { call(h); }
                    catch (Exception e) { Engine.Log("exception: " + e.GetType().Name + ": " + e.Message); }
                }
                return;
            }
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    // Nothing is drawn and nothing reads the alpha back: alphas and fades are accepted and forgotten.
    public class CanvasRenderer : Component
    {
        public void SetAlpha(float a) { }
    }

    public class Graphic : UIBehaviour
    {
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { }
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic { }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public void OnPointerClick(PointerEventData eventData)
        {
            if (interactable) onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        bool value;
        public bool isOn
        {
            get => value;
            set { if (this.value == value) return; this.value = value; onValueChanged.Invoke(value); }
        }
        public void OnPointerClick(PointerEventData eventData)
        {
            if (interactable) isOn = !isOn;
        }
    }
}
