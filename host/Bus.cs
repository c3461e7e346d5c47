// The bus prefabs "bus-0".."bus-2" (Mgr_Exp spawns the chosen one) and the dinos "dino_0".."dino_6"
// (dino_0 drives; the others wait at bus stops).
using UnityEngine;
using Spine.Unity;

public static partial class World
{
    /// <summary>
    /// Registers the seven dino prefabs and the three bus prefabs under their resource names, each
    /// through a factory that builds it with Engine.Asset. A bus prefab is a dynamic root body
    /// carrying the Bus component, with two wheel bodies, three seat platforms and effect children,
    /// all handed to Bus in one configure call. The dinos are registered first because BusPrefab
    /// loads "dino_0" by name for its driver.
    /// </summary>
    static void BusPrefabs()
    {
        for (int i = 0; i < 7; i++)
        {
            // A fresh copy per pass, because the factory lambdas capture it; capturing the
            // for-loop variable itself would give every one the value it ends at, 7.
            int id = i;
            Resources.Register("dino_" + id, () => Engine.Asset(() => DinoPrefab(id)));
        }
        for (int i = 0; i < 3; i++)
        {
            int id = i;
            Resources.Register("bus-" + id, () => Engine.Asset(() => BusPrefab(id)));
        }
    }

    // A Spine dino with its renderer on its own object (for OnBecameInvisible), waiting ("dengdai").
    static GameObject DinoPrefab(int id)
    {
        GameObject go = Sprite("dino_" + id);
        go.tag = "Dino";
        // Kinematic with zero gravity, so the dino stays where it is placed or dragged instead of
        // falling.
        Add<Rigidbody2D>(go, r => { r.isKinematic = true; r.gravityScale = 0; });
        Add<CircleCollider2D>(go, c => c.radius = 0.6f);
        Add<PolygonCollider2D>(go);
        Add<UIDragObject>(go, d => d.target = go.transform);
        SkeletonAnimation ske = Add<SkeletonAnimation>(go, s => { s.loop = true; s.AnimationName = "dengdai"; });
        Add<Dino>(go, d => { d._DinoAni = ske; d._DinoID = id; d._DragAudioName = "dino_drag"; });
        return go;
    }

    // Body collider, Bus and wheel joints on the root (tag "Bus"); the painted "Body" sprite; two
    // wheels of different radii with their landing sounds; three seats (seat 0, id 11, is the driver's).
    static GameObject BusPrefab(int id)
    {
        GameObject go = Obj("bus-" + id);
        go.tag = "Bus";
        Transform t = go.transform;
        Add<Rigidbody2D>(go, r => { r.mass = 5; r.gravityScale = 3; });
        Box(go, 4, 1.6f);
        GameObject[] wheels = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            wheels[i] = Sprite(i == 0 ? "WheelL" : "WheelR", t, i == 0 ? -1.3f : 1.3f, -1);
            wheels[i].tag = i == 0 ? "LeftWheel" : "RightWheel";
            // The left wheel gets radius 0.5 and the right wheel 0.6.
            float radius = 0.5f + 0.1f * i;
            Add<Rigidbody2D>(wheels[i], r => r.gravityScale = 3);
            Add<CircleCollider2D>(wheels[i], c => c.radius = radius);
            Add<WheelsHitAudo>(wheels[i]);
            // Each pass adds one WheelJoint2D to the root, so the root ends with two.
            Add<WheelJoint2D>(go);
        }
        Platform[] seats = new Platform[3];
        for (int i = 0; i < 3; i++)
        {
            // Seats step left from x 1, so seat 0 is at 1, seat 1 at 0 and seat 2 at -1, with
            // platform ids 11, 12 and 13.
            GameObject seat = Obj("Seat" + i, t, 1 - i, 0.2f);
            seat.tag = "Seat";
            Box(seat, 0.8f, 1, true);
            Transform pos = Obj("DinoPos", seat.transform).transform;
            int pid = 11 + i;
            seats[i] = Add<Platform>(seat, p => { p._PlatformID = pid; p._DinoPos = pos; });
        }
        GameObject corrugated = Sprite("Corrugated", t, 2, 1);
        Add<TweenAlpha>(corrugated, tw => tw.enabled = false);
        Add<TweenScale>(corrugated, tw => tw.enabled = false);
        corrugated.SetActive(false);
        GameObject up = Obj("Up", t);
        // A negative gravity scale pulls this body upward once the object is made active.
        Rigidbody2D upRig = Add<Rigidbody2D>(up, r => r.gravityScale = -1);
        up.SetActive(false);
        Add<Bus>(go, b =>
        {
            b._BusID = id;
            b._Body = Sprite("Body", t);
            b._BodySR = b._Body.GetComponent<SpriteRenderer>();
            b._BodyBG = Sprite("BodyBG", t, 0, 0, 0.1f).GetComponent<SpriteRenderer>();
            b._Corrugated = corrugated;
            b._GCenter = Obj("GCenter", t, 0, -0.5f).transform;
            b._QiQiuPos = Obj("QiQiuPos", t, 0, 2).transform;
            b._PropsTr = Obj("Props", t, 0, 0.5f).transform;
            b._HitEffectAni = Add<Animator>(Obj("HitEffect", t));
            b._Up = upRig;
            b._SmokePar = Add<ParticleSystem>(Obj("Smoke", t, -2, -0.6f));
            b._SmokePS = new ParticleSystem[2];
            for (int i = 0; i < 2; i++)
                b._SmokePS[i] = Add<ParticleSystem>(Obj("Puff" + i, t, -2, -0.6f), p => { p.playOnAwake = false; p.loop = false; });
            b._Wheels = wheels;
            b._Seats = seats;
            b._DriverPos = new Vector3[7];
            // Seven driver offsets rising 0.05 each, from y 0 to 0.3.
            for (int i = 0; i < 7; i++) b._DriverPos[i] = new Vector3(0, 0.05f * i, 0);
            b._Dino = Resources.Load<GameObject>("dino_0").GetComponent<Dino>();
            // Grows with the bus id: 10, 12 and 14.
            b._Vectory = 10 + 2 * id;
            b._WaterSpeed = 300;
        });
        return go;
    }
}
