// Stand-in for the EventSystems event data: what a pointer event carries to the handlers.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }

        public bool used { get; private set; }

        public void Use()
        {
            used = true;
        }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public enum InputButton
        {
            Left,
            Right,
            Middle
        }

        public Vector2 position { get; set; }

        public Vector2 pressPosition { get; set; }

        public Vector2 delta { get; set; }

        public int pointerId { get; set; }

        public InputButton button { get; set; }

        public int clickCount { get; set; }

        public bool dragging { get; set; }
    }
}
