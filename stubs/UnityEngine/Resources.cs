// Stand-in for UnityEngine.Resources (Unity cannot be had here): the host registers what each
// path holds; missing art (a clip or a texture) is a blank placeholder.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Func<Object>> s_Makers = new Dictionary<string, Func<Object>>();
        static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

        // Stand-in only: what Load returns for the path, made on the first load.
        public static void Register(string path, Func<Object> make)
        {
            s_Makers[path] = make;
            s_Loaded.Remove(path);
        }

        public static Object Load(string path) { return Load<Object>(path); }

        public static T Load<T>(string path) where T : Object
        {
            if (s_Loaded.TryGetValue(path, out Object found) && found) return found as T;
            Object made = null;
            if (s_Makers.TryGetValue(path, out Func<Object> make)) made = make();
            else if (typeof(T) == typeof(AudioClip)) made = AudioClip.Create(path, 44100, 1, 44100, false);
            else if (typeof(T) == typeof(Texture2D)) made = new Texture2D(4, 4);
            if (made == null) return null;
            made.name = path.Substring(path.LastIndexOf('/') + 1);
            s_Loaded[path] = made;
            return made as T;
        }
    }
}
