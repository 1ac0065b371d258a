// Stand-in for Unity's UI (Image, Text, Button), its events and the EventSystem's pointer interfaces.
// Nothing is drawn; a tap is a call: onClick.Invoke(), or a handler's OnPointerDown / OnPointerUp / OnDrag.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color { get; set; } = new Color(1, 1, 1, 1);
    }

    public class Image : Graphic
    {
        float fill = 1f;

        public Sprite sprite { get; set; }

        public float fillAmount
        {
            get => fill;
            set => fill = value < 0 ? 0 : value > 1 ? 1 : value;
        }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
        public bool interactable { get; set; } = true;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
            {
                call();
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position { get; set; }
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }
}
