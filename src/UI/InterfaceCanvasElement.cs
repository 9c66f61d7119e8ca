/*
 * Base for UI panels: subclasses show themselves in Activate, hide in closeMe and call
 * dispatchClosed to raise ElementClosed with themselves. Overrides of Awake must call base.Awake
 * to keep canvas cached.
 */
using UnityEngine;
using UnityEngine.Events;

namespace SelbeRio.Interface.UI
{
    public abstract class InterfaceCanvasElement : MonoBehaviour
    {
        public event UnityAction<InterfaceCanvasElement> ElementClosed;

        protected Canvas canvas;

        protected virtual void Awake()
        {
            canvas = GetComponent<Canvas>();
        }

        public abstract void Activate();

        public abstract void closeMe();

        protected virtual void dispatchClosed()
        {
            if (ElementClosed != null)
            {
                ElementClosed(this);
            }
        }
    }
}
