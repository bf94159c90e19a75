using System;
using System.Collections.Generic;

public enum MessengerMode
{
    DONT_REQUIRE_LISTENER,
    REQUIRE_LISTENER,
}

// Storage and mode handling behind Messenger and Messenger<T>.
static internal class MessengerInternal
{
    // The scripts broadcast names nobody listens to ("stopScrolling", "restoreScroll", ...), so a
    // broadcast without listeners is not an error unless the caller asks for one.
    public static readonly MessengerMode DEFAULT_MODE = MessengerMode.DONT_REQUIRE_LISTENER;

    // Event name -> the combined listener delegate; a name with no listeners left is removed.
    static readonly Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate>();

    public static void AddListener(string eventType, Delegate listener)
    {
        Delegate current;
        eventTable.TryGetValue(eventType, out current);
        eventTable[eventType] = Delegate.Combine(current, listener);
    }

    public static void RemoveListener(string eventType, Delegate listener)
    {
        Delegate current;
        if (!eventTable.TryGetValue(eventType, out current))
        {
            return;
        }
        // Delegates compare equal when they have the same method on the same object.
        current = Delegate.Remove(current, listener);
        if (current == null)
        {
            eventTable.Remove(eventType);
        }
        else
        {
            eventTable[eventType] = current;
        }
    }

    public static T[] GetInvocationList<T>(string eventType)
    {
        Delegate current;
        if (!eventTable.TryGetValue(eventType, out current))
        {
            return new T[0];
        }
        Delegate[] list = current.GetInvocationList();
        T[] result = new T[list.Length];
        for (int i = 0; i < list.Length; i++)
        {
            result[i] = (T)(object)list[i];
        }
        return result;
    }

    public static void OnBroadcasting(string eventType, MessengerMode mode)
    {
        if (mode == MessengerMode.REQUIRE_LISTENER && !eventTable.ContainsKey(eventType))
        {
            throw new InvalidOperationException("Messenger: event \"" + eventType + "\" was broadcast with no listener");
        }
    }
}
