// Stand-in for iTween: tweens added as components to a GameObject that move, scale, fade or count values over frames and report through SendMessage.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Each tween is a component added to the target. It takes its two ends on its first Update, or at
/// once for "from" tweens, and eases between them each frame until its time is used up. It then
/// loops, ping-pongs or destroys itself. A static list of running tweens lets Stop, and a new tween
/// of the same kind, finish older ones on the same object.
/// </summary>
public class iTween : MonoBehaviour
{
    private enum Kind { Move, Scale, Fade, Value }

    private static readonly List<iTween> running = new List<iTween>();

    private Kind kind;
    private string method;
    private Hashtable args;
    private float time;
    private string easeType;
    private string loopType;
    private bool ignoreTimeScale;
    private bool isLocal;
    private string tweenName;
    private float elapsed;
    private bool started;
    private bool finished;
    private bool reverse;
    private Vector3 fromVector;
    private Vector3 toVector;
    private float fromValue;
    private float toValue;
    private SpriteRenderer[] renderers;
    private float[] fromAlpha;
    private float[] toAlpha;

    /// <summary>Builds the argument table from name, value pairs.</summary>
    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable(args.Length / 2);
        if (args.Length % 2 != 0)
            Debug.LogError("iTween.Hash: needs an even number of arguments (name, value pairs)");
        for (int i = 0; i + 1 < args.Length; i += 2)
            table[args[i]] = args[i + 1];
        return table;
    }

    /// <summary>Moves to "position" (or "x"/"y"/"z"), in local space when "islocal".</summary>
    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Move, "to");
    }

    /// <summary>Jumps to "position" (or "x"/"y"/"z") and moves back to where the object was.</summary>
    public static void MoveFrom(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Move, "from");
    }

    /// <summary>Moves by "amount" (or "x"/"y"/"z") along the object's own axes, in world units.</summary>
    public static void MoveBy(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Move, "by");
    }

    /// <summary>Scales (local scale) to "scale" (or "x"/"y"/"z").</summary>
    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Scale, "to");
    }

    /// <summary>Jumps to "scale" (or "x"/"y"/"z") and scales back to the object's scale.</summary>
    public static void ScaleFrom(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Scale, "from");
    }

    /// <summary>Fades the sprites' colour alpha to "alpha" (children too unless "includechildren" is false).</summary>
    public static void FadeTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Fade, "to");
    }

    /// <summary>Sets the sprites' alpha to "alpha" and fades back to their own.</summary>
    public static void FadeFrom(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Fade, "from");
    }

    /// <summary>Counts from "from" to "to", sending each value to the "onupdate" method.</summary>
    public static void ValueTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Value, "to");
    }

    /// <summary>Stops every tween running on the object where it stands.</summary>
    public static void Stop(GameObject target)
    {
        StopWhere(target, null);
    }

    // Stops the tweens on target launched with the given "name" (all of them when name is null).
    internal static void StopWhere(GameObject target, string name)
    {
        foreach (iTween tween in running.ToArray())
        {
            if (tween == null)
                running.Remove(tween);
            else if (tween.gameObject == target && (name == null || tween.tweenName == name))
                tween.Finish();
        }
    }

    private static void Launch(GameObject target, Hashtable args, Kind kind, string method)
    {
        Hashtable clean = new Hashtable();
        foreach (DictionaryEntry entry in args)
            clean[entry.Key.ToString().ToLowerInvariant()] = entry.Value;

        // A new move, scale or fade replaces the one of the same kind already running on the object.
        if (kind != Kind.Value)
        {
            foreach (iTween other in running.ToArray())
            {
                if (other != null && other.kind == kind && other.gameObject == target)
                    other.Finish();
            }
        }

        iTween tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.method = method;
        tween.args = clean;
        // Keys such as "delay", "onstart" and "speed" are never read here, whereas iTween waits
        // out the delay, calls onstart and can derive the time from a speed.
        tween.time = clean.ContainsKey("time") ? Number(clean["time"]) : 1f;
        tween.easeType = clean.ContainsKey("easetype") ? clean["easetype"].ToString().ToLowerInvariant() : "easeoutexpo";
        tween.loopType = clean.ContainsKey("looptype") ? clean["looptype"].ToString().ToLowerInvariant() : "none";
        tween.ignoreTimeScale = clean.ContainsKey("ignoretimescale") && (bool)clean["ignoretimescale"];
        tween.isLocal = clean.ContainsKey("islocal") && (bool)clean["islocal"];
        tween.tweenName = clean["name"] as string;
        running.Add(tween);
        // From tweens show their starting value at once.
        if (method == "from")
            tween.Begin();
    }

    private void Begin()
    {
        started = true;
        Transform t = transform;
        switch (kind)
        {
            case Kind.Move:
                {
                    Vector3 current = isLocal ? t.localPosition : t.position;
                    if (method == "by")
                    {
                        Vector3 amount = args.ContainsKey("amount") ? (Vector3)args["amount"] : Vector3.zero;
                        amount = Axes(amount);
                        fromVector = t.position;
                        toVector = fromVector + t.TransformDirection(amount);
                        isLocal = false;
                        break;
                    }
                    Vector3 given = current;
                    object position = args["position"];
                    if (position is Transform)
                        given = isLocal ? ((Transform)position).localPosition : ((Transform)position).position;
                    else if (position != null)
                        given = (Vector3)position;
                    SetEnds(current, Axes(given));
                    break;
                }
            case Kind.Scale:
                {
                    Vector3 current = t.localScale;
                    Vector3 given = current;
                    object scale = args["scale"];
                    if (scale is Transform)
                        given = ((Transform)scale).localScale;
                    else if (scale != null)
                        given = (Vector3)scale;
                    SetEnds(current, Axes(given));
                    break;
                }
            case Kind.Fade:
                {
                    bool children = !args.ContainsKey("includechildren") || (bool)args["includechildren"];
                    renderers = children ? GetComponentsInChildren<SpriteRenderer>() : new[] { GetComponent<SpriteRenderer>() };
                    object alphaArg = args.ContainsKey("alpha") ? args["alpha"] : args["amount"];
                    float alpha = alphaArg != null ? Number(alphaArg) : 0f;
                    fromAlpha = new float[renderers.Length];
                    toAlpha = new float[renderers.Length];
                    for (int i = 0; i < renderers.Length; i++)
                    {
                        float own = renderers[i] != null ? renderers[i].color.a : 0f;
                        fromAlpha[i] = method == "from" ? alpha : own;
                        toAlpha[i] = method == "from" ? own : alpha;
                    }
                    break;
                }
            case Kind.Value:
                // Only numbers can be counted: a Vector3, Color or Rect "from" fails to convert
                // here, unlike iTween, whose ValueTo also tweens those types.
                fromValue = Number(args["from"]);
                toValue = Number(args["to"]);
                break;
        }
        if (method == "from")
            Apply(0f);
    }

    // Takes "x", "y", "z" over the matching parts of the given vector.
    private Vector3 Axes(Vector3 v)
    {
        if (args.ContainsKey("x"))
            v = new Vector3(Number(args["x"]), v.y, v.z);
        if (args.ContainsKey("y"))
            v = new Vector3(v.x, Number(args["y"]), v.z);
        if (args.ContainsKey("z"))
            v = new Vector3(v.x, v.y, Number(args["z"]));
        return v;
    }

    private void SetEnds(Vector3 current, Vector3 given)
    {
        fromVector = method == "from" ? given : current;
        toVector = method == "from" ? current : given;
    }

    private void Update()
    {
        if (finished)
            return;
        if (!started)
            Begin();

        elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        bool cycleDone = elapsed >= time;
        float percent = cycleDone || time <= 0f ? 1f : elapsed / time;
        Apply(Ease(reverse ? 1f - percent : percent));
        if (!cycleDone)
            return;

        Callback("oncomplete", args["oncompleteparams"]);
        if (finished)
            return;
        if (loopType == "loop")
        {
            elapsed = 0f;
            Apply(Ease(0f));
        }
        else if (loopType == "pingpong")
        {
            elapsed = 0f;
            reverse = !reverse;
        }
        else
        {
            Finish();
        }
    }

    private void Apply(float t)
    {
        switch (kind)
        {
            case Kind.Move:
                {
                    Vector3 v = fromVector + (toVector - fromVector) * t;
                    if (isLocal)
                        transform.localPosition = v;
                    else
                        transform.position = v;
                    break;
                }
            case Kind.Scale:
                transform.localScale = fromVector + (toVector - fromVector) * t;
                break;
            case Kind.Fade:
                for (int i = 0; i < renderers.Length; i++)
                {
                    if (renderers[i] == null)
                        continue;
                    Color c = renderers[i].color;
                    renderers[i].color = new Color(c.r, c.g, c.b, fromAlpha[i] + (toAlpha[i] - fromAlpha[i]) * t);
                }
                break;
            case Kind.Value:
                // Only value tweens send "onupdate" here; iTween also sends it each frame from
                // move, scale and fade tweens.
                Callback("onupdate", fromValue + (toValue - fromValue) * t);
                break;
        }
    }

    private float Ease(float t)
    {
        // Only these four curves and easeOutExpo exist here. Any other name, such as
        // "easeinoutsine" or "easeoutbounce", falls back to easeOutExpo, unlike iTween, which has
        // its own curve for each of its ease types.
        switch (easeType)
        {
            case "linear":
                return t;
            case "easeinquad":
                return t * t;
            case "easeoutquad":
                return -t * (t - 2f);
            case "spring":
                // Overshoots the end by about a third, then settles on it.
                return 1f - (1f - t) * (1f - t) * (float)Math.Cos(t * 3.0 * Math.PI);
            default:
                // easeOutExpo, iTween's default.
                return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10f * t);
        }
    }

    // Sends the method named by key (e.g. "oncomplete") to key + "target" (default: this object).
    private void Callback(string key, object value)
    {
        string methodName = args[key] as string;
        if (string.IsNullOrEmpty(methodName))
            return;
        GameObject receiver = args[key + "target"] as GameObject;
        if (receiver == null)
            receiver = gameObject;
        receiver.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
    }

    private void Finish()
    {
        if (finished)
            return;
        finished = true;
        running.Remove(this);
        Destroy(this);
    }

    private void OnDestroy()
    {
        finished = true;
        running.Remove(this);
    }

    private static float Number(object value)
    {
        return Convert.ToSingle(value, CultureInfo.InvariantCulture);
    }
}
