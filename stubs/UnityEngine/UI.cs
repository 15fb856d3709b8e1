// Stand-in for the engine's UI and event-system modules (UnityEngine.UI, UnityEngine.EventSystems):
// the components and handler interfaces the scripts use. Engine.Send delivers the events.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;

        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class Image : Graphic
    {
        public Sprite sprite;

        internal override string Describe()
        {
            return "image " + (sprite == null ? "none" : sprite.name) + " alpha " + color.a.ToString("F2", System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    public class Text : Graphic
    {
        public string text = string.Empty;

        internal override string Describe() { return "text \"" + text + "\""; }
    }

    public class Selectable : Behaviour
    {
        public Image image { get { return GetComponent<Image>(); } }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        // Listeners added at run time are not serialized: a clone starts with none.
        [field: NonSerialized]
        public ButtonClickedEvent onClick { get; private set; } = new ButtonClickedEvent();

        /// <summary>
        /// Only enabled is checked here; Unity's Button also requires being active and
        /// interactable, and ignores clicks from pointer buttons other than the left.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (enabled) onClick.Invoke();
        }

        public class ButtonClickedEvent
        {
            private readonly List<Action> listeners = new List<Action>();

            public void AddListener(Action call) { listeners.Add(call); }

            public void Invoke()
            {
                foreach (Action call in listeners.ToArray()) call();
            }
        }
    }

    public class Scrollbar : Selectable
    {
    }

    public class ScrollRect : Behaviour
    {
    }

    /// <summary>
    /// The ratio is only stored here; Unity's fitter resizes the rect to match it.
    /// </summary>
    public class AspectRatioFitter : Behaviour
    {
        public float aspectRatio = 1f;
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }
    public interface IScrollHandler : IEventSystemHandler { void OnScroll(PointerEventData eventData); }
    public interface IMoveHandler : IEventSystemHandler { void OnMove(AxisEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
    public interface IUpdateSelectedHandler : IEventSystemHandler { void OnUpdateSelected(BaseEventData eventData); }

    public class BaseEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 delta;

        public override string ToString() { return "PointerEventData delta " + delta; }
    }

    public class AxisEventData : BaseEventData
    {
        public Vector2 moveVector;

        public override string ToString() { return "AxisEventData move " + moveVector; }
    }
}
