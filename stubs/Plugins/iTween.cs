// Stand-in for the iTween plug-in: MoveTo, MoveFrom, ScaleTo and ValueTo over time with the hashtable
// keys the scripts pass (position, scale, time, delay, easetype/ease, islocal, from, to, onupdate,
// oncomplete and their targets and params), sending its messages as iTween does.
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic, easeInQuart, easeOutQuart, easeInOutQuart,
        easeInQuint, easeOutQuint, easeInOutQuint, easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo,
        easeInCirc, easeOutCirc, easeInOutCirc, linear, spring, easeInBounce, easeOutBounce, easeInOutBounce, easeInBack, easeOutBack,
        easeInOutBack, easeInElastic, easeOutElastic, easeInOutElastic, punch
    }

    string kind;
    Hashtable args;
    float delay, duration = 1f, elapsed;
    bool isLocal, running, ignoreTimeScale;
    EaseType ease = EaseType.easeOutExpo;
    object fromValue, toValue;

    public static Hashtable Hash(params object[] pairs)
    {
        var h = new Hashtable();
        for (int i = 0; i + 1 < pairs.Length; i += 2) h[pairs[i]] = pairs[i + 1];
        return h;
    }

    public static void MoveTo(GameObject target, Hashtable args) => Launch(target, "move", args, false);
    public static void MoveTo(GameObject target, Vector3 position, float time) => MoveTo(target, Hash("position", position, "time", time));
    public static void MoveFrom(GameObject target, Hashtable args) => Launch(target, "move", args, true);
    public static void MoveFrom(GameObject target, Vector3 position, float time) => MoveFrom(target, Hash("position", position, "time", time));
    public static void ScaleTo(GameObject target, Hashtable args) => Launch(target, "scale", args, false);
    public static void ScaleTo(GameObject target, Vector3 scale, float time) => ScaleTo(target, Hash("scale", scale, "time", time));
    public static void ValueTo(GameObject target, Hashtable args) => Launch(target, "value", args, false);

    public static void Stop(GameObject target)
    {
        foreach (var t in target.GetComponents<iTween>()) Destroy(t);
    }
    public static void Stop(GameObject target, string type)
    {
        foreach (var t in target.GetComponents<iTween>()) if (t.kind == type.ToLowerInvariant()) Destroy(t);
    }

    static Hashtable Clean(Hashtable args)
    {
        var h = new Hashtable();
        foreach (DictionaryEntry e in args) h[e.Key.ToString().ToLowerInvariant()] = e.Value;
        return h;
    }

    static void Launch(GameObject target, string kind, Hashtable args, bool from)
    {
        args = Clean(args);
        var tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.args = args;
        if (args.ContainsKey("time")) tween.duration = Convert.ToSingle(args["time"]);
        else if (args.ContainsKey("speed")) tween.duration = 1f;
        if (args.ContainsKey("delay")) tween.delay = Convert.ToSingle(args["delay"]);
        if (args.ContainsKey("islocal")) tween.isLocal = (bool)args["islocal"];
        if (args.ContainsKey("ignoretimescale")) tween.ignoreTimeScale = (bool)args["ignoretimescale"];
        var e = args.ContainsKey("easetype") ? args["easetype"] : args["ease"];
        if (e is EaseType et) tween.ease = et;
        else if (e is string es) tween.ease = (EaseType)Enum.Parse(typeof(EaseType), es, true);
        if (kind == "value")
        {
            tween.fromValue = args["from"];
            tween.toValue = args["to"];
        }
        else if (kind == "move")
        {
            var current = tween.isLocal ? target.transform.localPosition : target.transform.position;
            var given = Target(args, "position", current, tween.isLocal);
            if (from)
            {
                // MoveFrom puts the object at the given place at once and moves it back.
                tween.SetPosition(given);
                tween.toValue = current;
            }
            else tween.toValue = given;
        }
        else if (kind == "scale")
            tween.toValue = Target(args, "scale", target.transform.localScale, true);
    }

    static Vector3 Target(Hashtable args, string key, Vector3 current, bool local)
    {
        var v = current;
        if (args[key] is Vector3 p) v = p;
        else if (args[key] is Transform t) v = key == "scale" ? t.localScale : local ? t.localPosition : t.position;
        if (args.ContainsKey("x")) v.x = Convert.ToSingle(args["x"]);
        if (args.ContainsKey("y")) v.y = Convert.ToSingle(args["y"]);
        if (args.ContainsKey("z")) v.z = Convert.ToSingle(args["z"]);
        return v;
    }

    void SetPosition(Vector3 p)
    {
        if (isLocal) transform.localPosition = p; else transform.position = p;
    }

    void Update()
    {
        if (args == null) return;
        float dt = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (!running)
        {
            delay -= dt;
            if (delay > 0) return;
            running = true;
            // A new tween of the same kind on the same object ends the ones before it.
            foreach (var other in GetComponents<iTween>()) if (other != this && other.running && other.kind == kind) Destroy(other);
            if (kind == "move") fromValue = isLocal ? transform.localPosition : transform.position;
            if (kind == "scale") fromValue = transform.localScale;
            Message(args, "onstart", null);
            dt = 0;
        }
        elapsed += dt;
        float t = duration <= 0 ? 1f : Mathf.Clamp01(elapsed / duration);
        Apply(Ease(ease, t));
        if (t >= 1f)
        {
            var done = args;
            args = null;
            Message(done, "oncomplete", null);
            Destroy(this);
        }
    }

    void Apply(float e)
    {
        object value = null;
        switch (kind)
        {
            case "move": SetPosition(Vector3.LerpUnclamped((Vector3)fromValue, (Vector3)toValue, e)); break;
            case "scale": transform.localScale = Vector3.LerpUnclamped((Vector3)fromValue, (Vector3)toValue, e); break;
            case "value":
                if (fromValue is Vector3 a3) value = Vector3.LerpUnclamped(a3, (Vector3)toValue, e);
                else if (fromValue is Vector2 a2) value = (Vector2)Vector3.LerpUnclamped(a2, (Vector2)toValue, e);
                else if (fromValue is Color c) value = new Color(Mathf.LerpUnclamped(c.r, ((Color)toValue).r, e), Mathf.LerpUnclamped(c.g, ((Color)toValue).g, e),
                    Mathf.LerpUnclamped(c.b, ((Color)toValue).b, e), Mathf.LerpUnclamped(c.a, ((Color)toValue).a, e));
                else value = Mathf.LerpUnclamped(Convert.ToSingle(fromValue), Convert.ToSingle(toValue), e);
                break;
        }
        Message(args, "onupdate", value);
    }

    void Message(Hashtable a, string key, object value)
    {
        if (!a.ContainsKey(key)) return;
        var target = a[key + "target"] as GameObject ?? gameObject;
        var param = a.ContainsKey(key + "params") ? a[key + "params"] : value;
        if (a[key] is string method)
        {
            if (param != null) target.SendMessage(method, param, SendMessageOptions.DontRequireReceiver);
            else target.SendMessage(method, SendMessageOptions.DontRequireReceiver);
        }
        else if (a[key] is Action<object> act) act(param);
    }

    static float Ease(EaseType type, float t)
    {
        const float s = 1.70158f;
        switch (type)
        {
            case EaseType.linear: return t;
            case EaseType.easeInQuad: return t * t;
            case EaseType.easeOutQuad: return -t * (t - 2);
            case EaseType.easeInOutQuad: return t < 0.5f ? 2 * t * t : -1 + (4 - 2 * t) * t;
            case EaseType.easeInCubic: return t * t * t;
            case EaseType.easeOutCubic: { float u = t - 1; return u * u * u + 1; }
            case EaseType.easeInOutCubic: return t < 0.5f ? 4 * t * t * t : (t - 1) * (2 * t - 2) * (2 * t - 2) + 1;
            case EaseType.easeInQuart: return t * t * t * t;
            case EaseType.easeOutQuart: { float u = t - 1; return 1 - u * u * u * u; }
            case EaseType.easeInOutQuart: { if (t < 0.5f) return 8 * t * t * t * t; float u = t - 1; return 1 - 8 * u * u * u * u; }
            case EaseType.easeInQuint: return t * t * t * t * t;
            case EaseType.easeOutQuint: { float u = t - 1; return 1 + u * u * u * u * u; }
            case EaseType.easeInOutQuint: { if (t < 0.5f) return 16 * t * t * t * t * t; float u = t - 1; return 1 + 16 * u * u * u * u * u; }
            case EaseType.easeInSine: return 1 - Mathf.Cos(t * Mathf.PI / 2);
            case EaseType.easeOutSine: return Mathf.Sin(t * Mathf.PI / 2);
            case EaseType.easeInOutSine: return -(Mathf.Cos(Mathf.PI * t) - 1) / 2;
            case EaseType.easeInExpo: return t == 0 ? 0 : Mathf.Pow(2, 10 * (t - 1));
            case EaseType.easeOutExpo: return t == 1 ? 1 : 1 - Mathf.Pow(2, -10 * t);
            case EaseType.easeInOutExpo: return t == 0 || t == 1 ? t : t < 0.5f ? Mathf.Pow(2, 20 * t - 10) / 2 : (2 - Mathf.Pow(2, -20 * t + 10)) / 2;
            case EaseType.easeInCirc: return 1 - Mathf.Sqrt(1 - t * t);
            case EaseType.easeOutCirc: return Mathf.Sqrt(1 - (t - 1) * (t - 1));
            case EaseType.easeInOutCirc: return t < 0.5f ? (1 - Mathf.Sqrt(1 - 4 * t * t)) / 2 : (Mathf.Sqrt(1 - (-2 * t + 2) * (-2 * t + 2)) + 1) / 2;
            case EaseType.easeInBack: return t * t * ((s + 1) * t - s);
            case EaseType.easeOutBack: { float u = t - 1; return u * u * ((s + 1) * u + s) + 1; }
            case EaseType.easeInOutBack:
            {
                float s2 = s * 1.525f;
                return t < 0.5f ? (2 * t) * (2 * t) * ((s2 + 1) * 2 * t - s2) / 2 : ((2 * t - 2) * (2 * t - 2) * ((s2 + 1) * (2 * t - 2) + s2) + 2) / 2;
            }
            case EaseType.easeOutBounce: return Bounce(t);
            case EaseType.easeInBounce: return 1 - Bounce(1 - t);
            case EaseType.easeInOutBounce: return t < 0.5f ? (1 - Bounce(1 - 2 * t)) / 2 : (1 + Bounce(2 * t - 1)) / 2;
            case EaseType.easeInElastic: return t == 0 || t == 1 ? t : -Mathf.Pow(2, 10 * t - 10) * Mathf.Sin((t * 10 - 10.75f) * (2 * Mathf.PI / 3));
            case EaseType.easeOutElastic: return t == 0 || t == 1 ? t : Mathf.Pow(2, -10 * t) * Mathf.Sin((t * 10 - 0.75f) * (2 * Mathf.PI / 3)) + 1;
            case EaseType.easeInOutElastic: return t < 0.5f ? Ease(EaseType.easeInElastic, 2 * t) / 2 : (1 + Ease(EaseType.easeOutElastic, 2 * t - 1)) / 2;
            case EaseType.spring: return Mathf.Sin(t * Mathf.PI * (0.2f + 2.5f * t * t * t)) * Mathf.Pow(1 - t, 2.2f) + t * (1 + 1.2f * (1 - t));
            case EaseType.punch: return t >= 1 ? 1 : Mathf.Sin(t * Mathf.PI);
        }
        return t;
    }

    static float Bounce(float t)
    {
        if (t < 1 / 2.75f) return 7.5625f * t * t;
        if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
        if (t < 2.5 / 2.75) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
        t -= 2.625f / 2.75f;
        return 7.5625f * t * t + 0.984375f;
    }
}
