/*
 * Quits the application when its object is clicked. It listens through a MouseEventSystem that
 * Start finds on the same object or adds to it, and it ignores every event type but CLICK.
 */
namespace SelbeRio.Interface
{
    using SelbeRio.Events;
    using UnityEngine;

    /// <summary>
    /// The menu's close button: a click quits.
    /// </summary>
    public class InterfaceCloseButton : MonoBehaviour
    {
        private void Start()
        {
            gameObject.GetOrAddComponent<MouseEventSystem>().MouseEvent += closeClicked;
        }

        private void closeClicked(GameObject target, MouseEventType type)
        {
            if (type == MouseEventType.CLICK)
            {
                Application.Quit();
            }
        }
    }
}
