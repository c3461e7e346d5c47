// The "logo" scene: the studio logo with its scene manager, tappable to skip.
using UnityEngine;
using UnityEngine.SceneManagement;

public static partial class World
{
    static void Logo()
    {
        SceneManager.Register("logo", () =>
        {
            MainCamera(0, 0, 5);
            GameObject logo = Obj("Logo");
            Add<BoxCollider2D>(logo, c => c.size = new Vector2(20, 12));
            Add<MS_Logo>(logo);
        });
    }
}
