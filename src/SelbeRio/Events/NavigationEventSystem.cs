/*
 * A navigation request travels as a NavigationEventParams through the single NavigationEventSystem
 * to its NavigationStarted handlers. The handlers are called synchronously in the order they
 * subscribed, and with no handler a dispatch does nothing.
 */
using System;

namespace SelbeRio.Events
{
    public class NavigationEventParams
    {
        public enum EventType
        {
            START
        }

        public enum NavigationTargetType
        {
            MOVIE
        }

        /// <summary>
        /// These fields are readonly and set only by the constructor, so no handler can change a
        /// request before later handlers see it.
        /// </summary>
        public readonly EventType type;
        public readonly NavigationTargetType targetType;
        public readonly string target;

        public NavigationEventParams(EventType type, NavigationTargetType targetType, string target)
        {
            this.type = type;
            this.targetType = targetType;
            this.target = target;
        }
    }

    /// <summary>
    /// Carries navigation requests to the Navigator, which listens to NavigationStarted.
    /// </summary>
    public class NavigationEventSystem
    {
        private static NavigationEventSystem instance;

        public event Action<NavigationEventParams> NavigationStarted;

        public static NavigationEventSystem getInstance()
        {
            if (instance == null)
                instance = new NavigationEventSystem();

            return instance;
        }

        public void dispatchNavivigationStartEvent(NavigationEventParams ev)
        {
            NavigationStarted?.Invoke(ev);
        }
    }
}
