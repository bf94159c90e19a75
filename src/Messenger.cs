/*
 * A static facade for a string-keyed event bus. Registration, removal and listener lookup are all
 * passed on to MessengerInternal, and Broadcast invokes the listeners returned for an event type.
 * Messenger serves parameterless events and Messenger<T> one-argument events. Each has an Action
 * form, plus a Func form whose return values go one by one to returnCall. Broadcasts without a
 * mode use DEFAULT_MODE, and OnBroadcasting runs before any listener.
 */
using System;
using UnityEngine;
using System.Linq;

public static class Messenger
{
    public static void AddListener(string eventType, Action handler)
    {
        MessengerInternal.AddListener(eventType, handler);
    }

    public static void AddListener<TReturn>(string eventType, Func<TReturn> handler)
    {
        MessengerInternal.AddListener(eventType, handler);
    }

    public static void RemoveListener(string eventType, Action handler)
    {
        MessengerInternal.RemoveListener(eventType, handler);
    }

    public static void RemoveListener<TReturn>(string eventType, Func<TReturn> handler)
    {
        MessengerInternal.RemoveListener(eventType, handler);
    }

    public static void Broadcast(string eventType)
    {
        Broadcast(eventType, MessengerInternal.DEFAULT_MODE);
    }

    public static void Broadcast<TReturn>(string eventType, Action<TReturn> returnCall)
    {
        Broadcast(eventType, returnCall, MessengerInternal.DEFAULT_MODE);
    }

    public static void Broadcast(string eventType, MessengerMode mode)
    {
        // Called before the listener lookup, with the same event type and mode.
        MessengerInternal.OnBroadcasting(eventType, mode);

        var delegates = MessengerInternal.GetInvocationList<Action>(eventType);
        foreach (var del in delegates)
        {
            // Listeners run synchronously inside Broadcast, in the order the invocation list
            // yields them.
            del();
        }
    }

    public static void Broadcast<TReturn>(string eventType, Action<TReturn> returnCall, MessengerMode mode)
    {
        MessengerInternal.OnBroadcasting(eventType, mode);

        var delegates = MessengerInternal.GetInvocationList<Func<TReturn>>(eventType);
        // Select is lazy, so each handler runs just before returnCall gets its result; if
        // returnCall throws, later handlers are not run.
        foreach (var returnValue in delegates.Select(del => del()))
        {
            returnCall(returnValue);
        }
    }


}
/// <summary>
/// One-argument counterpart: arg1 is passed unchanged to every listener.
/// </summary>
public static class Messenger<T>
{
    public static void AddListener(string eventType, Action<T> handler)
    {
        MessengerInternal.AddListener(eventType, handler);
    }

    public static void AddListener<TReturn>(string eventType, Func<T, TReturn> handler)
    {
        MessengerInternal.AddListener(eventType, handler);
    }

    public static void RemoveListener(string eventType, Action<T> handler)
    {
        MessengerInternal.RemoveListener(eventType, handler);
    }

    public static void RemoveListener<TReturn>(string eventType, Func<T, TReturn> handler)
    {
        MessengerInternal.RemoveListener(eventType, handler);
    }

    public static void Broadcast(string eventType, T arg1)
    {
        Broadcast(eventType, arg1, MessengerInternal.DEFAULT_MODE);
    }

    public static void Broadcast<TReturn>(string eventType, T arg1, Action<TReturn> returnCall)
    {
        Broadcast(eventType, arg1, returnCall, MessengerInternal.DEFAULT_MODE);
    }

    public static void Broadcast(string eventType, T arg1, MessengerMode mode)
    {
        MessengerInternal.OnBroadcasting(eventType, mode);

        var delegates = MessengerInternal.GetInvocationList<Action<T>>(eventType);
        foreach (var del in delegates)
        {
            del(arg1);
        }
    }

    public static void Broadcast<TReturn>(string eventType, T arg1, Action<TReturn> returnCall, MessengerMode mode)
    {
        MessengerInternal.OnBroadcasting(eventType, mode);

        var delegates = MessengerInternal.GetInvocationList<Func<T, TReturn>>(eventType);
        // Same lazy pairing as the parameterless form: one handler call, then its returnCall.
        foreach (var returnValue in delegates.Select(del => del(arg1)))
        {
            returnCall(returnValue);
        }
    }


}
