// The host's stand-in for Unity's scene and prefab files: what each scene and prefab holds,
// registered in code, and the project settings (layers, execution order, screen).
using System;
using UnityEngine;

public static partial class World
{
    static bool s_Registered;

    public static void Register()
    {
        if (s_Registered) return;
        s_Registered = true;
        LayerMask.SetLayer(8, "Fuck");
        LayerMask.SetLayer(9, "IgronBus");
        Logo();
        Title();
        SelectBus();
        Builder();
        SelectExp();
        Level();
    }

    public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    // The scene's main camera: orthographic, tagged MainCamera, with NGUI's UICamera on it.
    public static Camera MainCamera(float x, float y, float size)
    {
        GameObject go = Obj("Main Camera", null, x, y, -10);
        go.tag = "MainCamera";
        Camera camera = Add<Camera>(go, c => { c.orthographic = true; c.orthographicSize = size; });
        Add<UICamera>(go);
        return camera;
    }

    public static T Add<T>(GameObject go, Action<T> set = null) where T : Component
    {
        T c = go.AddComponent<T>();
        set?.Invoke(c);
        return c;
    }

    // An object drawn with a (blank) sprite.
    public static GameObject Sprite(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
    {
        GameObject go = Obj(name, parent, x, y, z);
        Add<SpriteRenderer>(go);
        return go;
    }

    // A box collider of the given size, a trigger or solid.
    public static BoxCollider2D Box(GameObject go, float width, float height, bool trigger = false)
    {
        return Add<BoxCollider2D>(go, c => { c.size = new Vector2(width, height); c.isTrigger = trigger; });
    }

    // An object holding only a trigger box.
    public static GameObject Zone(string name, Transform parent, float x, float y, float width, float height)
    {
        GameObject go = Obj(name, parent, x, y);
        Box(go, width, height, true);
        return go;
    }
}
