// Stand-in for the Unity engine's coroutines and time (YieldInstruction, Coroutine, WaitForSeconds,
// WaitForEndOfFrame, Time), written for this project. A coroutine runs at once to its first yield, then:
// null waits a frame, WaitForSeconds scaled time, WaitForEndOfFrame the end of the frame, a Coroutine
// until it ends or is stopped, a WWW until it is done, an IEnumerator runs as a coroutine and is waited on.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string method;   // set when started by name
        internal bool done;
        internal Wait wait;
        internal object on;       // the Coroutine or WWW waited on
        internal double at;       // WaitForSeconds: the scaled time to resume at
        internal int frame, tick; // when the wait began
        internal List<Coroutine> waiters;
        internal Coroutine() { }
    }

    internal enum Wait { Frame, Seconds, EndOfFrame, Child, Www, Ready }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public static class Time
    {
        internal static double now;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }

        internal static void ResetState()
        {
            now = 0;
            deltaTime = unscaledDeltaTime = 0;
            fixedDeltaTime = 0.02f;
            timeScale = 1f;
            frameCount = 0;
        }
    }

    internal static class Routines
    {
        internal static readonly List<Coroutine> all = new List<Coroutine>();
        static int tick;

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (routine is null) return null;
            if (owner.destroyed || !owner.gameObject.InScene || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine, method = method };
            (owner.routines ??= new List<Coroutine>()).Add(co);
            all.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            if (co.done) return;
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { Host.Report(e); more = false; }
            if (co.done) return;
            if (!more) { Finish(co, true); return; }
            co.frame = Time.frameCount;
            co.tick = tick;
            co.on = null;
            switch (co.routine.Current)
            {
                case WaitForSeconds w: co.wait = Wait.Seconds; co.at = Time.now + w.seconds; break;
                case WaitForEndOfFrame: co.wait = Wait.EndOfFrame; break;
                case WWW www: co.wait = Wait.Www; co.on = www; break;
                case Coroutine child: WaitOn(co, child); break;
                case IEnumerator nested: WaitOn(co, Start(co.owner, nested, null)); break;
                default: co.wait = Wait.Frame; break;
            }
        }

        static void WaitOn(Coroutine co, Coroutine child)
        {
            if (child is null || child.done) { co.wait = Wait.Frame; return; }
            co.wait = Wait.Child;
            co.on = child;
            (child.waiters ??= new List<Coroutine>()).Add(co);
        }

        // Ends a coroutine. Those waiting on it resume at once when it ran to its end, in the next
        // coroutine pass when it was stopped.
        internal static void Finish(Coroutine co, bool ranToEnd)
        {
            if (co.done) return;
            co.done = true;
            co.owner.routines?.Remove(co);
            if (co.waiters is null) return;
            foreach (var w in co.waiters.ToArray())
            {
                if (w.done || w.wait != Wait.Child || w.on != co) continue;
                if (ranToEnd) Step(w);
                else w.wait = Wait.Ready;
            }
        }

        // One pass: the frame's coroutine phase, or (endOfFrame) the WaitForEndOfFrame phase.
        internal static void Tick(bool endOfFrame)
        {
            int pass = ++tick, frame = Time.frameCount;
            foreach (var co in all.ToArray())
            {
                if (co.done) continue;
                bool resume = endOfFrame ? co.wait == Wait.EndOfFrame && co.tick < pass : co.wait switch
                {
                    Wait.Frame => co.frame < frame,
                    Wait.Seconds => co.frame < frame && Time.now >= co.at,
                    Wait.Www => co.frame < frame && ((WWW)co.on).isDone,
                    Wait.Ready => co.tick < pass,
                    _ => false,
                };
                if (resume) Step(co);
            }
            all.RemoveAll(c => c.done);
        }
    }
}
