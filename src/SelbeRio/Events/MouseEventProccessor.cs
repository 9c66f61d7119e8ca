using SelbeRio.Common;
using UnityEngine;

namespace SelbeRio.Events
{
    /// <summary>
    /// Each frame, while captureEvents is on, finds the collider under the pointer and raises the
    /// mouse events on its MouseEventSystem: ENTER and EXIT (only with captureMouseMouveEvents),
    /// PRESSED, UP on the object it went down on, then CLICK if it is released over that object.
    /// </summary>
    public class MouseEventProccessor : MonoBehaviour
    {
        private static MouseEventProccessor instance;

        public bool captureEvents = true;
        public bool captureMouseMouveEvents = false;

        private GameObject hovered;
        private GameObject pressed;

        public static MouseEventProccessor Instance
        {
            get
            {
                if (instance == null)
                {
                    var holder = new GameObject("MouseEventProccessor");
                    DontDestroyOnLoad(holder);
                    instance = holder.AddComponent<MouseEventProccessor>();
                }

                return instance;
            }
        }

        private void Update()
        {
            var camera = NorviTec.Instance.attachedCamera;
            if (!captureEvents || camera == null)
                return;

            var hit = Physics2D.OverlapPoint(camera.ScreenToWorldPoint(Input.mousePosition));
            var target = hit != null ? hit.gameObject : null;

            if (captureMouseMouveEvents && target != hovered)
            {
                raise(hovered, MouseEventType.EXIT);
                raise(target, MouseEventType.ENTER);
            }
            hovered = target;

            if (Input.GetMouseButtonDown(0))
            {
                pressed = target;
                raise(target, MouseEventType.PRESSED);
            }

            if (Input.GetMouseButtonUp(0))
            {
                raise(pressed, MouseEventType.UP);
                if (target == pressed)
                    raise(target, MouseEventType.CLICK);
                pressed = null;
            }
        }

        private static void raise(GameObject target, MouseEventType type)
        {
            if (target != null)
                target.GetComponent<MouseEventSystem>()?.dispatch(type);
        }
    }
}
