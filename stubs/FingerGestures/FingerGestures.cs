// Stand-in for FingerGestures 3 (an input asset, not at hand): Touches is the one pointer of the
// engine stand-in's Input while it is down; while the component is enabled, the pointer going down
// or up sends OnFingerDown / OnFingerUp (a FingerEvent) to every active object that has them.
using UnityEngine;

public class FingerGestures : MonoBehaviour
{
    public class Finger
    {
        public Vector2 Position { get; internal set; }
    }

    public interface IFingerList
    {
        int Count { get; }
        Finger this[int index] { get; }
    }

    class FingerList : IFingerList
    {
        public int Count { get { return Input.GetMouseButton(0) ? 1 : 0; } }
        public Finger this[int index]
        {
            get
            {
                if (index < 0 || index >= Count) throw new System.ArgumentOutOfRangeException("index");
                return new Finger { Position = Input.mousePosition };
            }
        }
    }

    static readonly FingerList s_Touches = new FingerList();

    public static IFingerList Touches { get { return s_Touches; } }

    void Update()
    {
        if (Input.GetMouseButtonDown(0)) Send("OnFingerDown");
        if (Input.GetMouseButtonUp(0)) Send("OnFingerUp");
    }

    static void Send(string message)
    {
        FingerEvent e = new FingerEvent { Position = Input.mousePosition };
        foreach (GameObject go in Engine.Live()) go.SendMessage(message, e);
    }
}

public class FingerEvent
{
    public Vector2 Position { get; internal set; }
}
