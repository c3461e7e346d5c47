// The "title" scene: sky, land, the turning globe, the weather titles, the Chinese and English
// titles, rain and snow, and the Play button (bound after 3 s).
using UnityEngine;
using UnityEngine.SceneManagement;

public static partial class World
{
    static void Title()
    {
        SceneManager.Register("title", () =>
        {
            MainCamera(0, 0, 5);
            Transform root = Obj("Title").transform;
            // The English title hangs kinematic and frozen (7 = FreezeAll) until it falls.
            GameObject en = Sprite("Title EN", root, 0, 3);
            Rigidbody2D rig = Add<Rigidbody2D>(en, r => { r.isKinematic = true; r.constraints = (RigidbodyConstraints2D)7; });
            GameObject[] ts = new GameObject[8];
            for (int i = 0; i < 8; i++)
            {
                ts[i] = Sprite("Weather " + i, root, 0, -1);
                ts[i].SetActive(i == 0);
            }
            GameObject play = Sprite("Play", root, 0, -3);
            Box(play, 3, 1.5f);
            Add<TweenScale>(play, t => t.to = Vector3.one * 1.1f);
            Add<MS_Title>(root.gameObject, m =>
            {
                m._Map = Sprite("Globe", root, 0, -6).transform;
                m._Ts = ts;
                m._Sky = Sprite("Sky", root, 0, 0, 10);
                m._Land = Sprite("Land", root, 0, -4, 9);
                m._ChineseTitle = Sprite("Title CN", root, 0, 3);
                m._EnglishTitle = en;
                m._TitleRig = rig;
                m._SkyColors = new[] { new Color(0.5f, 0.8f, 1f), new Color(1f, 0.7f, 0.4f), new Color(0.5f, 0.5f, 0.6f), new Color(0.8f, 0.9f, 1f) };
                m._LandColors = new[] { new Color(0.4f, 0.8f, 0.3f), new Color(0.8f, 0.6f, 0.3f), new Color(0.3f, 0.5f, 0.3f), Color.white };
                m._Rain = Add<ParticleSystem>(Obj("Rain", root, 0, 5), p => p.emissionRate = 0);
                m._Snow = Add<ParticleSystem>(Obj("Snow", root, 0, 5), p => p.emissionRate = 0);
                m._Play = play;
            });
        });
    }
}
