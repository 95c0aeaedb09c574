// Stand-in for the iTween tweening library: MoveTo/ScaleTo as a component that tweens its object frame by frame.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    private enum Kind
    {
        Move,
        Scale
    }

    private Kind kind;
    private bool isLocal;
    private bool circ;          // easeInOutCirc; otherwise linear
    private float time = 1f;
    private float elapsed;
    private bool begun;
    private bool stopped;
    private bool[] axes = new bool[3];   // which of x, y, z the tween drives
    private Vector3 to;
    private Vector3 from;

    // Builds the argument table from key/value pairs: Hash("time", 1f, "islocal", true, ...).
    public static Hashtable Hash(params object[] args)
    {
        if (args.Length % 2 != 0)
        {
            throw new ArgumentException("iTween.Hash needs key/value pairs");
        }
        Hashtable table = new Hashtable();
        for (int i = 0; i < args.Length; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    // Moves target over "time" seconds (default 1) to "position", or along "x" and/or "y" alone;
    // local space when "islocal" is true, else world space; "easeType" "easeInOutCirc" or linear.
    public static void MoveTo(GameObject target, Hashtable args)
    {
        iTween tween = Begin(target, args, Kind.Move);
        object position = Get(args, "position");
        if (position != null)
        {
            tween.to = (Vector3)position;
            tween.axes[0] = tween.axes[1] = tween.axes[2] = true;
        }
        object x = Get(args, "x");
        if (x != null)
        {
            tween.to.x = Convert.ToSingle(x);
            tween.axes[0] = true;
        }
        object y = Get(args, "y");
        if (y != null)
        {
            tween.to.y = Convert.ToSingle(y);
            tween.axes[1] = true;
        }
    }

    // Scales target's localScale to "scale" over "time" seconds (default 1).
    public static void ScaleTo(GameObject target, Hashtable args)
    {
        iTween tween = Begin(target, args, Kind.Scale);
        object scale = Get(args, "scale");
        if (scale != null)
        {
            tween.to = (Vector3)scale;
            tween.axes[0] = tween.axes[1] = tween.axes[2] = true;
        }
    }

    private static iTween Begin(GameObject target, Hashtable args, Kind kind)
    {
        // A new tween of the same kind replaces the one already running on the object.
        foreach (iTween old in target.GetComponents<iTween>())
        {
            if (old.kind == kind && !old.stopped)
            {
                old.Stop();
            }
        }
        iTween tween = target.AddComponent<iTween>();
        tween.kind = kind;
        object time = Get(args, "time");
        if (time != null)
        {
            tween.time = Convert.ToSingle(time);
        }
        object local = Get(args, "islocal");
        tween.isLocal = local != null && Convert.ToBoolean(local);
        object ease = Get(args, "easetype");
        tween.circ = ease != null && string.Equals(ease.ToString(), "easeInOutCirc", StringComparison.OrdinalIgnoreCase);
        return tween;
    }

    // Looks a key up without regard to case ("islocal" and "isLocal" are the same key).
    private static object Get(Hashtable args, string key)
    {
        foreach (DictionaryEntry entry in args)
        {
            string name = entry.Key as string;
            if (name != null && string.Equals(name, key, StringComparison.OrdinalIgnoreCase))
            {
                return entry.Value;
            }
        }
        return null;
    }

    private void Stop()
    {
        stopped = true;
        enabled = false;
        Destroy(this);
    }

    void Update()
    {
        if (stopped)
        {
            return;
        }
        if (!begun)
        {
            begun = true;
            from = Read();
        }
        elapsed += Time.deltaTime;
        // A hair of slack so that summed frame times (e.g. 7 x 0.1f) count as the full time.
        bool done = elapsed >= time - 1e-5f;
        float t = done ? 1f : elapsed / time;
        float e = circ ? EaseInOutCirc(t) : t;
        Vector3 now = Read();
        float[] value = { now.x, now.y, now.z };
        float[] start = { from.x, from.y, from.z };
        float[] end = { to.x, to.y, to.z };
        for (int i = 0; i < 3; i++)
        {
            if (axes[i])
            {
                // Exactly at the target when the time is up.
                value[i] = done ? end[i] : start[i] + (end[i] - start[i]) * e;
            }
        }
        Write(new Vector3(value[0], value[1], value[2]));
        if (done)
        {
            Stop();
        }
    }

    private Vector3 Read()
    {
        if (kind == Kind.Scale)
        {
            return transform.localScale;
        }
        return isLocal ? transform.localPosition : transform.position;
    }

    private void Write(Vector3 v)
    {
        if (kind == Kind.Scale)
        {
            transform.localScale = v;
        }
        else if (isLocal)
        {
            transform.localPosition = v;
        }
        else
        {
            transform.position = v;
        }
    }

    // Slow start and end along quarter circles: 0 -> 0, 0.5 -> 0.5, 1 -> 1.
    private static float EaseInOutCirc(float t)
    {
        if (t < 0.5f)
        {
            float u = 2f * t;
            return (float)(1.0 - Math.Sqrt(1.0 - u * u)) * 0.5f;
        }
        float w = 2f * t - 2f;
        return (float)(Math.Sqrt(1.0 - w * w) + 1.0) * 0.5f;
    }
}
