using System;
using System.Collections.Generic;

/// <summary>
/// Delivers a message to the listeners registered under its name.
/// </summary>
public static class MessageManager
{
    private static readonly Dictionary<string, Action<IBoMessage>> listeners = new Dictionary<string, Action<IBoMessage>>();

    public static void StartListening(string messageName, Action<IBoMessage> listener)
    {
        listeners.TryGetValue(messageName, out var current);
        listeners[messageName] = current + listener;
    }

    public static void StopListening(string messageName, Action<IBoMessage> listener)
    {
        if (listeners.TryGetValue(messageName, out var current))
        {
            listeners[messageName] = current - listener;
        }
    }

    /// <summary>
    /// A message nobody listens to is dropped.
    /// </summary>
    public static void SendMessage(string messageName, IBoMessage message)
    {
        if (listeners.TryGetValue(messageName, out var current))
        {
            current?.Invoke(message);
        }
    }
}
