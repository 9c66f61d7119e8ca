/*
 * Opens a fixed developer store page in the browser when its GameObject receives a click through
 * the mouse event system.
 */
namespace SelbeRio.Interface
{
	using SelbeRio.Events;
	using UnityEngine;

	public class PlayStoreButton : MonoBehaviour
	{
		private void Start()
		{
			gameObject.GetOrAddComponent<MouseEventSystem>().MouseEvent += playButtonPress;
		}

		private void playButtonPress(GameObject target, MouseEventType type)
		{
			if (type == MouseEventType.CLICK)
			{
				Application.OpenURL("https://play.google.com/store/apps/developer?id=Example+Publisher");
			}
		}
		private void Update()
		{
		}
	}
}
