// Stand-in for the LeanTween tweening asset (no registry serves it): the tweens the game's scripts
// call, advanced by the player loop over game time. Ease setters interpolate linearly.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LTDescr
{
    internal GameObject target;
    internal float duration, passed;
    internal int loops = 1;
    internal bool pingPong;
    internal Action<float> apply;
    internal Action onComplete;
    internal Action<float> onUpdate;

    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
    public LTDescr setOnUpdate(Action<float> onUpdate) { this.onUpdate = onUpdate; return this; }
    public LTDescr setLoopCount(int count) { loops = count; return this; }
    public LTDescr setLoopPingPong() { pingPong = true; loops = -1; return this; }
    public LTDescr setEaseInCubic() => this;
    public LTDescr setEaseInOutBack() => this;
    public LTDescr setEaseInOutCirc() => this;
    public LTDescr setEaseInQuart() => this;
    public LTDescr setEaseInSine() => this;
    public LTDescr setEaseOutBack() => this;
    public LTDescr setEaseOutCirc() => this;
    public LTDescr setEaseOutCubic() => this;
    public LTDescr setEaseOutQuart() => this;
    public LTDescr setEaseOutSine() => this;

    /// <summary>Moves on by dt; true once every loop has run.</summary>
    internal bool Advance(float dt)
    {
        passed += dt;
        float t = duration <= 0 ? 1 : Math.Min(passed / duration, 1f);
        apply?.Invoke(t);
        if (t < 1) return false;
        if (loops < 0 || --loops > 0)
        {
            passed = 0;
            if (pingPong) { var forward = apply; apply = x => forward(1 - x); }
            return false;
        }
        return true;
    }
}

internal static class Tweens
{
    internal static readonly List<LTDescr> all = new List<LTDescr>();

    internal static void Advance(float dt)
    {
        foreach (var tween in all.ToList())
        {
            if (!all.Contains(tween)) continue;
            if (!ReferenceEquals(tween.target, null) && !tween.target) { all.Remove(tween); continue; }
            bool finished;
            // An exception thrown while stepping a tween is logged and the tween counts as
            // finished, so it is dropped and its onComplete still runs; LeanTween's own update
            // lets the exception escape.
            try { finished = tween.Advance(dt); }
            catch (Exception e) { Debug.LogException(e); finished = true; }
            if (!finished) continue;
            all.Remove(tween);
            try { tween.onComplete?.Invoke(); } catch (Exception e) { Debug.LogException(e); }
        }
    }
}

public static class LeanTween
{
    static LTDescr Add(GameObject target, float time, Action<float> apply)
    {
        var d = new LTDescr { target = target, duration = time };
        d.apply = apply;
        if (time <= 0) apply?.Invoke(1);
        Tweens.all.Add(d);
        return d;
    }

    static LTDescr Vector(GameObject go, Vector3 from, Vector3 to, float time, Action<Vector3> set) =>
        Add(go, time, t => set(Vector3.LerpUnclamped(from, to, t)));

    static float Alpha(GameObject go)
    {
        var r = go.GetComponent<Renderer>();
        if (r != null) return r.material.color.a;
        var g = go.GetComponent<CanvasGroup>();
        return g != null ? g.alpha : 1;
    }

    static void SetAlpha(GameObject go, float a)
    {
        var r = go.GetComponent<Renderer>();
        if (r != null) { var c = r.material.color; c.a = a; r.material.color = c; return; }
        var g = go.GetComponent<CanvasGroup>();
        if (g != null) g.alpha = a;
    }

    public static LTDescr alpha(GameObject go, float to, float time)
    {
        float from = Alpha(go);
        return Add(go, time, t => SetAlpha(go, from + (to - from) * t));
    }

    public static LTDescr alphaCanvas(CanvasGroup group, float to, float time)
    {
        float from = group.alpha;
        return Add(group.gameObject, time, t => group.alpha = from + (to - from) * t);
    }

    public static LTDescr color(GameObject go, Color to, float time)
    {
        var material = go.GetComponent<Renderer>()?.material;
        var from = material?.color ?? Color.white;
        return Add(go, time, t => { if (material != null) material.color = Color.Lerp(from, to, t); });
    }

    public static LTDescr move(GameObject go, Vector3 to, float time) =>
        Vector(go, go.transform.position, to, time, v => go.transform.position = v);

    public static LTDescr move(GameObject go, Transform to, float time)
    {
        var from = go.transform.position;
        return Add(go, time, t => { if (to) go.transform.position = Vector3.LerpUnclamped(from, to.position, t); });
    }

    public static LTDescr moveLocal(GameObject go, Vector3 to, float time) =>
        Vector(go, go.transform.localPosition, to, time, v => go.transform.localPosition = v);

    public static LTDescr scale(GameObject go, Vector3 to, float time) =>
        Vector(go, go.transform.localScale, to, time, v => go.transform.localScale = v);

    public static LTDescr rotate(GameObject go, Vector3 to, float time) =>
        Vector(go, go.transform.rotation.eulerAngles, to, time, v => go.transform.rotation = Quaternion.Euler(v));

    public static LTDescr rotateLocal(GameObject go, Vector3 to, float time) =>
        Vector(go, go.transform.localRotation.eulerAngles, to, time, v => go.transform.localRotation = Quaternion.Euler(v));

    public static LTDescr value(float from, float to, float time)
    {
        var d = Add(null, time, null);
        d.apply = t => d.onUpdate?.Invoke(from + (to - from) * t);
        return d;
    }

    public static LTDescr delayedCall(float delay, Action callback) => Add(null, delay, null).setOnComplete(callback);
    public static LTDescr delayedCall(GameObject go, float delay, Action callback) => Add(go, delay, null).setOnComplete(callback);

    public static void cancel(GameObject go) => Tweens.all.RemoveAll(d => ReferenceEquals(d.target, go));
}
