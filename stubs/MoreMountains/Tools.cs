// Stand-in for the MoreMountains Tools event system (not the real package): typed events delivered to the listeners registered for that type.
using System;
using System.Collections.Generic;

namespace MoreMountains.Tools
{
    public interface MMEventListenerBase { }

    public interface MMEventListener<T> : MMEventListenerBase
    {
        void OnMMEvent(T eventType);
    }

    public static class MMEventManager
    {
        private static readonly Dictionary<Type, List<MMEventListenerBase>> subscribers = new Dictionary<Type, List<MMEventListenerBase>>();

        public static void AddListener<T>(MMEventListener<T> listener) where T : struct
        {
            if (!subscribers.TryGetValue(typeof(T), out var list)) subscribers[typeof(T)] = list = new List<MMEventListenerBase>();
            if (!list.Contains(listener)) list.Add(listener);
        }

        public static void RemoveListener<T>(MMEventListener<T> listener) where T : struct
        {
            if (subscribers.TryGetValue(typeof(T), out var list)) list.Remove(listener);
        }

        /// <summary>Calls OnMMEvent on every listener registered for T, in registration order.</summary>
        public static void TriggerEvent<T>(T newEvent) where T : struct
        {
            if (!subscribers.TryGetValue(typeof(T), out var list)) return;
            foreach (MMEventListener<T> listener in list.ToArray()) listener.OnMMEvent(newEvent);
        }
    }

    public static class EventRegister
    {
        public static void MMEventStartListening<EventType>(this MMEventListener<EventType> caller) where EventType : struct => MMEventManager.AddListener(caller);
        public static void MMEventStopListening<EventType>(this MMEventListener<EventType> caller) where EventType : struct => MMEventManager.RemoveListener(caller);
    }
}
