// The "SelectBus" part of World: its scene and prefabs.
using UnityEngine;
using UnityEngine.SceneManagement;

public static partial class World
{
    static void SelectBus()
    {
    }
}
