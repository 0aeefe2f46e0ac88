// Stand-in for iTween (tweening plug-in): a tween is an iTween component on the target that moves its
// value from the start to the end over "time" seconds of frames (or at "speed" units a second), after
// "delay", eased by "easetype". Each frame it sends "onupdate" (with the value, for ValueTo) to
// "onupdatetarget", and at the end "oncomplete" to "oncompletetarget"; both targets default to the
// tweened object. Hash keys are matched case-insensitively.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    /// <summary>
    /// Only these ease types exist here; iTween also has others, such as easeInQuad, spring and
    /// easeInBounce.
    /// </summary>
    public enum EaseType
    {
        linear, easeInSine, easeOutSine, easeInOutSine, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic,
        easeOutCirc, easeOutExpo, easeInOutExpo, easeOutBack,
    }

    enum Kind { Value, Move, Scale, Rotate, Punch }

    const float DefaultTime = 1f;

    Kind kind;
    Hashtable args;
    object from, to;
    float duration, delay, elapsed;
    EaseType ease;

    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable(args.Length / 2);
        for (int i = 0; i + 1 < args.Length; i += 2)
            table[args[i].ToString().ToLowerInvariant()] = args[i + 1];
        return table;
    }

    public static void ValueTo(GameObject target, Hashtable args)
    {
        args = Clean(args);
        Launch(target, Kind.Value, args, Number(args["from"]), Number(args["to"]));
    }

    public static void MoveTo(GameObject target, Vector3 position, float time) => MoveTo(target, Hash("position", position, "time", time));
    public static void MoveTo(GameObject target, Hashtable args)
    {
        args = Clean(args);
        var start = target.transform.position;
        var end = args.ContainsKey("position") ? (Vector3)args["position"] : start;
        if (args.ContainsKey("x")) end.x = (float)Number(args["x"]);
        if (args.ContainsKey("y")) end.y = (float)Number(args["y"]);
        if (args.ContainsKey("z")) end.z = (float)Number(args["z"]);
        Launch(target, Kind.Move, args, start, end);
    }

    public static void ScaleTo(GameObject target, Vector3 scale, float time) => ScaleTo(target, Hash("scale", scale, "time", time));
    public static void ScaleTo(GameObject target, Hashtable args)
    {
        args = Clean(args);
        Launch(target, Kind.Scale, args, target.transform.localScale, (Vector3)args["scale"]);
    }

    // Jumps to "scale" and returns to the current scale.
    public static void ScaleFrom(GameObject target, Hashtable args)
    {
        args = Clean(args);
        var end = target.transform.localScale;
        target.transform.localScale = (Vector3)args["scale"];
        Launch(target, Kind.Scale, args, target.transform.localScale, end);
    }

    public static void RotateTo(GameObject target, Vector3 rotation, float time) =>
        Launch(target, Kind.Rotate, Hash("time", time), target.transform.rotation.eulerAngles, rotation);

    // Shakes the scale by up to "amount" and settles back where it was.
    public static void PunchScale(GameObject target, Vector3 amount, float time) =>
        Launch(target, Kind.Punch, Hash("time", time), target.transform.localScale, amount);

    static Hashtable Clean(Hashtable args)
    {
        var table = new Hashtable(args.Count);
        foreach (DictionaryEntry e in args) table[e.Key.ToString().ToLowerInvariant()] = e.Value;
        return table;
    }

    // Numbers tween as floats; colours and vectors as themselves.
    static object Number(object value) => value is int || value is double || value is long ? Convert.ToSingle(value) : value;

    /// <summary>
    /// Keys this stub never reads, such as looptype, islocal, ignoretimescale, onstart and
    /// oncompleteparams, have no effect here; iTween honours them.
    /// </summary>
    static void Launch(GameObject target, Kind kind, Hashtable args, object from, object to)
    {
        if (kind != Kind.Value)   // a new move, scale or rotation of an object replaces the one running
            foreach (var running in target.GetComponents<iTween>())
                if (running.kind == kind) Destroy(running);
        var tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.args = args;
        tween.from = from;
        tween.to = to;
        tween.delay = args.ContainsKey("delay") ? (float)Number(args["delay"]) : 0f;
        tween.duration = args.ContainsKey("time") ? (float)Number(args["time"]) : DefaultTime;
        if (args.ContainsKey("speed") && from is Vector3 a && to is Vector3 b)
            tween.duration = Vector3.Distance(a, b) / (float)Number(args["speed"]);
        var easeArg = args["easetype"];
        tween.ease = easeArg is EaseType e ? e : easeArg is string s ? (EaseType)Enum.Parse(typeof(EaseType), s, true) : EaseType.easeOutExpo;
    }

    void Update()
    {
        if (delay > 0f) { delay -= Time.deltaTime; return; }
        elapsed += Time.deltaTime;
        float t = duration <= 0f ? 1f : Mathf.Clamp01(elapsed / duration);
        var value = Apply(t);
        if (args.ContainsKey("onupdate"))
            Target("onupdatetarget").SendMessage((string)args["onupdate"], value, SendMessageOptions.DontRequireReceiver);
        if (t < 1f) return;
        Destroy(this);
        if (args.ContainsKey("oncomplete"))
            Target("oncompletetarget").SendMessage((string)args["oncomplete"], SendMessageOptions.DontRequireReceiver);
    }

    GameObject Target(string key) => args[key] as GameObject ?? gameObject;

    /// <summary>
    /// Only Color, Vector3, Vector2 and plain numbers are tweened by value here; iTween's ValueTo
    /// also takes Rect.
    /// </summary>
    object Apply(float t)
    {
        float k = Ease(ease, t);
        switch (kind)
        {
            case Kind.Move:
                return transform.position = Vector3.Lerp((Vector3)from, (Vector3)to, k);
            case Kind.Scale:
                return transform.localScale = Vector3.Lerp((Vector3)from, (Vector3)to, k);
            case Kind.Punch:
                return transform.localScale = (Vector3)from + (Vector3)to * ((float)Math.Sin(t * Mathf.PI * 4f) * (1f - t));
            case Kind.Rotate:
                Vector3 f = (Vector3)from, e = (Vector3)to;
                var angles = new Vector3(f.x + Turn(f.x, e.x) * k, f.y + Turn(f.y, e.y) * k, f.z + Turn(f.z, e.z) * k);
                transform.rotation = Quaternion.Euler(angles);
                return angles;
            default:
                if (from is Color c0 && to is Color c1) return Color.Lerp(c0, c1, k);
                if (from is Vector3 v0 && to is Vector3 v1) return Vector3.Lerp(v0, v1, k);
                if (from is Vector2 w0 && to is Vector2 w1) return Vector2.Lerp(w0, w1, k);
                float a = (float)from, b = (float)to;
                return a + (b - a) * k;
        }
    }

    // The shorter way round from one angle to another, in degrees.
    static float Turn(float from, float to)
    {
        float d = (to - from) % 360f;
        return d > 180f ? d - 360f : d < -180f ? d + 360f : d;
    }

    static float Ease(EaseType type, float t)
    {
        switch (type)
        {
            case EaseType.easeInSine: return 1f - (float)Math.Cos(t * Mathf.PI / 2f);
            case EaseType.easeOutSine: return (float)Math.Sin(t * Mathf.PI / 2f);
            case EaseType.easeInOutSine: return (1f - (float)Math.Cos(t * Mathf.PI)) / 2f;
            case EaseType.easeOutQuad: return 1f - (1f - t) * (1f - t);
            case EaseType.easeInOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
            case EaseType.easeInCubic: return t * t * t;
            case EaseType.easeOutCubic: return 1f - Mathf.Pow(1f - t, 3f);
            case EaseType.easeOutCirc: return (float)Math.Sqrt(1f - (t - 1f) * (t - 1f));
            case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
            case EaseType.easeInOutExpo:
                if (t <= 0f || t >= 1f) return t;
                return t < 0.5f ? Mathf.Pow(2f, 20f * t - 10f) / 2f : (2f - Mathf.Pow(2f, -20f * t + 10f)) / 2f;
            case EaseType.easeOutBack:
                const float s = 1.70158f;
                return 1f + (s + 1f) * Mathf.Pow(t - 1f, 3f) + s * (t - 1f) * (t - 1f);
            default: return t;
        }
    }
}
