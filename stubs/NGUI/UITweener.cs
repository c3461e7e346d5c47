// Stands in for NGUI's UITweener, TweenPosition, TweenScale, TweenAlpha and TweenRotation (written
// from the game's calls and NGUI's documented behaviour, not NGUI's code): once enabled, a tween
// waits its delay, runs from -> to over duration in game time with the method's curve, then
// disables itself (NGUI's Once style) and runs its onFinished.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Method { Linear = 0, EaseIn = 1 }

    public Method method = Method.Linear;
    public float delay, duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    float m_Factor, m_Start;
    bool m_Begun;

    void OnEnable() { m_Begun = false; }

    void Update()
    {
        float t = Time.time;
        if (!m_Begun)
        {
            m_Begun = true;
            m_Start = t + delay;
        }
        if (t < m_Start) return;
        m_Factor = duration > 0f ? m_Factor + Mathf.Min(Time.deltaTime, t - m_Start) / duration : 1f;
        if (m_Factor > 0.9999f) m_Factor = 1f;
        Sample(m_Factor);
        if (m_Factor < 1f) return;
        enabled = false;
        foreach (EventDelegate d in onFinished.ToArray()) d.Execute();
    }

    public void ResetToBeginning()
    {
        m_Begun = false;
        m_Factor = 0f;
        Sample(0f);
    }

    public void PlayForward() { enabled = true; }

    void Sample(float f) { OnUpdate(method == Method.EaseIn ? 1f - Mathf.Cos(f * Mathf.PI * 0.5f) : f); }

    protected abstract void OnUpdate(float f);

    // NGUI's Begin: the object's tween of that type (added if missing) restarts from 0 towards
    // the values set, onFinished cleared; a duration <= 0 applies the end at once.
    protected static T Setup<T>(GameObject go, float duration, Action<T> set) where T : UITweener
    {
        T tw = go.GetComponent<T>();
        if (tw == null) tw = go.AddComponent<T>();
        set(tw);
        tw.onFinished.Clear();
        tw.duration = duration;
        tw.m_Factor = 0f;
        tw.m_Begun = false;
        tw.enabled = true;
        if (duration <= 0f)
        {
            tw.m_Factor = 1f;
            tw.Sample(1f);
            tw.enabled = false;
        }
        return tw;
    }
}

// NGUI's EventDelegate as a tween's onFinished holds it: a method of a script, by name.
[Serializable]
public class EventDelegate
{
    public MonoBehaviour target;
    public string methodName;

    public EventDelegate(MonoBehaviour target, string methodName) { this.target = target; this.methodName = methodName; }

    public void Execute()
    {
        if (target) target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(target, null);
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;
    public bool worldSpace;

    Vector3 value
    {
        get { return worldSpace ? transform.position : transform.localPosition; }
        set { if (worldSpace) transform.position = value; else transform.localPosition = value; }
    }

    protected override void OnUpdate(float f) { value = Vector3.Lerp(from, to, f); }

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        return Setup<TweenPosition>(go, duration, t => { t.from = t.value; t.to = pos; });
    }

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos, bool worldSpace)
    {
        return Setup<TweenPosition>(go, duration, t => { t.worldSpace = worldSpace; t.from = t.value; t.to = pos; });
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one, to = Vector3.one;

    protected override void OnUpdate(float f) { transform.localScale = Vector3.Lerp(from, to, f); }

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        return Setup<TweenScale>(go, duration, t => { t.from = t.transform.localScale; t.to = scale; });
    }
}

// Fades the SpriteRenderer on the object.
public class TweenAlpha : UITweener
{
    public float from = 1f, to = 1f;

    float value
    {
        get { SpriteRenderer r = GetComponent<SpriteRenderer>(); return r != null ? r.color.a : 1f; }
        set
        {
            SpriteRenderer r = GetComponent<SpriteRenderer>();
            if (r == null) return;
            Color c = r.color;
            c.a = value;
            r.color = c;
        }
    }

    protected override void OnUpdate(float f) { value = Mathf.Lerp(from, to, f); }

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        return Setup<TweenAlpha>(go, duration, t => { t.from = t.value; t.to = alpha; });
    }
}

public class TweenRotation : UITweener
{
    Quaternion m_From, m_To;

    protected override void OnUpdate(float f) { transform.localRotation = Quaternion.Slerp(m_From, m_To, f); }

    public static TweenRotation Begin(GameObject go, float duration, Quaternion rot)
    {
        return Setup<TweenRotation>(go, duration, t => { t.m_From = t.transform.localRotation; t.m_To = rot; });
    }
}
