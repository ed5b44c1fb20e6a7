// Stand-in for the iTween tweening library (outside code, not rebuilt): value and move tweens stepped on the host's
// frame loop, with delay, easing, ping-pong loops, update/complete messages, and stop, pause and resume by object.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class iTween
{
    public enum EaseType { linear, easeInOutQuad, easeOutExpo }

    static readonly List<iTween> running = new List<iTween>();

    readonly GameObject target;
    readonly Hashtable args;
    readonly string type;
    readonly float time, delay;
    readonly EaseType ease;
    readonly bool pingPong;
    float elapsed, legStart;
    bool started, paused, done, back;
    // A move tween's start and end, per axis (null where the axis is not moved).
    readonly float?[] moveTo = new float?[3];
    Vector3 moveFrom;
    bool moveLocal;

    iTween(GameObject target, Hashtable args, string type)
    {
        this.target = target;
        this.args = args;
        this.type = type;
        // A speed argument, which iTween takes in place of time, is ignored here.
        time = Get("time") is object t ? Convert.ToSingle(t) : 1f;
        delay = Get("delay") is object d ? Convert.ToSingle(d) : 0f;
        ease = Get("easetype") is object e ? (e is EaseType et ? et : (EaseType)Enum.Parse(typeof(EaseType), e.ToString(), true)) : EaseType.easeOutExpo;
        // Only pingPong repeats here; a loop type of loop, which iTween restarts from the
        // beginning, runs once and ends.
        pingPong = string.Equals(Get("looptype") as string ?? Get("looptype")?.ToString(), "pingPong", StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>A key's value, keys read without regard to case as the library does.</summary>
    object Get(string key)
    {
        foreach (DictionaryEntry e in args)
        {
            if (string.Equals((string)e.Key, key, StringComparison.OrdinalIgnoreCase)) return e.Value;
        }
        return null;
    }

    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable(args.Length / 2);
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    public static void ValueTo(GameObject target, Hashtable args) => running.Add(new iTween(target, args, "value"));

    public static void MoveTo(GameObject target, Hashtable args)
    {
        var tween = new iTween(target, args, "move");
        tween.moveLocal = tween.Get("islocal") is bool local && local;
        string[] axes = { "x", "y", "z" };
        for (int i = 0; i < 3; i++)
        {
            // Only x, y and z are read; a position or path argument, which iTween's MoveTo also
            // accepts, moves nothing here.
            if (tween.Get(axes[i]) is object v) tween.moveTo[i] = Convert.ToSingle(v);
        }
        // A new move on the same object replaces the one it had.
        running.RemoveAll(t => t.target == target && t.type == "move");
        running.Add(tween);
    }

    static IEnumerable<iTween> Of(GameObject target, bool includeChildren, string type = null)
    {
        var objects = includeChildren ? target.GetComponentsInChildren<Transform>().Select(t => t.gameObject).ToList() : new List<GameObject> { target };
        return running.Where(t => objects.Contains(t.target) && (type == null || t.type == type)).ToList();
    }

    public static int Count(GameObject target) => running.Count(t => t.target == target && !t.done);
    public static void Stop(GameObject target) => Stop(target, false);
    public static void Stop(GameObject target, string type) { foreach (var t in Of(target, false, type)) t.done = true; }
    public static void Stop(GameObject target, bool includeChildren) { foreach (var t in Of(target, includeChildren)) t.done = true; }
    public static void Pause(GameObject target, string type) { foreach (var t in Of(target, false, type)) t.paused = true; }
    public static void Pause(GameObject target, bool includeChildren) { foreach (var t in Of(target, includeChildren)) t.paused = true; }
    public static void Resume(GameObject target, string type) { foreach (var t in Of(target, false, type)) t.paused = false; }
    public static void Resume(GameObject target, bool includeChildren) { foreach (var t in Of(target, includeChildren)) t.paused = false; }

    internal static void Step()
    {
        foreach (var t in running.ToList())
        {
            if (!t.done && !t.paused && t.target && t.target.activeInHierarchy) t.Advance(Time.deltaTime);
        }
        running.RemoveAll(t => t.done || !t.target);
    }

    internal static void Forget(GameObject target) => running.RemoveAll(t => t.target == target);
    internal static void Reset() => running.Clear();

    float Ease(float p)
    {
        switch (ease)
        {
            case EaseType.easeInOutQuad: return p < 0.5f ? 2 * p * p : 1 - (float)Math.Pow(-2 * p + 2, 2) / 2;
            case EaseType.easeOutExpo: return p >= 1 ? 1 : 1 - (float)Math.Pow(2, -10 * p);
            default: return p;
        }
    }

    void Advance(float dt)
    {
        elapsed += dt;
        if (elapsed < delay) return;
        if (!started && type == "move") moveFrom = moveLocal ? target.transform.localPosition : target.transform.position;
        // An onstart message, which iTween sends when a tween starts, is never sent by this stub.
        started = true;
        float run = elapsed - delay - legStart;
        float p = time <= 0 ? 1 : run / time;
        bool finished = !pingPong && p >= 1;
        Apply(Ease(Mathf.Clamp01(back ? 1 - p : p)));
        if (pingPong && p >= 1)
        {
            // Forth and back again, for ever: a leg ends at the frame that passes its time, showing its end, and the
            // next leg turns back from that frame.
            legStart += run;
            back = !back;
        }
        if (finished)
        {
            done = true;
            if (Get("oncomplete") is string complete) (Get("oncompletetarget") as GameObject ?? target).SendMessage(complete, Get("oncompleteparams"));
        }
    }

    void Apply(float e)
    {
        if (type == "move")
        {
            var now = new Vector3(
                moveTo[0].HasValue ? Mathf.Lerp(moveFrom.x, moveTo[0].Value, e) : moveFrom.x,
                moveTo[1].HasValue ? Mathf.Lerp(moveFrom.y, moveTo[1].Value, e) : moveFrom.y,
                moveTo[2].HasValue ? Mathf.Lerp(moveFrom.z, moveTo[2].Value, e) : moveFrom.z);
            if (moveLocal) target.transform.localPosition = now;
            else target.transform.position = now;
            return;
        }
        object from = Get("from"), to = Get("to");
        // Only a pair of Colors is blended; any other from and to go through Convert.ToSingle, so
        // Vector2, Vector3 or Rect values, which iTween's ValueTo also tweens, fail here.
        object value = from is Color a && to is Color b ? Color.Lerp(a, b, e) : (object)(Convert.ToSingle(from) + (Convert.ToSingle(to) - Convert.ToSingle(from)) * e);
        if (Get("onupdate") is string update) (Get("onupdatetarget") as GameObject ?? target).SendMessage(update, value);
    }
}
