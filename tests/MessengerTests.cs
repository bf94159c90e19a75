/*
 * Checks the static Messenger hub: plain and float listeners receive broadcasts in the order they
 * were added, removal by a fresh delegate of the same method works, and return values reach a
 * callback. Every message name starts with "msgTest." so these listeners, which persist in static
 * state, stay apart from names the game uses. Only REQUIRE_LISTENER mode throws when a name has no
 * listeners.
 */
using System;
using System.Collections.Generic;
using Xunit;

// The event hub (Messenger over MessengerInternal).
public class MessengerTests
{
    /// <summary>
    /// Records each call in one list, so order across both message types can be asserted.
    /// </summary>
    class Recorder
    {
        public readonly List<string> log = new List<string>();
        public void First() { log.Add("first"); }
        public void Second() { log.Add("second"); }
        public void WithArg(float x) { log.Add("arg " + (int)x); }
    }

    [Fact]
    public void ListenersGetBroadcastsInOrderUntilRemoved()
    {
        var r = new Recorder();
        // Method groups, as the scripts pass them: a new delegate of the same method removes it.
        Messenger.AddListener("msgTest.plain", r.First);
        Messenger.AddListener("msgTest.plain", r.Second);
        Messenger<float>.AddListener("msgTest.arg", r.WithArg);

        Messenger.Broadcast("msgTest.plain");
        Messenger<float>.Broadcast("msgTest.arg", 3f);
        Assert.Equal(new[] { "first", "second", "arg 3" }, r.log);

        r.log.Clear();
        // A method group creates a new delegate each time, and removal still works because
        // delegate equality compares target and method.
        Messenger.RemoveListener("msgTest.plain", r.First);
        Messenger<float>.RemoveListener("msgTest.arg", r.WithArg);
        Messenger.Broadcast("msgTest.plain");
        Messenger<float>.Broadcast("msgTest.arg", 4f);
        Assert.Equal(new[] { "second" }, r.log);

        // Once its last listener goes, the name has none left.
        Messenger.RemoveListener("msgTest.plain", r.Second);
        Assert.ThrowsAny<Exception>(() => Messenger.Broadcast("msgTest.plain", MessengerMode.REQUIRE_LISTENER));

        // Return values reach returnCall in listener order.
        var got = new List<int>();
        Messenger.AddListener("msgTest.ret", () => 7);
        Messenger.AddListener("msgTest.ret", () => 8);
        Messenger.Broadcast<int>("msgTest.ret", v => got.Add(v));
        Assert.Equal(new[] { 7, 8 }, got);
    }

    [Fact]
    public void OnlyRequireListenerModeThrowsWithoutListeners()
    {
        // The default mode broadcasts to nobody without throwing, for both the plain and the float
        // form.
        Messenger.Broadcast("msgTest.nobody");
        Messenger<float>.Broadcast("msgTest.nobody", 1f);

        var e = Assert.ThrowsAny<Exception>(() => Messenger.Broadcast("msgTest.nobody", MessengerMode.REQUIRE_LISTENER));
        // The exception message names the message, which helps locate a missing listener.
        Assert.Contains("msgTest.nobody", e.Message);
    }
}
