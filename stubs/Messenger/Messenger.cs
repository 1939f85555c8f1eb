// Stand-in for the Unify community "Advanced C# Messenger" (not available here): a static table of
// named events. Cleanup, which src's MessengerHelper calls on every level load, drops every event
// that was not marked permanent. (MessengerHelper itself lives in src.)
using System;
using System.Collections.Generic;

public delegate void Callback();

public static class Messenger
{
    public static Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate>();
    public static List<string> permanentMessages = new List<string>();

    public static void MarkAsPermanent(string eventType)
    {
        if (!permanentMessages.Contains(eventType))
        {
            permanentMessages.Add(eventType);
        }
    }

    public static void Cleanup()
    {
        List<string> messagesToRemove = new List<string>();
        foreach (KeyValuePair<string, Delegate> pair in eventTable)
        {
            if (!permanentMessages.Contains(pair.Key))
            {
                messagesToRemove.Add(pair.Key);
            }
        }
        foreach (string message in messagesToRemove)
        {
            eventTable.Remove(message);
        }
    }

    public static void AddListener(string eventType, Callback handler)
    {
        Delegate current;
        eventTable.TryGetValue(eventType, out current);
        eventTable[eventType] = (Callback)current + handler;
    }

    public static void RemoveListener(string eventType, Callback handler)
    {
        Delegate current;
        if (eventTable.TryGetValue(eventType, out current))
        {
            Delegate remaining = (Callback)current - handler;
            if (remaining == null)
            {
                eventTable.Remove(eventType);
            }
            else
            {
                eventTable[eventType] = remaining;
            }
        }
    }

    public static void Broadcast(string eventType)
    {
        Delegate current;
        if (eventTable.TryGetValue(eventType, out current))
        {
            Callback callback = current as Callback;
            if (callback != null)
            {
                callback();
            }
        }
    }
}
