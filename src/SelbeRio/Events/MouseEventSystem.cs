using UnityEngine;

namespace SelbeRio.Events
{
    public enum MouseEventType
    {
        ENTER, EXIT, PRESSED, UP, CLICK
    }

    public delegate void MouseEventDelegate(GameObject target, MouseEventType type);

    /// <summary>
    /// Raises, for its GameObject, the mouse events that MouseEventProccessor finds.
    /// </summary>
    public class MouseEventSystem : MonoBehaviour
    {
        public event MouseEventDelegate MouseEvent;

        private void Awake()
        {
            // The processor runs once anything listens for mouse events.
            _ = MouseEventProccessor.Instance;
        }

        public void dispatch(MouseEventType type)
        {
            MouseEvent?.Invoke(gameObject, type);
        }
    }
}
