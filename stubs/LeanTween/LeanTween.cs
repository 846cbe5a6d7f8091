// Stand-in for LeanTween: the tweens the program starts, moved linearly on the engine clock (driven by
// EngineHost.PerFrame); a tween sets its end value and calls onComplete when its time is up, a looped
// one never completes, cancel drops an object's tweens without calling onComplete.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType
{
    notUsed, linear, easeOutQuad, easeInQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic,
    easeInQuart, easeOutQuart, easeInOutQuart, easeInQuint, easeOutQuint, easeInOutQuint, easeInSine,
    easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo, easeInCirc, easeOutCirc,
    easeInOutCirc, easeInBounce, easeOutBounce, easeInOutBounce, easeInBack, easeOutBack, easeInOutBack,
    easeInElastic, easeOutElastic, easeInOutElastic, easeSpring, easeShake, punch, once, clamp, pingPong,
    animationCurve
}

public class LTDescr
{
    static int s_nextId;

    internal GameObject target;
    internal float time, delay;
    internal double start;
    internal bool started, useUnscaled;
    internal LeanTweenType loopType = LeanTweenType.once;
    internal int loopCount;
    internal Action<float> apply;       // applies progress 0..1
    internal Action begin;              // captures start values
    internal Action onComplete;

    public int id { get; } = ++s_nextId;
    public int uniqueId => id;

    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
    public LTDescr setOnComplete(Action<object> onComplete, object onCompleteParam) { this.onComplete = () => onComplete(onCompleteParam); return this; }
    public LTDescr setDelay(float delay) { this.delay = delay; return this; }
    /// <summary>
    /// Every tween here runs linearly, because the ease type is ignored. LeanTween itself shapes
    /// the progress with the chosen easing curve.
    /// </summary>
    public LTDescr setEase(LeanTweenType easeType) => this;
    public LTDescr setIgnoreTimeScale(bool useUnScaledTime) { useUnscaled = useUnScaledTime; return this; }
    public LTDescr setLoopCount(int loopCount) { this.loopCount = loopCount; if (loopType == LeanTweenType.once) loopType = LeanTweenType.clamp; return this; }

    // Any loop type but "once" repeats for ever (unless a loop count is set).
    public LTDescr setLoopType(LeanTweenType loopType)
    {
        this.loopType = loopType;
        return this;
    }

    public LTDescr setLoopClamp() => setLoopType(LeanTweenType.clamp);
    public LTDescr setLoopPingPong() => setLoopType(LeanTweenType.pingPong);
}

public class LeanTween
{
    static readonly List<LTDescr> s_tweens = new List<LTDescr>();

    static LeanTween()
    {
        EngineHost.PerFrame += Update;
        EngineHost.AfterReset += () => s_tweens.Clear();
    }

    static double Now(LTDescr d) => d.useUnscaled ? Time.unscaledTime : Time.time;

    static LTDescr Add(GameObject go, float time, Action begin, Action<float> apply)
    {
        var d = new LTDescr { target = go, time = time, begin = begin, apply = apply };
        d.start = Now(d);
        s_tweens.Add(d);
        return d;
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        var t = gameObject.transform;
        Vector3 from = default;
        return Add(gameObject, time, () => from = t.localScale, p => t.localScale = Vector3.LerpUnclamped(from, to, p));
    }

    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
    {
        var t = gameObject.transform;
        Vector3 from = default;
        return Add(gameObject, time, () => from = t.localPosition, p => t.localPosition = Vector3.LerpUnclamped(from, to, p));
    }

    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        var t = gameObject.transform;
        Vector3 from = default;
        return Add(gameObject, time, () => from = t.position, p => t.position = Vector3.LerpUnclamped(from, to, p));
    }

    public static LTDescr moveLocalX(GameObject gameObject, float to, float time)
    {
        var t = gameObject.transform;
        float from = 0;
        return Add(gameObject, time, () => from = t.localPosition.x,
            p => { var v = t.localPosition; v.x = Mathf.LerpUnclamped(from, to, p); t.localPosition = v; });
    }

    public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
    {
        var t = gameObject.transform;
        float from = 0;
        return Add(gameObject, time, () => from = t.localPosition.y,
            p => { var v = t.localPosition; v.y = Mathf.LerpUnclamped(from, to, p); t.localPosition = v; });
    }

    public static LTDescr rotateAroundLocal(GameObject gameObject, Vector3 axis, float add, float time)
    {
        var t = gameObject.transform;
        Quaternion from = Quaternion.identity;
        return Add(gameObject, time, () => from = t.localRotation,
            p => t.localRotation = from * Quaternion.AngleAxis(add * p, axis));
    }

    public static LTDescr rotateZ(GameObject gameObject, float to, float time)
    {
        var t = gameObject.transform;
        Vector3 from = default;
        return Add(gameObject, time, () => from = t.localEulerAngles,
            p => t.localEulerAngles = new Vector3(from.x, from.y, Mathf.LerpUnclamped(from.z, to, p)));
    }

    public static bool isTweening(GameObject gameObject) =>
        s_tweens.Exists(d => ReferenceEquals(d.target, gameObject));

    public static void cancel(GameObject gameObject) => s_tweens.RemoveAll(d => ReferenceEquals(d.target, gameObject));
    public static void cancel(GameObject gameObject, bool callOnComplete)
    {
        var gone = s_tweens.FindAll(d => ReferenceEquals(d.target, gameObject));
        s_tweens.RemoveAll(d => ReferenceEquals(d.target, gameObject));
        if (callOnComplete) foreach (var d in gone) Complete(d);
    }
    public static void cancel(int uniqueId) => s_tweens.RemoveAll(d => d.id == uniqueId);
    public static void cancelAll() => s_tweens.Clear();

    static void Update()
    {
        foreach (var d in s_tweens.ToArray())
        {
            if (!s_tweens.Contains(d)) continue;
            if (!d.target) { s_tweens.Remove(d); continue; }
            double elapsed = Now(d) - d.start - d.delay;
            if (elapsed < 0) continue;
            if (!d.started) { d.started = true; d.begin?.Invoke(); }
            double p = d.time > 0 ? elapsed / d.time : 1.0;
            bool loops = d.loopType != LeanTweenType.once;
            if (p < 1.0 || (loops && d.loopCount <= 0))
            {
                float f;
                if (loops && d.loopType == LeanTweenType.pingPong) { double c = p % 2.0; f = (float)(c <= 1.0 ? c : 2.0 - c); }
                else f = (float)(loops ? p % 1.0 : p);
                d.apply?.Invoke(f);
                continue;
            }
            if (loops && p < d.loopCount) { d.apply?.Invoke((float)(p % 1.0)); continue; }
            s_tweens.Remove(d);
            d.apply?.Invoke(1f);
            Complete(d);
        }
    }

    static void Complete(LTDescr d)
    {
        try { d.onComplete?.Invoke(); }
        catch (Exception e) { Debug.LogException(e); }
    }
}
