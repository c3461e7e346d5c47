// Stand-in for iTween 2 (a tweening asset, not at hand): each call adds an iTween component to the
// target that eases it over game time in Update, then sends "oncomplete" and removes itself. A
// tween that starts replaces a running one of the same kind on the object, as iTween does.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    // easeOutExpo is iTween's default, used by the calls that take no easetype.
    public enum EaseType { easeInOutQuad = 2, easeInCubic = 3, easeOutExpo = 16, linear = 21 }

    string m_Kind;
    Hashtable m_Args;
    Func<Action<float>> m_Begin;
    Action<float> m_Apply;
    float m_Time, m_Delay, m_Duration;
    EaseType m_Ease;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable h = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
        return h;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        Transform t = target.transform;
        iTween tw = Launch(target, "moveto", args);
        tw.m_Begin = () =>
        {
            Vector3 a = t.position, b = (Vector3)tw.m_Args["position"];
            tw.Speed(Vector3.Distance(a, b));
            return e => t.position = a + (b - a) * e;
        };
    }

    // Moves by an amount in the object's own axes (iTween's default space).
    public static void MoveBy(GameObject target, Hashtable args)
    {
        Transform t = target.transform;
        iTween tw = Launch(target, "moveby", args);
        tw.m_Begin = () =>
        {
            Vector3 d = new Vector3(tw.Get("x", 0), tw.Get("y", 0), 0), done = Vector3.zero;
            tw.Speed(d.magnitude);
            return e => { t.Translate(d * e - done); done = d * e; };
        };
    }

    // Turns to world euler angles, each axis the short way round.
    public static void RotateTo(GameObject target, Vector3 rotation, float time)
    {
        Transform t = target.transform;
        iTween tw = Launch(target, "rotateto", Hash("time", time));
        tw.m_Begin = () =>
        {
            Vector3 a = t.eulerAngles;
            Vector3 b = a + new Vector3(Turn(a.x, rotation.x), Turn(a.y, rotation.y), Turn(a.z, rotation.z));
            return e => t.eulerAngles = e >= 1 ? rotation : a + (b - a) * e;
        };
    }

    static float Turn(float from, float to)
    {
        float d = Mathf.Repeat(to - from, 360f);
        return d > 180f ? d - 360f : d;
    }

    // Adds euler angles in the object's own axes.
    public static void RotateAdd(GameObject target, Vector3 amount, float time)
    {
        Transform t = target.transform;
        iTween tw = Launch(target, "rotateadd", Hash("time", time));
        tw.m_Begin = () =>
        {
            Vector3 done = Vector3.zero;
            return e => { t.Rotate(amount * e - done); done = amount * e; };
        };
    }

    // Tints the SpriteRenderers of the object and its children (iTween includes children).
    public static void ColorTo(GameObject target, Color color, float time)
    {
        iTween tw = Launch(target, "colorto", Hash("time", time));
        tw.m_Begin = () =>
        {
            SpriteRenderer[] rs = target.GetComponentsInChildren<SpriteRenderer>(true);
            Color[] a = Array.ConvertAll(rs, r => r.color);
            return e =>
            {
                for (int i = 0; i < rs.Length; i++)
                    if (rs[i]) rs[i].color = new Color(a[i].r + (color.r - a[i].r) * e, a[i].g + (color.g - a[i].g) * e,
                        a[i].b + (color.b - a[i].b) * e, a[i].a + (color.a - a[i].a) * e);
            };
        };
    }

    static iTween Launch(GameObject target, string kind, Hashtable args)
    {
        iTween tw = target.AddComponent<iTween>();
        tw.m_Kind = kind;
        tw.m_Args = new Hashtable(args, StringComparer.OrdinalIgnoreCase);
        tw.m_Duration = tw.Get("time", 1f);
        tw.m_Delay = tw.Get("delay", 0f);
        tw.m_Ease = tw.m_Args["easetype"] is EaseType et ? et : EaseType.easeOutExpo;
        return tw;
    }

    float Get(string key, float fallback) { object v = m_Args[key]; return v == null ? fallback : Convert.ToSingle(v); }

    void Speed(float distance)
    {
        if (m_Args["speed"] != null) m_Duration = distance / Get("speed", 1f);
    }

    void Update()
    {
        if (m_Begin == null && m_Apply == null) return;
        m_Time += Time.deltaTime;
        if (m_Time < m_Delay - 1e-4f) return;
        if (m_Apply == null)
        {
            foreach (iTween o in GetComponents<iTween>())
                if (o != this && o.m_Kind == m_Kind && o.m_Apply != null) o.Stop();
            m_Apply = m_Begin();
            m_Begin = null;
        }
        float p = m_Duration <= 0 ? 1 : (m_Time - m_Delay) / m_Duration;
        if (p < 1 - 1e-4f)
        {
            m_Apply(Ease(m_Ease, p));
            return;
        }
        m_Apply(1);
        Stop();
        object method = m_Args["oncomplete"];
        if (method == null) return;
        GameObject to = m_Args["oncompletetarget"] as GameObject ?? gameObject;
        if (to) to.SendMessage((string)method);
    }

    void Stop()
    {
        m_Begin = null;
        m_Apply = null;
        Destroy(this);
    }

    static float Ease(EaseType e, float t)
    {
        switch (e)
        {
            case EaseType.linear: return t;
            case EaseType.easeInOutQuad: return t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
            case EaseType.easeInCubic: return t * t * t;
            default: return 1 - Mathf.Pow(2, -10 * t);
        }
    }
}
