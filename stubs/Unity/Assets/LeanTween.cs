// Stands in for LeanTween (and its LeanTweenVisual editor component): tweens really advance with the player loop and call back.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public enum LeanTweenType
{
    notUsed, linear, easeOutQuad, easeInOutQuad, easeOutCubic, easeOutExpo, easeInCirc, easeInOutBack, once, clamp, pingPong
}

public class LTDescr
{
    internal enum Kind { Value, Alpha, AlphaCanvas, Move, MoveY, MoveLocal, MoveLocalY, RotateZ, Scale, Call }

    public int id { get; internal set; }
    internal GameObject target;
    internal bool hasTarget;
    internal Kind kind;
    internal Vector3 from;
    internal Vector3 to;
    internal float time;
    internal float delay;
    internal float passed;
    internal bool hasFrom;
    internal bool started;
    internal bool paused;
    internal bool removed;
    internal bool recursive = true;
    internal int direction = 1;
    internal int loopCount;
    internal LeanTweenType loopType = LeanTweenType.once;
    internal LeanTweenType ease = LeanTweenType.linear;
    internal Action onComplete;
    internal Action<float> onUpdate;

    public LTDescr setDelay(float delay) { this.delay = delay; return this; }
    public LTDescr setEaseLinear() { ease = LeanTweenType.linear; return this; }
    public LTDescr setEaseOutQuad() { ease = LeanTweenType.easeOutQuad; return this; }
    public LTDescr setEaseInOutQuad() { ease = LeanTweenType.easeInOutQuad; return this; }
    public LTDescr setEaseOutCubic() { ease = LeanTweenType.easeOutCubic; return this; }
    public LTDescr setEaseOutExpo() { ease = LeanTweenType.easeOutExpo; return this; }
    public LTDescr setEaseInCirc() { ease = LeanTweenType.easeInCirc; return this; }
    public LTDescr setFrom(Vector3 from) { this.from = from; hasFrom = true; return this; }
    public LTDescr setFrom(float from) { return setFrom(new Vector3(from, 0f, 0f)); }
    public LTDescr setLoopType(LeanTweenType loopType) { this.loopType = loopType; return this; }
    public LTDescr setLoopCount(int loopCount) { loopType = LeanTweenType.clamp; this.loopCount = loopCount; return this; }
    public LTDescr setLoopPingPong() { loopType = LeanTweenType.pingPong; loopCount = loopCount == 0 ? -1 : loopCount; return this; }
    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
    public LTDescr setOnUpdate(Action<float> onUpdate) { this.onUpdate = onUpdate; return this; }
    public LTDescr setRecursive(bool useRecursion) { recursive = useRecursion; return this; }

    /// <summary>Applies the tween at once instead of waiting for the next frame.</summary>
    public LTDescr updateNow() { LeanTween.Step(this, 0f); return this; }

    internal Vector3 Read()
    {
        Transform t = target.transform;
        switch (kind)
        {
            case Kind.Alpha:
                Graphic[] gs = target.GetComponents<Graphic>();
                return new Vector3(gs.Length > 0 ? gs[0].color.a : 1f, 0f, 0f);
            case Kind.AlphaCanvas: return new Vector3(target.GetComponent<CanvasGroup>().alpha, 0f, 0f);
            case Kind.Move: return ((RectTransform)t).anchoredPosition3D;
            case Kind.MoveY: return new Vector3(((RectTransform)t).anchoredPosition3D.y, 0f, 0f);
            case Kind.MoveLocal: return t.localPosition;
            case Kind.MoveLocalY: return new Vector3(t.localPosition.y, 0f, 0f);
            case Kind.RotateZ: return new Vector3(t.localEulerAngles.z, 0f, 0f);
            case Kind.Scale: return t.localScale;
            default: return from;
        }
    }

    internal void Apply(Vector3 v)
    {
        if (kind == Kind.Value || kind == Kind.Call)
        {
            return;
        }
        Transform t = target.transform;
        switch (kind)
        {
            case Kind.Alpha:
                foreach (Graphic g in recursive ? target.GetComponentsInChildren<Graphic>() : target.GetComponents<Graphic>())
                {
                    Color c = g.color;
                    c.a = v.x;
                    g.color = c;
                }
                break;
            case Kind.AlphaCanvas: target.GetComponent<CanvasGroup>().alpha = v.x; break;
            case Kind.Move: ((RectTransform)t).anchoredPosition3D = v; break;
            case Kind.MoveY:
                Vector3 a = ((RectTransform)t).anchoredPosition3D;
                ((RectTransform)t).anchoredPosition3D = new Vector3(a.x, v.x, a.z);
                break;
            case Kind.MoveLocal: t.localPosition = v; break;
            case Kind.MoveLocalY: t.localPosition = new Vector3(t.localPosition.x, v.x, t.localPosition.z); break;
            case Kind.RotateZ:
                Vector3 e = t.localEulerAngles;
                t.localEulerAngles = new Vector3(e.x, e.y, v.x);
                break;
            case Kind.Scale: t.localScale = v; break;
        }
    }

    internal float Ease(float r)
    {
        switch (ease)
        {
            case LeanTweenType.easeOutQuad: return 1f - (1f - r) * (1f - r);
            case LeanTweenType.easeInOutQuad: return r < 0.5f ? 2f * r * r : 1f - (2f - 2f * r) * (2f - 2f * r) / 2f;
            case LeanTweenType.easeOutCubic: return 1f - (1f - r) * (1f - r) * (1f - r);
            case LeanTweenType.easeOutExpo: return r >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * r);
            case LeanTweenType.easeInCirc: return 1f - Mathf.Sqrt(1f - r * r);
            default: return r;
        }
    }
}

public static class LeanTween
{
    /// <summary>
    /// The list grows without bound in this stub, unlike LeanTween, which keeps a fixed number of
    /// tween slots sized by LeanTween.init.
    /// </summary>
    static readonly List<LTDescr> s_Tweens = new List<LTDescr>();
    static int s_LastId;
    static bool s_Hooked;

    static LTDescr Push(GameObject target, LTDescr.Kind kind, Vector3 to, float time)
    {
        if (!s_Hooked)
        {
            s_Hooked = true;
            UnityEngine.StandIn.PlayerLoop.Frame += Update;
        }
        var d = new LTDescr { id = ++s_LastId, target = target, hasTarget = target is not null, kind = kind, to = to, time = time };
        s_Tweens.Add(d);
        return d;
    }

    static void Update()
    {
        float dt = Time.deltaTime;
        foreach (LTDescr d in s_Tweens.ToArray())
        {
            if (!d.removed)
            {
                try
                {
                    Step(d, dt);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }

    internal static void Step(LTDescr d, float dt)
    {
        if (d.removed || d.paused)
        {
            return;
        }
        if (d.hasTarget && d.target == null)
        {
            Remove(d);
            return;
        }
        if (d.delay > 0f)
        {
            d.delay -= dt;
            if (d.delay > 0f)
            {
                return;
            }
            dt = 0f;
        }
        if (!d.started)
        {
            d.started = true;
            if (!d.hasFrom)
            {
                d.from = d.hasTarget ? d.Read() : d.from;
            }
        }
        d.passed += dt * d.direction;
        bool ended = d.direction > 0 ? d.passed >= d.time : d.passed <= 0f;
        float ratio = d.time <= 0f ? 1f : Mathf.Clamp01(d.passed / d.time);
        Vector3 v = d.from + (d.to - d.from) * d.Ease(ratio);
        d.Apply(v);
        d.onUpdate?.Invoke(v.x);
        if (!ended || d.removed)
        {
            return;
        }
        if (d.loopType == LeanTweenType.once || d.loopCount == 1)
        {
            Remove(d);
            d.onComplete?.Invoke();
            return;
        }
        if (d.loopCount > 1)
        {
            d.loopCount--;
        }
        if (d.loopType == LeanTweenType.pingPong)
        {
            d.direction = -d.direction;
        }
        else
        {
            d.passed = 0f;
        }
    }

    static void Remove(LTDescr d)
    {
        d.removed = true;
        s_Tweens.Remove(d);
    }

    public static LTDescr value(float from, float to, float time) { return Push(null, LTDescr.Kind.Value, new Vector3(to, 0f, 0f), time).setFrom(from); }
    public static LTDescr alpha(RectTransform rectTrans, float to, float time) { return Push(rectTrans.gameObject, LTDescr.Kind.Alpha, new Vector3(to, 0f, 0f), time); }
    public static LTDescr alphaCanvas(CanvasGroup canvasGroup, float to, float time) { return Push(canvasGroup.gameObject, LTDescr.Kind.AlphaCanvas, new Vector3(to, 0f, 0f), time); }
    public static LTDescr move(RectTransform rectTrans, Vector3 to, float time) { return Push(rectTrans.gameObject, LTDescr.Kind.Move, to, time); }
    public static LTDescr moveY(RectTransform rectTrans, float to, float time) { return Push(rectTrans.gameObject, LTDescr.Kind.MoveY, new Vector3(to, 0f, 0f), time); }
    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time) { return Push(gameObject, LTDescr.Kind.MoveLocal, to, time); }
    public static LTDescr moveLocalY(GameObject gameObject, float to, float time) { return Push(gameObject, LTDescr.Kind.MoveLocalY, new Vector3(to, 0f, 0f), time); }
    public static LTDescr rotateZ(GameObject gameObject, float to, float time) { return Push(gameObject, LTDescr.Kind.RotateZ, new Vector3(to, 0f, 0f), time); }
    public static LTDescr scale(GameObject gameObject, Vector3 to, float time) { return Push(gameObject, LTDescr.Kind.Scale, to, time); }
    public static LTDescr delayedCall(float delayTime, Action callback) { return delayedCall(null, delayTime, callback); }
    public static LTDescr delayedCall(GameObject gameObject, float delayTime, Action callback) { return Push(gameObject, LTDescr.Kind.Call, Vector3.zero, delayTime).setOnComplete(callback); }

    public static void cancel(int uniqueId)
    {
        LTDescr d = s_Tweens.Find(t => t.id == uniqueId);
        if (d != null)
        {
            Remove(d);
        }
    }

    public static void cancel(GameObject gameObject)
    {
        foreach (LTDescr d in s_Tweens.FindAll(t => ReferenceEquals(t.target, gameObject)))
        {
            Remove(d);
        }
    }

    public static void cancel(RectTransform rectTransform) { cancel(rectTransform.gameObject); }

    public static void cancelAll()
    {
        foreach (LTDescr d in s_Tweens.ToArray())
        {
            Remove(d);
        }
    }

    public static void pause(GameObject gameObject)
    {
        s_Tweens.FindAll(t => ReferenceEquals(t.target, gameObject)).ForEach(t => t.paused = true);
    }
}

public static class LeanTweenExt
{
    public static LTDescr LeanAlpha(this RectTransform rectTransform, float to, float time) { return LeanTween.alpha(rectTransform, to, time); }
    public static LTDescr LeanMoveLocal(this Transform transform, Vector3 to, float time) { return LeanTween.moveLocal(transform.gameObject, to, time); }
    public static LTDescr LeanScale(this Transform transform, Vector3 to, float time) { return LeanTween.scale(transform.gameObject, to, time); }
}

namespace DentedPixel.LTEditor
{
    /// <summary>Plays the tween groups set up on it in the editor; a prefab built by the stand-in has none.</summary>
    public class LeanTweenVisual : MonoBehaviour
    {
        public void buildAllTweensAgainNow() { }
    }
}
