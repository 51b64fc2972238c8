/*
 * Keeps one multicast Action per event name in a static dictionary: AddListener combines a handler
 * into it, RemoveListener takes out its last registration, and DispatchEvent calls the handlers in
 * the order they were added.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Events by name, e.g. "event_unlock_content". Cleanup drops every listener before a scene change.
/// </summary>
public static class Messenger
{
    private static Dictionary<string, Action> m_events = new Dictionary<string, Action>();

    public static void AddListener(string eventType, Action handler)
    {
        Action handlers;
        m_events.TryGetValue(eventType, out handlers);
        // For a new name handlers is null, and null + handler is just handler; adding the same
        // handler twice makes it run twice per dispatch.
        m_events[eventType] = handlers + handler;
    }

    public static void RemoveListener(string eventType, Action handler)
    {
        Action handlers;
        if (m_events.TryGetValue(eventType, out handlers))
        {
            m_events[eventType] = handlers - handler;
        }
    }

    public static void DispatchEvent(string eventType)
    {
        Action handlers;
        if (m_events.TryGetValue(eventType, out handlers) && handlers != null)
        {
            handlers();
        }
    }

    public static void Cleanup()
    {
        m_events.Clear();
    }
}
