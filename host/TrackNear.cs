// Track events placed along the near stretch of the level's track, each under its own root, 30 apart
// from x = 100 (past the finish from the water on): boost pad, bee hive, fish, bird poo, birds, bubble
// lift, cloud, cotton candy, stone barrier, lolly, water, balloons, fireworks, gift box, coins,
// gravel bridge, ball pit, car crash.
using Spine.Unity;
using UnityEngine;

public static partial class World
{
    static void TrackNear(Transform track)
    {
        // Boost pad.
        Transform r = Obj("AddVectory", track, 100).transform;
        Add<AddVectory>(r.gameObject, a => a._Trigger = Zone("Pad", r, 0, 0, 4, 1));

        // Bee hive with two idle bees; the swarm's bee is a prefab.
        r = Obj("BeeHive", track, 130, 6).transform;
        GameObject bee = Engine.Asset(() => { GameObject b = Sprite("Bee"); Add<Bees>(b); return b; });
        GameObject hive = Sprite("Cellular", r);
        Box(hive, 6, 6, true);
        Add<Rigidbody2D>(hive, b => b.gravityScale = 0);
        Bees[] idle = new Bees[2];
        for (int i = 0; i < 2; i++) idle[i] = Add<Bees>(Sprite("Bee " + i, r, i * 2 - 1, 1), b => b._isIdle = true);
        Add<Cellular>(hive, c => { c._Parent = r; c._BeesInitTr = Obj("BeesInit", r, 0, -1).transform; c._Beess = idle; c._Bees = bee; });

        // Big fish leading a school; the target marker shares their parent.
        r = Obj("Fish", track, 160, -4).transform;
        GameObject mark = Obj("FishTarget", r);
        BigFish big = Add<BigFish>(Animated("BigFish", r), f => f._TargetGo = mark);
        big._SmallFishs = new SmallFish[2];
        for (int i = 0; i < 2; i++)
            big._SmallFishs[i] = Add<SmallFish>(Animated("SmallFish " + i, r), f => { f._BigFish = big; f._MaxLayer = 5; });

        // Bird poo: the bird's take-off tween calls ThowBirdPoo when it ends (its onFinished).
        r = Obj("BirdPoo", track, 190, 3).transform;
        BirdPoo poo = Add<BirdPoo>(r.gameObject);
        poo._Bird = Animated("Bird", r);
        Add<TweenPosition>(poo._Bird, t => { t.to = new Vector3(0, 2); t.enabled = false; t.onFinished.Add(new EventDelegate(poo, "ThowBirdPoo")); });
        poo._Trigger = Zone("Trigger", r, 0, -3, 4, 4);
        poo._BirdPoo = Sprite("Splat", r);
        poo._BirdPoo.transform.localScale = Vector3.zero;
        poo._BirdPoos = new[] { Sprite("Drop 0", poo._BirdPoo.transform), Sprite("Drop 1", poo._BirdPoo.transform, 1) };
        poo._Target = Obj("BirdTarget", r, 10, 8).transform;

        // Birds at a gate.
        r = Obj("Birds", track, 220, 3).transform;
        Add<Birds>(r.gameObject, b => { b._Bird = Animated("Bird", r); b._Trigger = Zone("Trigger", r, 0, -3, 4, 4); b._Target = Obj("BirdTarget", r, 3, 4).transform; });

        // Bubble lift.
        r = Obj("BlistersUp", track, 250).transform;
        Add<BlistersUp>(r.gameObject, b =>
        {
            b._Trigger = Zone("Bubble", r, 0, 5, 4, 10);
            b._Visible = Sprite("Bubbles", r, 0, 5);
            b._CloudAnis = new[] { Animated("Cloud", r, 10).GetComponent<Animator>() };
        });

        // Cloud: the root's trigger senses the wheels, "CloudLand" is the solid top.
        LandingCloud(track, 280, 4);

        // Cotton candy (Spine).
        r = Obj("CottonCandy", track, 310).transform;
        Add<CottonCandy>(r.gameObject, c =>
        {
            c._CottonCandy = Sprite("Candy", r, 0, 1);
            Add<SkeletonAnimation>(c._CottonCandy);
            Box(c._CottonCandy, 3, 3);
            c._CottonCandyRobotePs = Add<ParticleSystem>(Obj("Crumbs", r), p => p.emissionRate = 2);
        });

        // Stone barrier.
        r = Obj("DestoryStone", track, 340).transform;
        Box(r.gameObject, 4, 4, true);
        Add<DestoryStone>(r.gameObject, d => { d._Stone = Sprite("Stone", r, 2, 1); d._GanCo = Box(Obj("Gan", r, 2), 0.5f, 4); });

        // Lolly: three bites, an effect for each after the first sprite.
        r = Sprite("Lolly", track, 370, 3).transform;
        Box(r.gameObject, 2, 4, true);
        Texture2D tex = new Texture2D(4, 4);
        Add<EatLolly>(r.gameObject, e =>
        {
            e._Lolly = new UnityEngine.Sprite[3];
            for (int i = 0; i < 3; i++) e._Lolly[i] = UnityEngine.Sprite.Create(tex, new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
            e._LollyEfects = new GameObject[2];
            for (int i = 0; i < 2; i++) (e._LollyEfects[i] = Sprite("Bite " + i, r)).SetActive(false);
        });
        r.GetComponent<SpriteRenderer>().sprite = r.GetComponent<EatLolly>()._Lolly[0];

        // Water with its switch at the right end, for a bus coming from the left.
        r = Obj("WaterArea", track, 430).transform;
        GameObject water = Obj("Water", r, -5);
        water.tag = "Water";
        Box(water, 8, 4, true);
        Add<EnterWater>(Zone("EnterWater", r, 0, 0, 1, 6), e => { e._TriggerDir = EnterWater.EnterDir.Left; e._Water = Add<Water>(water); });

        // Two balloons and, further on, the area that ends the lift.
        r = Obj("Balloons", track, 460, 3).transform;
        for (int i = 0; i < 2; i++)
        {
            GameObject q = Obj("QiQiu " + i, r, i * 2);
            Add<Rigidbody2D>(q, b => b.isKinematic = true);
            Add<HingeJoint2D>(q);
            GameObject ball = Sprite("Balloon", q.transform);
            Box(ball, 1, 1.5f, true);
            Add<QiQiu>(q, c => { c._QiQiu = ball; c._QiQiuAni = Add<Animator>(ball); });
        }
        Add<ExitBalloonArea>(Zone("ExitBalloonArea", r, 20, 5, 4, 20));

        // Fireworks on land.
        r = Obj("FireWork", track, 490).transform;
        Box(r.gameObject, 4, 10, true);
        Add<FireWork>(r.gameObject, f => { f._Pos = FireWork.PosInfo.Land; f._FireWork = Sprite("Sparks", r, 0, 8); });

        // Gift box (Spine) with one gift prefab.
        r = Obj("GiftBox", track, 520).transform;
        GameObject effect = Engine.Asset(() => { GameObject p = Obj("Sparkle"); Add<ParticleSystem>(p, s => s.startLifetime = 1); return p; });
        GameObject gift = Engine.Asset(() => { GameObject g = Obj("Gift"); Add<Gift>(g, c => { c._Prop = Sprite("Prop", g.transform); c._Effect = effect; }); return g; });
        Add<GiftBox>(r.gameObject, g =>
        {
            g._GiftBox = Sprite("Box", r, 0, 1);
            Add<SkeletonAnimation>(g._GiftBox);
            Box(g._GiftBox, 2, 2, true);
            g._TriggerRange = Zone("Range", r, 0, 0, 16, 8);
            (g._ExplosionPs = Obj("Explosion", r, 0, 1)).SetActive(false);
            g._Gift = new[] { gift };
        });

        // A coin for the bus, and the coin ball with nine coins around it.
        r = Obj("Coins", track, 550, 2).transform;
        GameObject coin = Obj("Glod", r);
        Box(coin, 1, 1, true);
        Add<Glod>(coin, g => { g._Glod = Animated("Coin", coin.transform); g._Effect = effect; });
        GameObject gb = Sprite("GoldBall", r, 10);
        Box(gb, 2, 2);
        Add<Rigidbody2D>(gb, b => b.gravityScale = 0);
        Add<SuctionGoldBall>(gb, s =>
        {
            s._Trigger = Zone("Magnet", gb.transform, 0, 0, 12, 12);
            s._StarsPsPre = s._StarsPsPre_1 = effect;
            s._StarsPsPos = gb.transform;
            s._Stars = new GameObject[3];
            for (int i = 0; i < 3; i++) (s._Stars[i] = Sprite("Star " + i, gb.transform, i - 1, 1.5f)).SetActive(false);
        });
        for (int i = 0; i < 9; i++)
        {
            GameObject g = Sprite("Gold " + i, r, 7 + i % 3, 2 + i / 3);
            g.tag = "Star";
            Box(g, 0.5f, 0.5f, true);
            Add<Gold>(g);
        }

        // Gravel bridge of three pieces, each with its crack hidden.
        r = Obj("GravelBridge", track, 580).transform;
        Add<GravelBridge>(r.gameObject, g =>
        {
            g._Trigger = Zone("Trigger", r, -3, 1, 1, 2);
            g._Gravels = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                GameObject p = g._Gravels[i] = Sprite("Gravel " + i, r, i * 2 - 2);
                Box(p, 2, 1);
                Add<Rigidbody2D>(p, b => b.isKinematic = true);
                Sprite("Crack", p.transform).SetActive(false);
            }
        });

        // Ball pit: a heap of balls, and above it the zone that rains pooled balls.
        r = Obj("BallPit", track, 610).transform;
        HaiYangQiuControl pit = Add<HaiYangQiuControl>(r.gameObject);
        pit._OceanBall = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            pit._OceanBall[i] = Sprite("OceanBall " + i, r, i, 0.5f);
            Add<CircleCollider2D>(pit._OceanBall[i]);
            Add<OceanBall>(pit._OceanBall[i], o => o._Control = pit);
        }
        GameObject rainBall = Engine.Asset(() => { GameObject g = Sprite("RainBall"); Add<CircleCollider2D>(g); Add<Rigidbody2D>(g); Add<OceanQiu>(g); return g; });
        Add<OceanRain>(Zone("OceanRain", r, 0, 10, 30, 20), o => o._Oceans = new[] { rainBall });

        // A car that rams the bus from ahead; its trigger stays when the car is gone.
        r = Obj("HitCarArea", track, 640).transform;
        GameObject car = Obj("HitCar", r, 10);
        Add<Rigidbody2D>(car, b => b.isKinematic = true);
        Add<HitCar>(car, h => { h._AddTrigger = Zone("AddTrigger", r, 0, 0, 2, 6); Box(h._HitCarBody = Sprite("Body", car.transform), 4, 2); });
    }

    // A cloud the bus drops through and lands on (also the one above the far stretch's spring pad).
    static CloudSpreadOut LandingCloud(Transform parent, float x, float y)
    {
        Transform r = Obj("Cloud", parent, x, y).transform;
        Box(r.gameObject, 6, 2, true);
        return Add<CloudSpreadOut>(r.gameObject, c =>
        {
            c._CloudLandCo = Box(Obj("CloudLand", r), 6, 1);
            c._CloudAni = Animated("Cloud1", r).GetComponent<Animator>();
            c._CenterCloudAni = Animated("Cloud2", r).GetComponent<Animator>();
            c._PS = Add<ParticleSystem>(Obj("Puff", r), p => { p.playOnAwake = false; p.duration = 1.5f; });
        });
    }

    static GameObject Animated(string name, Transform parent, float x = 0)
    {
        GameObject go = Sprite(name, parent, x);
        Add<Animator>(go);
        return go;
    }
}
