// Stand-in for UnityEngine.SceneManagement (Unity cannot be had here). Scene files are not
// written: the host registers a builder per scene name, and a load runs it as Unity loads a scene
// (at the end of the frame, after the last scene's objects are gone, DontDestroyOnLoad kept).
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> s_Builders = new Dictionary<string, Action>();
        static string s_Active = "", s_Pending;

        // Stand-in only: raised after each load with the scene's name.
        public static event Action<string> Loaded;

        public static void Register(string sceneName, Action build) { s_Builders[sceneName] = build; }

        public static Scene GetActiveScene() { return new Scene { name = s_Active }; }

        public static void LoadScene(string sceneName) { s_Pending = sceneName; }

        internal static void Reset()
        {
            s_Active = "";
            s_Pending = null;
        }

        internal static void LoadPending()
        {
            if (s_Pending == null) return;
            string name = s_Pending;
            s_Pending = null;
            if (!s_Builders.TryGetValue(name, out Action build))
            {
                Engine.Report(new ArgumentException("Scene '" + name + "' is not registered"));
                return;
            }
            Engine.Unload();
            s_Active = name;
            Engine.Load(build);
            Loaded?.Invoke(name);
        }
    }
}
