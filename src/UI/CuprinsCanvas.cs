/*
 * A panel that stops mouse event capture when shown; its close button hides it and raises the
 * closed event 0.1 seconds later through Invoke.
 */
using SelbeRio.Events;
using UnityEngine.UI;

namespace SelbeRio.Interface.UI
{
    public class CuprinsCanvas : InterfaceCanvasElement
    {
        public Button closeButton;

        private void Start()
        {
            closeButton.onClick.AddListener(closeMe);
        }

        public override void closeMe()
        {
            gameObject.SetActive(false);
            Invoke(nameof(dispatchClosed), 0.1f);
        }

        public override void Activate()
        {
            MouseEventProccessor.Instance.captureEvents = false;
            gameObject.SetActive(true);
        }
    }
}
