/*
 * Plays a voice clip named after its GameObject while the pointer is over it, and stops it when
 * the pointer leaves. Objects without a Button use the game's own mouse event system, while
 * Buttons get EventTrigger PointerEnter and PointerExit entries; both routes end in mouseEnter and
 * mouseExit.
 */
namespace SelbeRio.Interface
{
	using SelbeRio.Data;
	using SelbeRio.Events;
	using SelbeRio.Interface.Data;
	using SelbeRio.Sound;
	using UnityEngine;
	using UnityEngine.EventSystems;
	using UnityEngine.UI;

	public class NameSayer : MonoBehaviour
	{
		/// <summary>
		/// 0 when the object has no Button component, 1 when it has one.
		/// </summary>
		private int type;
		private AudibleSound playingSound;
		private SoundManager sManager;
		void Start()
		{
			sManager = SoundManager.getInstance();
			// Every instance applies the saved voice volume to the VOICE layer when it starts.
			sManager.getLayerByName("VOICE").Volume = SaveDataManager.getInstance().voiceVolume;
			if (GetComponent<Button>() == null)
			{
				type = 0;
			}
			else
			{
				type = 1;
			}

			if (type == 0)
			{
				gameObject.GetOrAddComponent<MouseEventSystem>().MouseEvent += HandleMouseEvent;
				// Turns on move-event capture in the shared processor, and nothing here turns it
				// off again.
				SelbeRio.Events.MouseEventProccessor.Instance.captureMouseMouveEvents = true;
			}
			else
			{
				EventTrigger.Entry entry = new EventTrigger.Entry();
				entry.eventID = EventTriggerType.PointerEnter;
				entry.callback = new EventTrigger.TriggerEvent();

				EventTrigger.Entry entry2 = new EventTrigger.Entry();
				entry2.eventID = EventTriggerType.PointerExit;
				entry2.callback = new EventTrigger.TriggerEvent();

				gameObject.GetOrAddComponent<EventTrigger>().triggers.Add(entry);
				gameObject.GetOrAddComponent<EventTrigger>().triggers.Add(entry2);
				entry.callback.AddListener(mouseEnter);
				entry2.callback.AddListener(mouseExit);
			}
		}

		private void HandleMouseEvent(GameObject target, MouseEventType eventType)
        {
			if(eventType == MouseEventType.ENTER)
            {
				mouseEnter(null);
            }
			if (eventType == MouseEventType.EXIT)
			{
				if(playingSound != null)
				{
					mouseExit(null);
				}
			}
		}

		public void mouseEnter(BaseEventData data = null)
		{
			try
			{
				// The clip is looked up by the GameObject's name. Any exception is swallowed,
				// which leaves playingSound unchanged.
				playingSound = sManager.Play(sManager.getLayerByName("VOICE").getSoundByName(name));
			}
			catch
			{
			}
		}

		public void mouseExit(BaseEventData data = null)
		{
			if (playingSound != null)
			{
				playingSound.Stop();
				playingSound = null;
			}
		}
	}
}
