// Stand-in only (no Unity counterpart): the part of the Unity engine that runs the game. It holds
// the live objects, runs the lifecycle (Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate,
// OnDisable, OnDestroy), coroutines and Invoke timers, deferred Destroy, Instantiate's copy and
// SendMessage. The host and the tests drive it a frame at a time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Each Step advances game time by exactly this much and runs exactly one FixedUpdate and
        /// one physics step, unlike Unity, where frame time varies and a frame can hold zero or
        /// several fixed steps.
        /// </summary>
        public const float FrameTime = 0.02f;

        // Exceptions thrown by game code; Unity logs them and goes on with the frame.
        public static readonly List<Exception> Errors = new List<Exception>();

        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly Dictionary<Type, int> s_Order = new Dictionary<Type, int>();
        static List<Component> s_Pending = new List<Component>();
        static readonly List<Routine> s_Routines = new List<Routine>();
        static readonly List<Invocation> s_Invokes = new List<Invocation>();
        static readonly List<KeyValuePair<double, Action>> s_Deferred = new List<KeyValuePair<double, Action>>();
        static readonly List<KeyValuePair<Object, double>> s_Doomed = new List<KeyValuePair<Object, double>>();
        static readonly Dictionary<string, MethodInfo[]> s_Methods = new Dictionary<string, MethodInfo[]>();
        static int s_Suspend, s_AssetMode, s_Frame, s_FixedStep;
        static double s_Time;
        static bool s_InEndOfFrame;

        internal static bool AssetMode { get { return s_AssetMode > 0; } }
        internal static float time { get { return (float)s_Time; } }

        class Routine
        {
            public MonoBehaviour Owner;
            public Stack<IEnumerator> Stack = new Stack<IEnumerator>();
            public object Wait;
            public double Due;
            public int Frame, FixedStep;
            public bool Done;
        }

        class Invocation
        {
            public MonoBehaviour Owner;
            public string Method;
            public double Due;
            public float Repeat;
        }

        // Builds a prefab or other asset: objects made inside are templates with no lifecycle.
        public static GameObject Asset(Func<GameObject> build)
        {
            s_AssetMode++;
            try { return build(); }
            finally { s_AssetMode--; }
        }

        // Builds live objects as a scene load does: Awake and OnEnable run once all exist.
        public static void Load(Action build)
        {
            s_Suspend++;
            try { build(); }
            finally { s_Suspend--; }
            Flush();
        }

        // Unity's Script Execution Order setting: lower runs first, 0 by default, for a type and
        // the types derived from it.
        public static void SetExecutionOrder(Type type, int order) { s_Order[type] = order; }

        static int OrderOf(Type t)
        {
            for (; t != null; t = t.BaseType)
                if (s_Order.TryGetValue(t, out int o)) return o;
            return 0;
        }

        public static IEnumerable<GameObject> Live() { return s_Objects.ToArray(); }

        // Destroys everything at once and sets time and the engine's settings back to the start.
        public static void Reset()
        {
            // Objects are only marked destroyed here and the lists dropped: no OnDisable or
            // OnDestroy runs, unlike a Unity scene unload, which calls both on the scripts it
            // removes.
            foreach (GameObject go in s_Objects)
            {
                go.m_Destroyed = true;
                foreach (Component c in go.m_Components) c.m_Destroyed = true;
            }
            s_Objects.Clear();
            s_Behaviours.Clear();
            s_Pending.Clear();
            s_Routines.Clear();
            s_Invokes.Clear();
            s_Doomed.Clear();
            s_Deferred.Clear();
            Errors.Clear();
            s_Frame = s_FixedStep = 0;
            s_Time = 0;
            s_Suspend = 0;
            SceneManagement.SceneManager.Reset();
            Input.Reset();
            PlayerPrefs.DeleteAll();
            Random.InitState(0);
            Screen.SetResolution(1024, 768, true);
            Application.systemLanguage = SystemLanguage.English;
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames; i++) Step();
        }

        public static void Step()
        {
            s_Frame++;
            s_Time = s_Frame * (double)FrameTime;
            Input.BeginFrame();
            RunStarts();
            s_FixedStep++;
            foreach (MonoBehaviour mb in Running()) Call(mb, "FixedUpdate");
            Physics2D.Step();
            ResumeRoutines(r => r.Wait is WaitForFixedUpdate && r.FixedStep < s_FixedStep);
            RunStarts();
            foreach (MonoBehaviour mb in Running()) Call(mb, "Update");
            RunInvokes();
            foreach (KeyValuePair<double, Action> d in s_Deferred.ToArray())
            {
                if (d.Key > s_Time + 1e-6) continue;
                s_Deferred.Remove(d);
                try { d.Value(); }
                catch (Exception e) { Report(e); }
            }
            // Only a routine waiting on null or a WaitForSeconds resumes here, and the other two
            // resume points take only WaitForFixedUpdate and WaitForEndOfFrame; any other yielded
            // value (a number, a Coroutine) never resumes it, whereas Unity waits one frame on a
            // plain value and waits for a yielded Coroutine to end.
            ResumeRoutines(r => r.Frame < s_Frame && (r.Wait == null || r.Wait is WaitForSeconds && s_Time + 1e-6 >= r.Due));
            foreach (MonoBehaviour mb in Running()) Call(mb, "LateUpdate");
            s_InEndOfFrame = true;
            ResumeRoutines(r => r.Wait is WaitForEndOfFrame && r.Frame <= s_Frame);
            s_InEndOfFrame = false;
            for (int i = 0; i < s_Doomed.Count; i++)
            {
                if (s_Doomed[i].Value > s_Time + 1e-6) continue;
                Object o = s_Doomed[i].Key;
                s_Doomed.RemoveAt(i--);
                DestroyNow(o);
            }
            SceneManagement.SceneManager.LoadPending();
        }

        static List<MonoBehaviour> Running()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (mb.m_Started && mb.m_OnEnabled && !mb.m_Destroyed) list.Add(mb);
            return list;
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (mb.m_Started || !mb.m_OnEnabled || mb.m_Destroyed) continue;
                mb.m_Started = true;
                Call(mb, "Start");
            }
        }

        // ---- lifecycle ----

        internal static void Created(GameObject go)
        {
            if (!go.m_IsAsset) s_Objects.Add(go);
        }

        internal static void Added(Component c)
        {
            if (c.m_GameObject.m_IsAsset) return;
            if (c is MonoBehaviour mb)
            {
                int order = OrderOf(mb.GetType()), i = s_Behaviours.Count;
                while (i > 0 && OrderOf(s_Behaviours[i - 1].GetType()) > order) i--;
                s_Behaviours.Insert(i, mb);
            }
            if (s_Suspend > 0) s_Pending.Add(c);
            else if (c.m_GameObject.activeInHierarchy) Activate(c);
        }

        static void Flush()
        {
            if (s_Suspend > 0) return;
            List<Component> pending = s_Pending;
            s_Pending = new List<Component>();
            foreach (Component c in pending.OrderBy(c => OrderOf(c.GetType())))
                if (!c.m_Destroyed && c.m_GameObject.activeInHierarchy) Activate(c);
        }

        static void Activate(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.m_Destroyed) return;
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Call(mb, "Awake");
            }
            if (mb.m_Enabled && !mb.m_OnEnabled && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy)
            {
                mb.m_OnEnabled = true;
                Call(mb, "OnEnable");
            }
        }

        static void Deactivate(Component c)
        {
            if (!(c is MonoBehaviour mb) || !mb.m_OnEnabled) return;
            mb.m_OnEnabled = false;
            Call(mb, "OnDisable");
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.m_GameObject.m_IsAsset || s_Suspend > 0 || !(b is MonoBehaviour mb) || !mb.m_Awoken) return;
            if (b.m_Enabled) Activate(b);
            else Deactivate(b);
        }

        internal static void HierarchyChanged(GameObject go, bool wasActive)
        {
            if (go.m_IsAsset || s_Suspend > 0 || go.m_Destroyed) return;
            bool now = go.activeInHierarchy;
            if (now != wasActive) Walk(go, now);
        }

        // Runs OnEnable or OnDisable down from an object whose activeInHierarchy changed, into the
        // children active themselves; going inactive also stops the coroutines.
        static void Walk(GameObject go, bool active)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (active) Activate(c);
                else
                {
                    Deactivate(c);
                    if (c is MonoBehaviour mb) StopCoroutines(mb);
                }
            }
            foreach (Transform t in go.transform.m_Children.ToArray())
                if (t.gameObject.m_ActiveSelf) Walk(t.gameObject, active);
        }

        // ---- destruction ----

        internal static void Destroy(Object obj, float t)
        {
            if (obj) s_Doomed.Add(new KeyValuePair<Object, double>(obj, s_Time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy && !go.m_IsAsset) Walk(go, false);
                Kill(go);
                if (go.transform.m_Parent != null) go.transform.m_Parent.m_Children.Remove(go.transform);
                go.transform.m_Parent = null;
            }
            else if (obj is Component c)
            {
                // Destroying a Transform is passed over silently here; Unity refuses it as well
                // but logs an error.
                if (c is Transform) return;
                Deactivate(c);
                if (c is MonoBehaviour mb && mb.m_Awoken) Call(mb, "OnDestroy");
                c.m_Destroyed = true;
                c.m_GameObject.m_Components.Remove(c);
                Forget(c);
            }
            else obj.m_Destroyed = true;
        }

        static void Kill(GameObject go)
        {
            foreach (Transform t in go.transform.m_Children.ToArray()) Kill(t.gameObject);
            foreach (Component c in go.m_Components.ToArray())
                if (c is MonoBehaviour mb && mb.m_Awoken && !mb.m_Destroyed) Call(mb, "OnDestroy");
            go.m_Destroyed = true;
            foreach (Component c in go.m_Components)
            {
                c.m_Destroyed = true;
                Forget(c);
            }
            s_Objects.Remove(go);
        }

        static void Forget(Component c)
        {
            if (!(c is MonoBehaviour mb)) return;
            s_Behaviours.Remove(mb);
            StopCoroutines(mb);
            s_Invokes.RemoveAll(i => i.Owner == mb);
        }

        // The objects a scene load removes: every root not kept by DontDestroyOnLoad.
        internal static void Unload()
        {
            foreach (GameObject go in s_Objects.ToArray())
                if (!go.m_Destroyed && go.transform.m_Parent == null && !go.m_DontDestroy) DestroyNow(go);
            s_Doomed.RemoveAll(d => !d.Key);
        }

        // ---- Instantiate ----

        internal static Object Clone(Object original)
        {
            GameObject src = original is Component oc ? oc.gameObject : original as GameObject;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (src == null)
            {
                Object copy = (Object)RuntimeHelpers.GetUninitializedObject(original.GetType());
                copy.m_InstanceID = new Object().m_InstanceID;
                CopyFields(original, copy, map, true);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            s_Suspend++;
            GameObject root;
            try
            {
                root = CopyTree(src, null, map);
                foreach (KeyValuePair<object, object> pair in map.ToArray())
                    if (pair.Key is Component c) CopyFields(c, pair.Value, map, c.GetType().Namespace == "UnityEngine");
                root.name = src.name + "(Clone)";
                root.transform.localPosition = src.transform.position;
                root.transform.localRotation = src.transform.rotation;
            }
            finally { s_Suspend--; }
            Flush();
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(src.name);
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.layer = src.layer;
            go.tag = src.tag;
            if (parent != null)
            {
                go.transform.m_Parent = parent;
                parent.m_Children.Add(go.transform);
            }
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (Component c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.m_GameObject = go;
                if (c is Behaviour b) ((Behaviour)copy).m_Enabled = b.m_Enabled;
                go.m_Components.Add(copy);
                map[c] = copy;
            }
            foreach (Component c in go.m_Components)
                if (!(c is Transform)) Added(c);
            foreach (Transform t in src.transform.m_Children) CopyTree(t.gameObject, go.transform, map);
            return go;
        }

        // Copies what Unity would carry over: every field of the engine's own types, and the
        // serialized fields (public or [SerializeField]) of scripts. References into the copied
        // tree point at the copies.
        static void CopyFields(object src, object dst, Dictionary<object, object> map, bool all)
        {
            for (Type t = src.GetType(); t != null && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized) continue;
                    if (!all && (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField))) || !Serializable(f.FieldType))) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map, all));
                }
            }
        }

        static object CopyValue(object v, Dictionary<object, object> map, bool all)
        {
            if (v == null || v is string || v.GetType().IsValueType || v is Delegate) return v;
            if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
            if (map.TryGetValue(v, out object done)) return done;
            if (v is Array a)
            {
                Array copy = (Array)a.Clone();
                map[v] = copy;
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map, all), i);
                return copy;
            }
            if (v is IList list && v.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(v.GetType());
                map[v] = copy;
                foreach (object item in list) copy.Add(CopyValue(item, map, all));
                return copy;
            }
            if (!v.GetType().IsSerializable) return all ? v : null;
            object obj = RuntimeHelpers.GetUninitializedObject(v.GetType());
            map[v] = obj;
            CopyFields(v, obj, map, all);
            return obj;
        }

        static bool Serializable(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract && !typeof(Object).IsAssignableFrom(t)) return false;
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsSerializable || t.IsValueType && t.Namespace == "UnityEngine";
        }

        // ---- messages ----

        static MethodInfo[] Methods(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            if (s_Methods.TryGetValue(key, out MethodInfo[] found)) return found;
            List<MethodInfo> list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsAbstract && !list.Exists(x => x.GetBaseDefinition() == m.GetBaseDefinition())) list.Add(m);
            return s_Methods[key] = list.ToArray();
        }

        static void Call(MonoBehaviour mb, string name)
        {
            foreach (MethodInfo m in Methods(mb.GetType(), name))
            {
                if (m.GetParameters().Length != 0) continue;
                object r = Invoke(mb, m, null);
                if (r is IEnumerator e) StartCoroutine(mb, e);
                return;
            }
        }

        // SendMessage: every MonoBehaviour on the object with a method of that name that takes
        // no argument or one the value fits.
        internal static void Send(GameObject go, string name, object value)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.m_Destroyed) continue;
                MethodInfo best = null;
                foreach (MethodInfo m in Methods(mb.GetType(), name))
                {
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))) { best = m; break; }
                    if (ps.Length == 0 && best == null) best = m;
                }
                if (best == null) continue;
                object r = Invoke(mb, best, best.GetParameters().Length == 1 ? new object[] { value } : null);
                if (r is IEnumerator e) StartCoroutine(mb, e);
            }
        }

        static object Invoke(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Report(e.InnerException); }
            return null;
        }

        internal static void Report(Exception e)
        {
            Errors.Add(e);
            Console.Error.WriteLine(e);
        }

        // ---- coroutines and Invoke ----

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Routine r = new Routine { Owner = owner };
            r.Stack.Push(routine);
            s_Routines.Add(r);
            Advance(r);
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Routine r in s_Routines)
                if (r.Owner == owner) r.Done = true;
            s_Routines.RemoveAll(r => r.Done);
        }

        static void ResumeRoutines(Predicate<Routine> ready)
        {
            foreach (Routine r in s_Routines.ToArray())
                if (!r.Done && ready(r)) Advance(r);
            s_Routines.RemoveAll(r => r.Done);
        }

        static void Advance(Routine r)
        {
            while (!r.Done)
            {
                if (!r.Owner || !r.Owner.m_GameObject.activeInHierarchy) { r.Done = true; return; }
                IEnumerator top = r.Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Report(e); r.Done = true; return; }
                if (!more)
                {
                    r.Stack.Pop();
                    if (r.Stack.Count == 0) r.Done = true;
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    r.Stack.Push(nested);
                    continue;
                }
                r.Wait = top.Current;
                r.Frame = s_InEndOfFrame && r.Wait is WaitForEndOfFrame ? s_Frame + 1 : s_Frame;
                r.FixedStep = s_FixedStep;
                if (r.Wait is WaitForSeconds w) r.Due = s_Time + w.m_Seconds;
                return;
            }
        }

        // Stand-in only: a device or service stand-in answers after this much game time, in the
        // Update phase of a later frame.
        public static void Defer(float seconds, Action action)
        {
            s_Deferred.Add(new KeyValuePair<double, Action>(s_Time + Math.Max(seconds, FrameTime), action));
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            s_Invokes.Add(new Invocation { Owner = owner, Method = method, Due = s_Time + time, Repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            s_Invokes.RemoveAll(i => i.Owner == owner && i.Method == method);
        }

        static void RunInvokes()
        {
            foreach (Invocation i in s_Invokes.ToArray())
            {
                if (!s_Invokes.Contains(i) || i.Due > s_Time + 1e-6) continue;
                if (i.Repeat > 0) i.Due += i.Repeat;
                else s_Invokes.Remove(i);
                if (i.Owner) Call(i.Owner, i.Method);
            }
        }
    }
}
