// Track events placed along the far stretch of the level's track, each under its own root from x 1000 on:
// snow, treasure box, meteor shower, octopus, ship, prop cars, bridges, mud, splash, stars, rock,
// train, scenery, bus feedback, animation-event sounds.
using UnityEngine;

public static partial class World
{
    /// <summary>
    /// Builds one instance of each track event along the level, spaced 30 units apart from x 1000
    /// to 2200, all short of the finish at 2400. Most events get a root object, the sprites and
    /// trigger zones their component needs, and prefabs made through Engine.Asset helpers (Fx,
    /// SnowPiece, inline factories), which the components receive as fields. The rain and snow
    /// emitters are parented to the main camera first, so this must run after the level's camera
    /// exists; BuildLevel calls it last.
    /// </summary>
    static void TrackFar(Transform track)
    {
        // The camera's weather (RainStop, SnowStop find these).
        Transform cam = Camera.main.transform;
        // As children of the camera they keep their offset of 5 up and 10 back while the camera
        // moves; rain emits 80 particles a second and snow 30.
        Add<ParticleSystem>(Obj("Rain", cam, 0, 5, 10), p => p.emissionRate = 80);
        Add<ParticleSystem>(Obj("Snow", cam, 0, 5, 10), p => p.emissionRate = 30);

        // Snow.
        GameObject ball = Sprite("HitSnowBall", Obj("HitSnow", track, 1000, 8).transform);
        Add<Rigidbody2D>(ball);
        Add<CircleCollider2D>(ball);
        Add<HitSnow>(ball, h => h._PSE = Fx("SnowBurst"));
        // One snow piece prefab is shared by both spawners below.
        GameObject piece = SnowPiece();
        Add<InitSnow>(Obj("InitSnow", track, 1030, 15), s => s._Snow = piece);
        GameObject drop = Obj("RandomDropSnow", track, 1060);
        // The drop zone is 20 by 20, centred 5 above the spawner.
        Add<RandomDropSnow>(drop, s => { s._SnowPre = piece; s._Trigger = Zone("Zone", drop.transform, 0, 5, 20, 20); });
        // The ball variable is reused for the second snowball, which is tagged "SnowBall" and
        // serves as its own visibility object.
        ball = Sprite("SnowBall", Obj("SnowBallDrop", track, 1090, 8).transform);
        ball.tag = "SnowBall";
        Add<Rigidbody2D>(ball);
        Add<CircleCollider2D>(ball);
        Add<SnowBall>(ball, s => { s._PSE = Fx("SnowBurst"); s._Visible = ball; });
        // Thin zones, 2 wide and 20 tall, at x 1120 and 1150.
        Add<SnowStop>(Zone("SnowStop", track, 1120, 0, 2, 20));
        Add<RainStop>(Zone("RainStop", track, 1150, 0, 2, 20), s => s._Dir = RainStop.Dir.Right);

        // Treasure box: a random treasure flies into the bus.
        Transform r = Obj("JewelryEvent", track, 1180).transform;
        GameObject box = Sprite("JewelryBox", r);
        Box(box, 2, 2, true);
        // The event's prop list holds just this one treasure prefab.
        GameObject treasure = Engine.Asset(() =>
        {
            GameObject t = Obj("Treasure");
            GameObject prop = Sprite("Prop", t.transform);
            Add<Treasure>(t, x => { x._Prop = prop; x._Effect = Fx("CollectFx"); });
            return t;
        });
        Add<JewelryEvent>(box, j =>
        {
            // Two blank 4x4 sprites pivoted at their centre.
            j._Sprites = new[] { BlankSprite(), BlankSprite() };
            j._Stars = Sprite("BoxStars", r, 0, 1.5f);
            j._Props = new[] { treasure };
        });

        // Meteor shower, with water that stops the stars.
        GameObject shower = Obj("MeteorShower", track, 1210, 20);
        // A 60 by 40 trigger centred at y 20, so it spans y 0 to 40 and x 1180 to 1240.
        Box(shower, 60, 40, true);
        GameObject star = Engine.Asset(() =>
        {
            GameObject s = Sprite("ShootStar");
            Add<Rigidbody2D>(s);
            Box(s, 1, 1, true);
            GameObject trail = Obj("Trail", s.transform);
            Add<TrailRenderer>(trail);
            Add<ShootStar>(s, x => { x._Trail = trail; x._ShootStarPs = Fx("StarBurst"); });
            return s;
        });
        Add<MeteorShower>(shower, m => m._StarPre = star);
        // Local y -22 puts this 2-tall stop band at world y -3 to -1, across the ground at y -2,
        // and it is as wide as the shower.
        Zone("StarStop", shower.transform, 0, -22, 60, 2).tag = "ShootStarStop";

        // Octopus: rises from y -7.5 to -3 and inks the camera.
        r = Obj("Octopus", track, 1240).transform;
        GameObject inkPar = Obj("InkPar", r, 0, 2);
        GameObject ink = Sprite("Inkjet", inkPar.transform);
        Add<Animator>(ink);
        Add<TweenScale>(ink, t => { t.from = Vector3.one * 0.2f; t.enabled = false; });
        ink.SetActive(false);
        Add<Octopus>(r.gameObject, o =>
        {
            o._Trigger = Zone("OctTrigger", r, 0, 0, 10, 10);
            // One sprite serves as both _Oct and _Visible.
            o._Oct = o._Visible = Sprite("Oct", r, 0, -7.5f);
            o._Inkjet = ink;
            o._InkjectPar = inkPar;
        });

        // Ship: bobs until tapped, then sails right to the "Stop" marker.
        r = Obj("OnClickShip", track, 1270).transform;
        GameObject ship = Sprite("Ship", r);
        Box(ship, 4, 3, true);
        // The bob tween targets a point 0.3 above the ship's start.
        Add<TweenPosition>(ship, t => t.to = new Vector3(0, 0.3f));
        Add<OnClickShip>(ship, s => s._ShipFalg = Add<Animator>(Obj("ShipFlag", ship.transform, 0, 2)));
        // At x 1290, 20 to the right of the ship, and tagged "Stop".
        Zone("ShipStop", r, 20, 0, 1, 10).tag = "Stop";

        // Prop cars: the van rams from behind, the jeep drives off when its view shows.
        r = Obj("Van", track, 1300).transform;
        // The van waits 20 behind its root at x 1280 and is kinematic; the horn zone sits 10 ahead
        // at 1310.
        GameObject van = Sprite("VanCar", r, -20);
        Add<Rigidbody2D>(van, b => b.isKinematic = true);
        Box(van, 4, 2);
        Add<PropCar>(r.gameObject, p =>
        {
            p._CarType = PropCar.CarType.Van;
            p._Car = van;
            p._VR = Sprite("VanView", r);
            p._DisTrigger = Zone("VanHorn", r, 10, 0, 4, 10);
            p._Speed = 20;
        });
        r = Obj("Jeep", track, 1330).transform;
        // The jeep sits at 1333; its view sprite is 10 back at 1320, and the boost zone is at
        // 1350.
        GameObject jeep = Sprite("JeepCar", r, 3);
        jeep.tag = "Jeep";
        Add<Rigidbody2D>(jeep);
        Box(jeep, 4, 2, true);
        Add<PropCar>(r.gameObject, p =>
        {
            p._CarType = PropCar.CarType.Jeep;
            p._Car = jeep;
            p._VR = Sprite("JeepView", r, -10);
            p._AddExit = Zone("JeepBoost", r, 20, 0, 2, 10);
            // A child placed 0.5 forward of the jeep and 0.4 below it.
            p._JeepMassOfCenter = Obj("JeepCenter", jeep.transform, 0.5f, -0.4f).transform;
            p._Speed = 5;
        });

        // Bridges: loop, tilting leaves, spring bridge, spring pad with a cloud to land on.
        r = Obj("RingBridge", track, 1360).transform;
        GameObject gan = Obj("Gan", r);
        Box(Obj("Arm", gan.transform, 0, 3), 1, 6);
        GameObject ring = Obj("Ring", r);
        // The ring has radius 8 about the root, so the centre zone at y -8 is its lowest point,
        // and the side zones at x ±10 lie 2 outside it.
        Add<CircleCollider2D>(ring, c => c.radius = 8);
        Add<RingBridge>(r.gameObject, b =>
        {
            b._Gan = gan;
            b._Ring = ring;
            b._Center = Zone("RingCenter", r, 0, -8, 2, 4);
            b._Left = Zone("RingLeft", r, -10, -8, 2, 4);
            b._Right = Zone("RingRight", r, 10, -8, 2, 4);
        });
        r = Obj("RotateBridge", track, 1390).transform;
        Add<RotateBridge>(r.gameObject, b =>
        {
            // The outer triggers at ±12 flank the bridges at ±10; the two inner zones, 10 wide at
            // ±5, meet at the root and together span x -10 to 10.
            b._LeftTrigger = Zone("LeftTrigger", r, -12, 0, 2, 10);
            b._RightTrigger = Zone("RightTrigger", r, 12, 0, 2, 10);
            b._LeftBridge = Sprite("LeftBridge", r, -10);
            b._RightBridge = Sprite("RightBridge", r, 10);
            b._LeftBridgeTri = Zone("LeftTri", r, -5, 0, 10, 10).GetComponent<Collider2D>();
            b._RightBridgeTri = Zone("RightTri", r, 5, 0, 10, 10).GetComponent<Collider2D>();
        });
        r = Obj("SpringBridge", track, 1420).transform;
        Add<SpringBridge>(r.gameObject, b =>
        {
            b._Bridge = Sprite("Bridge", r, 0, 1.7f);
            b._DiBu = Obj("DiBu", r);
            b._Trigger = Zone("SpringTrigger", r, 0, 2.5f, 6, 2);
            // Each side gets three segments, rooted 2 to the left or right of the bridge centre.
            b._Lefts = SpringSegments(Obj("Lefts", r, -2).transform);
            b._Rights = SpringSegments(Obj("Rights", r, 2).transform);
        });
        r = Obj("SpringUp", track, 1450).transform;
        Add<SpringUp>(r.gameObject, s =>
        {
            s._Ban = Sprite("Ban", r, 0, 1);
            Add<TweenPosition>(s._Ban, t => { t.from = new Vector3(0, 0.4f); t.to = new Vector3(0, 1); t.enabled = false; });
            s._Spring = Sprite("Spring", r);
            Add<TweenScale>(s._Spring, t => { t.from = new Vector3(1, 0.4f, 1); t.enabled = false; });
            s._Trigger = Zone("SpringUpTrigger", r, 0, 1.5f, 4, 2);
            // The limit zone, 20 wide at y 45, sits 5 above the landing cloud, which is given y
            // 40.
            s._LimitTrigger = Zone("Limit", r, 0, 45, 20, 4);
            s._CloudAnis = new[] { LandingCloud(r, 0, 40)._CloudAni };
        });

        // Mud.
        r = Obj("Sand", track, 1480).transform;
        GameObject splash = Obj("MudSplash", r);
        Add<ParticleSystem>(splash);
        splash.SetActive(false);
        // A 4 by 1 mud zone; its splash object starts inactive.
        Add<Sand>(r.gameObject, s => { s._Sand = Zone("Mud", r, 0, 0, 4, 1); s._ExplosionPs = splash; });

        // Wheel splash.
        GameObject water = Sprite("SimulationWater", track, 1510, -1);
        // A 20 by 2 trigger at y -1, covering x 1500 to 1520 and y -2 to 0.
        Box(water, 20, 2, true);
        Add<SimulationWater>(water, w =>
        {
            w._Splash = Fx("Splash");
            w._SplashAudio = Resources.Load<AudioClip>("water_splash");
            w._Color = new Color32(60, 140, 220, 255);
        });

        // Stars: a pickup, and a decoration that flashes and jiggles.
        star = Sprite("Stars", track, 1540, 3);
        Box(star, 1.5f, 1.5f, true);
        // The value of the assignment, the new SmallStars child, is switched off at once.
        Add<Stars>(star, s => (s._SmallStars = Sprite("SmallStars", star.transform)).SetActive(false));
        star = Sprite("StarsEvent", track, 1570, 6);
        Add<Rigidbody2D>(star, b => b.gravityScale = 0);
        // The tween is added, set to reach alpha 0.3, disabled and handed over in one expression.
        Add<StarsEvent>(star, s => s._StarsTA = Add<TweenAlpha>(star, t => { t.to = 0.3f; t.enabled = false; }));

        // Breakable rock.
        r = Obj("StoneSwith", track, 1600).transform;
        GameObject rock = Sprite("Rock", r);
        Box(rock, 2, 4);
        Add<StoneSwith>(rock, s =>
        {
            s._StonePs = Fx("RockBurst");
            s._Stones = Sprite("Stones", r);
            // Box returns the collider, so _Gan holds the arm's collider rather than its object.
            s._Gan = Box(Obj("StoneGan", r, 0, 2), 1, 4);
            s._LandCollider = Obj("StoneLand", r, 0, -1);
            // A solid 6 by 1 strip, 1 below the rock.
            Box(s._LandCollider, 6, 1);
        });

        // Train: starts when the bus comes, stops and goes back at the stop trigger.
        r = Obj("Train", track, 1630).transform;
        // The train starts 30 behind its root, at x 1600; the stop zone is 30 ahead, at 1660.
        GameObject train = Sprite("TrainBody", r, -30, 1);
        train.tag = "Train";
        Add<Rigidbody2D>(train);
        Box(train, 8, 3);
        Box(Sprite("Top", train.transform, 0, 2), 8, 1, true);
        GameObject[] wheels = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            // The wheels sit at local x -3 and 3, 1.5 below the body.
            wheels[i] = Sprite("TrainWheel" + i, train.transform, 6 * i - 3, -1.5f);
            Add<Rigidbody2D>(wheels[i]);
            Add<CircleCollider2D>(wheels[i]);
        }
        Train tr = Add<Train>(train, t => { t._Wheels = wheels; t._BodyPos = new[] { train }; });
        Add<TrainEvent>(r.gameObject, e =>
        {
            e._Train = tr;
            e._StopTrigger = Zone("TrainStop", r, 30, 1, 2, 10);
            e._LeftTrigger = Zone("TrainLeft", r, -10, 0, 2, 10);
            e._RightTrigger = Zone("TrainRight", r, 10, 0, 2, 10);
            // 40 wide, so it covers x 1610 to 1650, between the train's start and the stop zone.
            e._Trigger = Zone("HornZone", r, 0, 3, 40, 10);
        });

        // Scenery.
        Add<CloudMove>(Sprite("Cloud", Obj("CloudMove", track, 1660, 12).transform, 9),
            c => { c._MoveWidth = 20; c._MinSpeed = 1; c._MaxSpeed = 2; });
        Add<CloudSmartMove>(Sprite("SmartCloud", Obj("CloudSmartMove", track, 1690, 12).transform));
        Add<MoveBG>(Sprite("MoveBG", track, 1720));
        // The sky sprite sits 10 up inside the zone and starts fully transparent.
        GameObject sky = Sprite("Sky", Zone("ChangeSkyColor", track, 1750, 0, 2, 20).transform, 0, 10);
        sky.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
        // The sky's parent is the ChangeSkyColor zone, which receives the component.
        Add<ChangeSkyColor>(sky.transform.parent.gameObject, c => c._Sky = sky);
        GameObject windmill = Sprite("Windmill", track, 1780, 5);
        Box(windmill, 4, 4);
        Add<WindmillRota>(windmill);
        r = Zone("LightHouse", track, 1810, 0, 10, 10).transform;
        // Both lights share the same place, 5 above the zone.
        Add<LightHouse>(r.gameObject, l => { l._Light01 = FadingLight("Light01", r); l._Light02 = FadingLight("Light02", r); });
        r = Zone("VoiceControlLamp", track, 1840, 0, 6, 10).transform;
        GameObject lamp = Sprite("LampLight", r, 0, 4);
        lamp.SetActive(false);
        Add<VoiceControlLamp>(r.gameObject, l => l._Light = lamp);
        GameObject patch = Zone("SnowPatch", track, 1870, -1, 6, 1);
        // The zone itself gets a transparent sprite renderer beside ShowSprite.
        Add<SpriteRenderer>(patch, s => s.color = new Color(1, 1, 1, 0));
        Add<ShowSprite>(patch);
        Add<AutoAnimatorEnable>(Sprite("AutoAnimator", track, 1900, 3));
        GameObject shaded = Sprite("CustomShader", track, 1930, 3);
        // The renderer's materials are replaced by one new material before ApplyCustomShader is
        // added.
        shaded.GetComponent<Renderer>().sharedMaterials = new[] { new Material(new Shader { name = "Sprites/Default" }) };
        Add<ApplyCustomShader>(shaded);

        // Bus feedback.
        r = Obj("Ball", track, 1960).transform;
        // Ball gets a 4 by 4 zone and a bubble particle child at its root.
        Add<Ball>(r.gameObject, b => { b._Trigger = Zone("BallZone", r, 0, 0, 4, 4); b._ParticleSystem = Add<ParticleSystem>(Obj("Bubbles", r)); });
        r = Zone("RightButton", track, 1990, 0, 2, 10).transform;
        GameObject hint = Sprite("HintButton", Obj("Hint", r, 6, 3).transform);
        // The hint sprite, 6 ahead of the zone and 3 up, starts transparent.
        hint.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
        Add<RightButton>(r.gameObject, b => b._RightButton = hint);
        r = Zone("SwingingSound", track, 2020, 0, 2, 6).transform;
        GameObject swing = Sprite("Swing", r, 0, 6);
        // A small box 4 below the swing; the swing hangs 6 above the zone, so the box ends up 2
        // above the zone.
        Box(Obj("TriggerPoint", swing.transform, 0, -4), 0.5f, 0.5f);
        Add<SwingingSound>(r.gameObject, s => s._Visible = swing);
        GameObject obs = Sprite("Obstacles", track, 2050);
        obs.tag = "Obs";
        Add<Rigidbody2D>(obs);
        Box(obs, 1, 1);
        Add<Obstacles>(obs);
        GameObject jiasu = Sprite("JiaSu", track, 2080);
        Box(jiasu, 4, 1);
        // The trigger zone sits 1 above the 4 by 1 pad it is parented to.
        Add<JiaSu>(Zone("JiaSuTrigger", jiasu.transform, 0, 1, 4, 2));
        Add<LimitControl>(Zone("LimitControl", track, 2110, 0, 10, 10));
        Add<LimitVelocity>(Zone("LimitVelocity", track, 2140, 0, 10, 10));
        // Box returns the collider, so the tag is set through its gameObject.
        Box(Sprite("AD", track, 2170, 2), 2, 3).gameObject.tag = "AD";

        // Sounds from animation events.
        Add<AE_Audio>(Sprite("AE_Audio", track, 2200, 2));
    }

    // A particle effect prefab.
    static GameObject Fx(string name)
    {
        // Each call builds a prefab with a particle system and a renderer, named for the effect.
        return Engine.Asset(() =>
        {
            GameObject go = Obj(name);
            Add<ParticleSystem>(go);
            Add<Renderer>(go);
            return go;
        });
    }

    // The pooled snow piece prefab (InitSnow, RandomDropSnow).
    static GameObject SnowPiece()
    {
        // The piece is a sprite body with a circle collider and an inactive particle child;
        // TestSnow gets that child, and the piece itself as _Visible.
        return Engine.Asset(() =>
        {
            GameObject go = Sprite("SnowPiece");
            Add<Rigidbody2D>(go);
            Add<CircleCollider2D>(go);
            GameObject ps = Obj("SnowParticle", go.transform);
            Add<ParticleSystem>(ps);
            ps.SetActive(false);
            Add<TestSnow>(go, s => { s._SnowParticle = ps; s._Visible = go; });
            return go;
        });
    }

    static Sprite BlankSprite()
    {
        // A 4 by 4 texture used whole, with the pivot at its centre.
        return UnityEngine.Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
    }

    // Three spring segments.
    static GameObject[] SpringSegments(Transform parent)
    {
        GameObject[] s = new GameObject[3];
        // Named Segment0 to Segment2, all placed at the parent's origin.
        for (int i = 0; i < 3; i++) s[i] = Sprite("Segment" + i, parent);
        return s;
    }

    // A light that fades in when its tween replays.
    static GameObject FadingLight(string name, Transform parent)
    {
        GameObject go = Sprite(name, parent, 0, 5);
        // Alpha starts from 0, and the tween waits disabled.
        Add<TweenAlpha>(go, t => { t.from = 0; t.enabled = false; });
        return go;
    }
}
