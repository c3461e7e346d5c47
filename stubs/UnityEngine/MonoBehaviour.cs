// Stand-in for UnityEngine.MonoBehaviour (Unity cannot be had here): coroutines and the timed
// Invoke calls by method name, run by Engine's frame loop, and the waits a coroutine yields.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        [System.NonSerialized] internal bool m_Awoken, m_Started, m_OnEnabled;

        public void StartCoroutine(IEnumerator routine) { Engine.StartCoroutine(this, routine); }

        public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }

        public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame { }

    public sealed class WaitForFixedUpdate { }
}
