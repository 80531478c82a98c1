// Stand-in for the iTween plug-in: MoveTo, MoveFrom, ScaleTo and ValueTo over time with the hashtable
// keys the scripts pass (position, scale, time, delay, easetype/ease, islocal, from, to, onupdate,
// oncomplete and their targets and params), sending its messages as iTween does.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    /// <summary>The scripts' ease types, and iTween's default.</summary>
    public enum EaseType { easeOutExpo, easeOutBack, easeInOutBack }

    string kind;
    Hashtable args;
    float delay, duration = 1f, elapsed;
    bool isLocal, running;
    EaseType ease = EaseType.easeOutExpo;
    object fromValue, toValue;

    public static void MoveTo(GameObject target, Hashtable args) => Launch(target, "move", args, false);
    public static void MoveFrom(GameObject target, Hashtable args) => Launch(target, "move", args, true);
    public static void ScaleTo(GameObject target, Hashtable args) => Launch(target, "scale", args, false);
    public static void ValueTo(GameObject target, Hashtable args) => Launch(target, "value", args, false);

    static void Launch(GameObject target, string kind, Hashtable args, bool from)
    {
        var tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.args = args;
        if (args.ContainsKey("time")) tween.duration = Convert.ToSingle(args["time"]);
        if (args.ContainsKey("delay")) tween.delay = Convert.ToSingle(args["delay"]);
        if (args.ContainsKey("islocal")) tween.isLocal = (bool)args["islocal"];
        // Only an EaseType value is read here, so a string name leaves the default easeOutExpo;
        // iTween also accepts ease types given as strings.
        if ((args.ContainsKey("easetype") ? args["easetype"] : args["ease"]) is EaseType e) tween.ease = e;
        if (kind == "value")
        {
            tween.fromValue = args["from"];
            tween.toValue = args["to"];
        }
        else if (kind == "move")
        {
            var current = tween.isLocal ? target.transform.localPosition : target.transform.position;
            // Only a Vector3 under "position" is read here; iTween also accepts a Transform there,
            // and separate x, y and z keys.
            var given = (Vector3)args["position"];
            if (from)
            {
                // MoveFrom puts the object at the given place at once and moves it back.
                tween.SetPosition(given);
                tween.toValue = current;
            }
            else tween.toValue = given;
        }
        else if (kind == "scale")
            tween.toValue = (Vector3)args["scale"];
    }

    void SetPosition(Vector3 p)
    {
        if (isLocal) transform.localPosition = p; else transform.position = p;
    }

    void Update()
    {
        if (args == null) return;
        // Scaled Time.deltaTime is always used here, because the "ignoretimescale" key that iTween
        // honours is never read.
        float dt = Time.deltaTime;
        if (!running)
        {
            delay -= dt;
            if (delay > 0) return;
            running = true;
            // A new tween of the same kind on the same object ends the ones before it.
            foreach (var other in GetComponents<iTween>()) if (other != this && other.running && other.kind == kind) Destroy(other);
            if (kind == "move") fromValue = isLocal ? transform.localPosition : transform.position;
            if (kind == "scale") fromValue = transform.localScale;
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
                // Only numbers are interpolated here; iTween's ValueTo also tweens Vector2,
                // Vector3, Color and Rect values.
                value = Mathf.LerpUnclamped(Convert.ToSingle(fromValue), Convert.ToSingle(toValue), e);
                break;
        }
        Message(args, "onupdate", value);
    }

    void Message(Hashtable a, string key, object value)
    {
        if (!a.ContainsKey(key)) return;
        var target = a[key + "target"] as GameObject ?? gameObject;
        var param = a.ContainsKey(key + "params") ? a[key + "params"] : value;
        var method = (string)a[key];
        if (param != null) target.SendMessage(method, param, SendMessageOptions.DontRequireReceiver);
        else target.SendMessage(method, SendMessageOptions.DontRequireReceiver);
    }

    static float Ease(EaseType type, float t)
    {
        const float s = 1.70158f;
        switch (type)
        {
            case EaseType.easeOutBack: { float u = t - 1; return u * u * ((s + 1) * u + s) + 1; }
            case EaseType.easeInOutBack:
            {
                float s2 = s * 1.525f;
                return t < 0.5f ? (2 * t) * (2 * t) * ((s2 + 1) * 2 * t - s2) / 2 : ((2 * t - 2) * (2 * t - 2) * ((s2 + 1) * (2 * t - 2) + s2) + 2) / 2;
            }
            default: return t == 1 ? 1 : 1 - Mathf.Pow(2, -10 * t);
        }
    }
}
