// Stand-in for Unity's events, UI, event system, scene manager, analytics, serialization
// attributes and video player: not Unity, only what the scripts call, behaving plainly.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveAllListeners() => listeners.Clear();

        public void Invoke()
        {
            foreach (var call in listeners.ToArray())
                call();
        }
    }

    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void RemoveAllListeners() => listeners.Clear();

        public void Invoke(T0 arg0)
        {
            foreach (var call in listeners.ToArray())
                call(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    using UnityEngine.Events;

    public interface IEventSystemHandler
    {
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class BaseEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
    }

    public enum EventTriggerType
    {
        PointerEnter, PointerExit
    }

    /// <summary>Runs the entries that match each pointer event.</summary>
    public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public class TriggerEvent : UnityEvent<BaseEventData>
        {
        }

        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers = new List<Entry>();

        /// <summary>
        /// Only PointerEnter and PointerExit entries can ever run, since these are the only
        /// handlers this stub implements; Unity's EventTrigger also handles clicks, presses, drags
        /// and selection.
        /// </summary>
        private void Run(EventTriggerType type, BaseEventData data)
        {
            foreach (var entry in triggers.Where(e => e.eventID == type).ToArray())
                entry.callback.Invoke(data);
        }

        public void OnPointerEnter(PointerEventData eventData) => Run(EventTriggerType.PointerEnter, eventData);
        public void OnPointerExit(PointerEventData eventData) => Run(EventTriggerType.PointerExit, eventData);
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (interactable)
                onClick.Invoke();
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float>
        {
        }

        private float current;
        public SliderEvent onValueChanged = new SliderEvent();

        public float value
        {
            get => current;
            set
            {
                // The value is clamped to a fixed 0 to 1 and onValueChanged fires on every set,
                // even when the value is unchanged; Unity's Slider clamps to minValue and maxValue
                // and fires only on a change.
                current = Math.Clamp(value, 0, 1);
                onValueChanged.Invoke(current);
            }
        }
    }

    public class Text : MonoBehaviour
    {
        public string text;
    }
}

namespace UnityEngine.SceneManagement
{
    using UnityEngine.Events;

    public struct Scene
    {
        internal Scene(string name) { this.name = name; }
        public string name { get; }
    }

    public enum LoadSceneMode
    {
        Single
    }

    /// <summary>A scene loads at the end of the frame: the host destroys every object not kept
    /// by DontDestroyOnLoad and lays out the named scene.</summary>
    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static Scene GetActiveScene() => Host.scene;
        public static void LoadScene(string sceneName) => Host.pendingScene = sceneName;
        internal static void Loaded(Scene scene) => sceneLoaded?.Invoke(scene, LoadSceneMode.Single);
    }
}

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData) =>
            Console.WriteLine("Analytics: " + customEventName + " " + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value)));
    }
}

namespace UnityEngine.Serialization
{
    public class FormerlySerializedAs : Attribute
    {
        public FormerlySerializedAs(string oldName) { }
    }
}

namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
    }

    /// <summary>Stands in for the video device: a clip, or a file that is there, plays and ends
    /// at once; a file that is not there raises errorReceived.</summary>
    public class VideoPlayer : Component
    {
        public delegate void EventHandler(VideoPlayer source);
        public delegate void ErrorEventHandler(VideoPlayer source, string message);

        public event EventHandler loopPointReached;
        public event ErrorEventHandler errorReceived;
        public VideoClip clip;
        public string url;

        public void Play()
        {
            if (clip == null && !File.Exists(url))
            {
                errorReceived?.Invoke(this, "Cannot read file " + url);
                return;
            }
            Console.WriteLine("Video: playing " + (clip != null ? clip.name : url));
            loopPointReached?.Invoke(this);
        }
    }
}
