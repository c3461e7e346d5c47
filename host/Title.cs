// The "Title" part of World: its scene and prefabs.
using UnityEngine;
using UnityEngine.SceneManagement;

public static partial class World
{
    static void Title()
    {
        SceneManager.Register("title", () => MainCamera(0, 0, 5));
    }
}
