// The expedition levels named by select_exp's buttons: "exp_1" (free) and "exp_2" (asks the
// unlock). Each holds the level core (camera, scene manager, bus place, finish) and one of each
// track event along the track (TrackNear, TrackFar). For the track events: the bus is
// (App.MgrScene as Mgr_Exp)._Bus (root tag "Bus", body collider bus.GetComponent<Collider2D>()),
// wheels bus._Wheels[0|1] (tags "LeftWheel"/"RightWheel", CircleCollider2D), seats bus._Seats (tag
// "Seat"), ground "Ground" (tag "Land"); the track runs x 0..2420 and the bus starts at x 2; the
// bus stops are at x 34..46 and 64..76 and the finish at x 2385..2401.
using UnityEngine;
using UnityEngine.SceneManagement;
using Spine.Unity;

public static partial class World
{
    const float StopX = 40, Stop2X = 70, FinishX = 2400;

    static void Level()
    {
        BusPrefabs();
        Resources.Register("stationview", () => Engine.Asset(StationView));
        Resources.Register("victory", () => Engine.Asset(Victory));
        SceneManager.Register("exp_1", () => BuildLevel(true));
        SceneManager.Register("exp_2", () => BuildLevel(false));
    }

    static void BuildLevel(bool free)
    {
        Camera cam = MainCamera(0, 0, 5);
        Add<CameraFollow>(cam.gameObject, f => { f._MinXAndY = new Vector2(0, 0); f._MaxXAndY = new Vector2(FinishX + 10, 10); f._YOffset = 1; });
        Add<FingerGestures>(Obj("FingerGestures"));
        GameObject ground = Obj("Ground", null, FinishX / 2, -2);
        ground.tag = "Land";
        Box(ground, FinishX + 40, 1);
        Transform busPos = Obj("BusPos").transform;
        Add<Mgr_Exp>(Obj("Mgr_Exp"), m =>
        {
            m._IsFree = free;
            m._BusPos = busPos;
            m._ViewOffestY = new[] { 1f, 1.2f, 1.4f };
            m._BusInitPos = new[] { new Vector3(2, 0, 0), new Vector3(2.5f, 0, 0), new Vector3(3, 0, 0) };
        });
        // The bus stops 1 and 2: the stop trigger and the point the bus creeps to.
        for (int id = 1; id <= 2; id++)
        {
            GameObject stop = Obj(id == 1 ? "BusStop" : "BusStop 2", null, id == 1 ? StopX : Stop2X, 0);
            Box(stop, 12, 4, true);
            Add<SlowDown>(stop, s => { s._StopPos = Obj("StopPos", stop.transform); s._StationID = id; });
        }
        // The finish: the sign trigger (autopilot) and the stop trigger (brake, victory).
        GameObject finish = Obj("Finish", null, FinishX, 0);
        GameObject sign = Obj("Sign", finish.transform, -10, 0);
        Box(sign, 10, 4, true);
        GameObject end = Obj("End", finish.transform, 0, 0);
        Box(end, 2, 4, true);
        Add<GameOver>(finish, g => { g._Trigger = sign; g._Stop = end; g._VictoryInterface = Resources.Load<GameObject>("victory"); });
        Transform track = Obj("Track").transform;
        TrackNear(track);
        TrackFar(track);
    }

    // The bus stop's screen, opened in front of the camera at whichever stop opens it: three
    // platforms (ids 1-3) for dinos 1-6, the leave button, the finger hint.
    static GameObject StationView()
    {
        GameObject go = Obj("stationview");
        Add<InFrontOfCamera>(go);
        Transform t = go.transform;
        GameObject exit = Sprite("Leave", t, 4, 2);
        exit.tag = "UI";
        Box(exit, 1.5f, 1.5f).enabled = false;
        GameObject hint = Sprite("FingerGuiding", t);
        hint.SetActive(false);
        Platform[] platforms = new Platform[3];
        for (int i = 0; i < 3; i++)
        {
            GameObject p = Sprite("Platform" + (i + 1), t, -5 + 1.5f * i, -0.5f);
            p.tag = "Platform";
            p.transform.localScale = Vector3.one * 0.001f;
            Box(p, 1, 1, true);
            Add<TweenScale>(p, tw => { tw.from = Vector3.one * 0.001f; tw.duration = 0.3f; tw.enabled = false; });
            Transform pos = Obj("DinoPos", p.transform, 0, 0.5f).transform;
            int pid = i + 1;
            platforms[i] = Add<Platform>(p, pl => { pl._PlatformID = pid; pl._DinoPos = pos; });
        }
        Add<Station>(go, s =>
        {
            s._ExitButton = exit;
            s._FingerGuiding = hint;
            s._Platforms = platforms;
            s._DinoIDs = new[] { 1, 2, 3, 4, 5, 6 };
        });
        return go;
    }

    // The view prefab's place in front of the camera: it opens at the x the camera settles on at a
    // stop, over the stopped bus's body (Bus, Standing).
    class InFrontOfCamera : MonoBehaviour
    {
        void Awake() { transform.position = new Vector3(FindObjectOfType<Bus>()._Body.transform.position.x, transform.position.y, transform.position.z); }
    }

    // The victory screen: ribbon, the player's Spine animation, three stars.
    static GameObject Victory()
    {
        GameObject go = Obj("victory");
        Transform t = go.transform;
        GameObject[] stars = new GameObject[3], small = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            stars[i] = Sprite("Star" + i, t, i - 1, 2);
            stars[i].transform.localScale = Vector3.zero;
            small[i] = Sprite("SmallStar" + i, stars[i].transform);
            small[i].SetActive(false);
        }
        Add<VictoryInterface>(go, v =>
        {
            v._ID = 1;
            v._PlayerSke = Add<SkeletonAnimation>(Obj("Player", t));
            v._PlayerSkeAniName = "animation";
            v._CaiDaiAni = Add<UI2DSpriteAnimation>(Sprite("Ribbon", t, 0, 3), a => a.enabled = false);
            v._Stars = stars;
            v._SmallStars = small;
        });
        return go;
    }
}
