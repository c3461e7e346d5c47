// The "select_exp" scene: the host Dino, the lock mask, and the expedition buttons with their
// dinos "Exp 1" (free, level "exp_1") and "Exp 2" (locked, level "exp_2").
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;

public static partial class World
{
    /// <summary>
    /// Registers the expedition-choice scene. Two buttons, ids 1 and 2, each hold an inactive Spine
    /// dino with its collider and an inactive lock, and ExpButton gets the level name "exp_" plus
    /// the id. MS_SE gets the inactive host dino and the inactive mask.
    /// </summary>
    static void SelectExp()
    {
        SceneManager.Register("select_exp", () =>
        {
            MainCamera(0, 0, 5);
            for (int id = 1; id < 3; id++)
            {
                // x = id*5 - 7.5 places button 1 at -2.5 and button 2 at 2.5.
                GameObject button = Obj("Exp Button " + id, null, id * 5 - 7.5f, 0);
                Add<SkeletonAnimation>(button);
                GameObject dino = Obj("Exp " + id, button.transform);
                Add<SkeletonAnimation>(dino);
                Box(dino, 3, 3);
                // Starts inactive, and the tappable box is on this dino, not on the button.
                dino.SetActive(false);
                GameObject lk = Sprite("Lock", button.transform, 0, 0, -1);
                lk.SetActive(false);
                Add<ExpButton>(button, e =>
                {
                    e._Button = button;
                    e._Dino = dino;
                    e._Lock = lk;
                    e._ID = id;
                    e._ExpName = "exp_" + id;
                    // Ids 1 and 2 give "m_aha_5" and "m_aha_6".
                    e._DinoAudioName = "m_aha_" + (id + 4);
                    e._IsFree = id == 1;
                });
            }
            GameObject host = Obj("Dino", null, -5, -3);
            Add<SkeletonAnimation>(host);
            host.SetActive(false);
            GameObject mask = Sprite("Mask", null, 0, 0, -2);
            mask.SetActive(false);
            Add<MS_SE>(Obj("SelectExp"), m => { m._Dino = host; m._Mask = mask; });
        });
    }
}
