// Stand-in for Unity's event system (UnityEngine.EventSystems): the pointer handler interfaces the UI
// scripts implement, whether the pointer is over a UI element that takes touches, and the pointer handed to
// the handlers of the UI element pressed (press, drag and its end).
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public Vector2 position { get; set; }
    }

    public interface IEventSystemHandler
    {
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    public class EventSystem : UIBehaviour
    {
        static EventSystem shared;

        /// <summary>The scene's event system; one is made when none is placed.</summary>
        public static EventSystem current
        {
            get
            {
                if (shared == null) shared = FindObjectOfType<EventSystem>() ?? new GameObject("EventSystem").AddComponent<EventSystem>();
                return shared;
            }
        }

        GameObject pressed;
        bool dragging;
        Vector2 last;

        /// <summary>As Unity's input module does: the element under a press (or the nearest of its parents
        /// that handles it) gets OnPointerDown, then, as the pointer moves, OnBeginDrag and OnDrag, and
        /// OnEndDrag when it lifts.</summary>
        void Update()
        {
            PointerEventData data = new PointerEventData(this) { position = Input.mousePosition };
            if (Input.GetMouseButtonDown(0))
            {
                Graphic under = StandIn.UIInput.GraphicAt(Input.mousePosition);
                pressed = under == null ? null : under.gameObject;
                dragging = false;
                Send<IPointerDownHandler>(h => h.OnPointerDown(data));
            }
            else if (Input.GetMouseButton(0) && (Vector2)Input.mousePosition != last)
            {
                if (!dragging) Send<IBeginDragHandler>(h => h.OnBeginDrag(data));
                dragging = true;
                Send<IDragHandler>(h => h.OnDrag(data));
            }
            last = Input.mousePosition;
            if (!Input.GetMouseButtonUp(0)) return;
            if (dragging) Send<IEndDragHandler>(h => h.OnEndDrag(data));
            pressed = null;
        }

        void Send<T>(Action<T> call) where T : class, IEventSystemHandler
        {
            T handler = pressed == null ? null : pressed.GetComponentInParent<T>();
            if (handler != null) call(handler);
        }

        public bool IsPointerOverGameObject()
        {
            return IsPointerOverGameObject(-1);
        }

        /// <summary>Whether the pointer is on a shown UI graphic that takes touches (a canvas's child whose
        /// rectangle, centred on its position, holds the pointer).</summary>
        public bool IsPointerOverGameObject(int pointerId)
        {
            return StandIn.UIInput.GraphicAt(Input.mousePosition) != null;
        }
    }
}
