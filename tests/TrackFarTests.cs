// Track events of the track's far stretch (x 1000 on), driven with the level's real bus colliders, and the utilities.
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using UnityEngine;
using Xunit;

/// <summary>
/// Every test starts a fresh level through Play.Level, or Play.Scene for the first frame only. It
/// then feeds trigger or collision phases to track objects through Physics2D.Trigger and
/// Physics2D.Collide, advances game time with Engine.Run or Engine.Step, and checks the sounds
/// logged in Play.Sounds. Most tests end by asserting that Engine.Errors is empty, so an exception
/// raised inside an event also fails the test. The helpers below look their objects up again on
/// each call, so they always refer to the bus of the level the last reset started.
/// </summary>
public class TrackFarTests
{
    /// <summary>
    /// This is read through Play.Bus, which casts App.MgrScene to Mgr_Exp. It can only be used
    /// after a level scene has been loaded; in any other scene the cast gives null and reading _Bus
    /// throws.
    /// </summary>
    static Bus Bus { get { return Play.Bus; } }

    /// <summary>
    /// The collider on the bus's own object. Hit uses it as the other side when no collider is
    /// passed.
    /// </summary>
    static Collider2D Body { get { return Bus.GetComponent<Collider2D>(); } }

    /// <summary>
    /// Indexes Bus._Wheels. The tests use only 0 and 1, and treat 1 as the right wheel in the rock
    /// test.
    /// </summary>
    static Collider2D Wheel(int i) { return Bus._Wheels[i].GetComponent<Collider2D>(); }

    /// <summary>
    /// GameObject.Find searches the whole scene by name and returns only active objects, so the
    /// ground must be active when this is read.
    /// </summary>
    static Collider2D Land { get { return GameObject.Find("Ground").GetComponent<Collider2D>(); } }

    /// <summary>
    /// Takes the body from the game object. The overload below forwards any component, such as a
    /// Bus, Collider2D or TestSnow, through its gameObject.
    /// </summary>
    static Rigidbody2D Rig(GameObject go) { return go.GetComponent<Rigidbody2D>(); }

    static Rigidbody2D Rig(Component c) { return Rig(c.gameObject); }

    /// <summary>
    /// The path is relative to the scene's "Track" object, as in Play.Track, for example
    /// "Van/VanHorn".
    /// </summary>
    static Collider2D Col(string path) { return Play.Track(path).GetComponent<Collider2D>(); }

    // A trigger phase between an object of the track and the bus body (or another collider).
    static void Hit(string path, string phase, Collider2D other = null) { Physics2D.Trigger(Col(path), other ?? Body, phase); }

    /// <summary>
    /// Sets z to 0 as well as y. Events that compare the bus's x with their own, such as the
    /// weather stops, read this position.
    /// </summary>
    static void BusAt(float x) { Bus.transform.position = new Vector3(x, 0, 0); }

    /// <summary>
    /// Counts every log entry with that clip name, where Play.Heard only tells whether one exists.
    /// Tests use it to prove that a sound played exactly once.
    /// </summary>
    static int Count(string sound) { return Play.Sounds.Count(s => s.Value == sound); }

    /// <summary>
    /// A smash may play either of two clips, so a hit counts if either one was logged.
    /// </summary>
    static bool Smash() { return Play.Heard("snow_ball_smash_1") || Play.Heard("snow_ball_smash_2"); }

    /// <summary>
    /// Only the alpha channel is read; the fades checked here end at 0 or 1.
    /// </summary>
    static float Alpha(string path) { return Play.Track(path).GetComponent<SpriteRenderer>().color.a; }

    [Fact]
    public void HitSnowFallsOnceSeenAndBurstsOnTheBus()
    {
        // The ball stays kinematic 0.1 s after its renderer becomes visible and is dynamic by 0.3
        // s, so its drop starts somewhere in that window.
        Play.Level();
        GameObject ball = Play.Track("HitSnow/HitSnowBall");
        Rigidbody2D rb = Rig(ball);
        ball.GetComponent<Renderer>().SetVisible(true);
        Engine.Run(0.1f);
        Assert.True(rb.isKinematic);
        Engine.Run(0.2f);
        Assert.False(rb.isKinematic);
        // The last argument is the relative velocity of the contact, here straight down at 5.
        Physics2D.Collide(ball.GetComponent<Collider2D>(), Body, "Enter", new Vector2(0, -5));
        Assert.True(Smash());
        Assert.False(ball.GetComponent<SpriteRenderer>().enabled);
        // After the burst the ball is a kinematic trigger, so it no longer pushes the bus, and its
        // burst effect sits under it as a child.
        Assert.True(ball.GetComponent<Collider2D>().isTrigger && rb.isKinematic);
        Assert.NotNull(ball.transform.Find("SnowBurst(Clone)"));
        Engine.Run(1.1f);
        // The implicit bool of a destroyed Unity object is false, so this checks that the ball was
        // destroyed within 1.1 s of the hit.
        Assert.False(ball);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void InitSnowDropsAPieceEveryTwoSecondsAndReusesBurstOnes()
    {
        Play.Level();
        Transform pool = Play.Track("InitSnow").transform;
        // After 4.1 s of play exactly one piece is under the pool.
        Engine.Run(4.1f);
        Assert.Equal(1, pool.childCount);
        TestSnow s = pool.GetChild(0).GetComponent<TestSnow>();
        // Moves the piece 10 below the pool origin so that its reset to Vector3.zero can be seen
        // later.
        s.transform.localPosition = Vector3.down * 10;
        // Landing on the ground shows the snow particle and turns off the piece's collider and
        // sprite.
        Physics2D.Collide(s.GetComponent<Collider2D>(), Land, "Enter", new Vector2(0, -1));
        Assert.True(s._SnowParticle.activeSelf);
        Assert.False(s.GetComponent<Collider2D>().enabled || s.GetComponent<SpriteRenderer>().enabled);
        // 1.1 s later the piece is flagged _isRestore and its particle is off again.
        Engine.Run(1.1f);
        Assert.True(s._isRestore);
        Assert.False(s._SnowParticle.activeSelf);
        // A second later the pool still holds one child: the same piece has been reset to the pool
        // origin, its collider is on and it falls again, so no new object was made.
        Engine.Run(1);
        Assert.Equal(1, pool.childCount);
        Assert.Equal(Vector3.zero, s.transform.localPosition);
        Assert.True(s.GetComponent<Collider2D>().enabled && !Rig(s).isKinematic);
        // With the one piece busy falling, the next two seconds add a second child. The total time
        // is now 4.1 + 1.1 + 1 + 2 = 8.2 s.
        Engine.Run(2);
        Assert.Equal(2, pool.childCount);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void RandomDropSnowDropsPiecesAboveTheBusWhileItIsInside()
    {
        Play.Level();
        // Puts the bus at x 1060, so the asserted drop range of 1040 to 1080 is 20 either side of
        // it.
        BusAt(1060);
        Hit("RandomDropSnow/Zone", "Enter");
        // 0.9 s inside the zone gives two pieces. Each sits at height 15 with gravity scale 4.
        Engine.Run(0.9f);
        TestSnow[] snow = Play.Track("RandomDropSnow").GetComponentsInChildren<TestSnow>();
        Assert.Equal(2, snow.Length);
        foreach (TestSnow s in snow)
        {
            Assert.Equal(15, s.transform.position.y);
            Assert.InRange(s.transform.position.x, 1040, 1080);
            Assert.Equal(4, Rig(s).gravityScale);
        }
        // Leaving the zone comes first, so the burst below happens while no drops are due.
        Hit("RandomDropSnow/Zone", "Exit");
        // The piece is made visible before it hits the bus, the same order used for HitSnow.
        snow[0].GetComponent<Renderer>().SetVisible(true);
        Physics2D.Collide(snow[0].GetComponent<Collider2D>(), Body, "Enter", new Vector2(0, -1));
        Assert.True(Smash());
        // Moved to the world origin, away from the zone, while it waits to be restored.
        snow[0].transform.position = Vector3.zero;
        Engine.Run(3);
        Assert.True(snow[0]._isRestore);
        // Back in: the restored piece is dropped again; the tick's second ball is skipped by the reuse flag.
        Hit("RandomDropSnow/Zone", "Enter");
        Engine.Run(0.9f);
        // Still two pieces after re-entering, so the drop reused the restored piece 0, back at
        // height 15 with its collider on, instead of adding one.
        Assert.Equal(2, Play.Track("RandomDropSnow").GetComponentsInChildren<TestSnow>().Length);
        Assert.Equal(15, snow[0].transform.position.y);
        Assert.True(snow[0].GetComponent<Collider2D>().enabled);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void SnowBallBurstsOnTheBusStartlingThePassengersAndGoes()
    {
        Play.Level();
        // Three seconds of play come before the hit.
        Engine.Run(3);
        GameObject ball = Play.Track("SnowBallDrop/SnowBall");
        Physics2D.Collide(ball.GetComponent<Collider2D>(), Body, "Enter", new Vector2(0, -5));
        Assert.True(Smash());
        Assert.True(Rig(ball).isKinematic);
        Assert.False(ball.GetComponent<Collider2D>().enabled);
        // A passenger's reaction is random between these two states, so either one passes.
        Assert.Contains(Bus._Seats[0]._Dino._DinoState, new[] { Dino.DinoState.Happy, Dino.DinoState.Suprise });
        GameObject burst = GameObject.Find("SnowBurst(Clone)");
        // The burst is created at the scene root, found by name, at the ball's world position.
        Assert.Equal(ball.transform.position, burst.transform.position);
        Engine.Run(1.1f);
        Assert.False(ball);
        // The ball and its burst are both destroyed within 1.1 s.
        Assert.False(burst);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void SnowAndRainStopByTheSideTheBusCrossesTo()
    {
        Play.Level();
        ParticleSystem snow = Camera.main.transform.Find("Snow").GetComponent<ParticleSystem>();
        ParticleSystem rain = Camera.main.transform.Find("Rain").GetComponent<ParticleSystem>();
        // SnowStop (Left): no snow on its right.
        BusAt(1110);
        // The emission rate is checked after each phase. Entering with the bus at 1110 sets 0.
        Hit("SnowStop", "Enter");
        Assert.Equal(0, snow.emissionRate);
        // Leaving with the bus at 1130 keeps 0, and entering again from 1130 sets 30. Leaving back
        // toward 1110 leaves it at 30.
        BusAt(1130);
        Hit("SnowStop", "Exit");
        Assert.Equal(0, snow.emissionRate);
        Hit("SnowStop", "Enter");
        Assert.Equal(30, snow.emissionRate);
        BusAt(1110);
        Hit("SnowStop", "Exit");
        Assert.Equal(30, snow.emissionRate);
        // RainStop (Right): no rain on its left.
        BusAt(1160);
        // For the rain the sides are mirrored: entering from 1160 sets 0, leaving at 1140 keeps 0,
        // and entering from 1140 sets 80.
        Hit("RainStop", "Enter");
        Assert.Equal(0, rain.emissionRate);
        BusAt(1140);
        Hit("RainStop", "Exit");
        Assert.Equal(0, rain.emissionRate);
        Hit("RainStop", "Enter");
        Assert.Equal(80, rain.emissionRate);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TreasureBoxOpensOnATapAndATreasureHopsIntoTheBus()
    {
        Play.Level();
        JewelryEvent box = Play.Track("JewelryEvent/JewelryBox").GetComponent<JewelryEvent>();
        GameObject stars = Play.Track("JewelryEvent/BoxStars");
        // The stars are off until the box opens.
        Assert.False(stars.activeSelf);
        // Play.Tap finds the object by name among active ones and asserts that it exists before
        // tapping.
        Play.Tap("JewelryBox");
        Assert.Equal(JewelryEvent.BoxState.Open, box._BoxState);
        Assert.True(Play.Heard("box_open") && stars.activeSelf);
        // Sprite 1 of the box's list is its open look, and sprite 0 its closed one.
        Assert.Same(box._Sprites[1], box.GetComponent<SpriteRenderer>().sprite);
        // The treasure is spawned at the scene root, at the stars' position.
        GameObject t = GameObject.Find("Treasure(Clone)");
        Assert.Equal(stars.transform.position, t.transform.position);
        // A tap on an open box keeps it open.
        Play.Tap("JewelryBox");
        Assert.Equal(JewelryEvent.BoxState.Open, box._BoxState);
        // By 0.55 s the treasure has jumped and been parented under the bus's props transform.
        Engine.Run(0.55f);
        Assert.True(Play.Heard("item_jump"));
        Assert.Equal(Bus._PropsTr, t.transform.parent);
        // 1.2 s later it is at the local origin of that parent and the collect sound has played.
        // It is destroyed within a further 0.5 s.
        Engine.Run(1.2f);
        Assert.True(Play.Heard("item_collect_1"));
        Assert.Equal(Vector3.zero, t.transform.localPosition);
        Engine.Run(0.5f);
        Assert.False(t);
        // The bus closes it (with a sound); going off screen closes it silently.
        Hit("JewelryEvent/JewelryBox", "Enter");
        Assert.True(Play.Heard("box_close") && !stars.activeSelf);
        Assert.Same(box._Sprites[0], box.GetComponent<SpriteRenderer>().sprite);
        Engine.Run(0.6f);
        // Whatever this tap does, once the renderer turns visible and then invisible the box is
        // closed, and box_close is still counted only once.
        Play.Tap("JewelryBox");
        box.GetComponent<Renderer>().SetVisible(true);
        box.GetComponent<Renderer>().SetVisible(false);
        Assert.Equal(JewelryEvent.BoxState.Close, box._BoxState);
        Assert.Equal(1, Count("box_close"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void MeteorShowerShootsStarsEveryHalfSecondAndReusesSpentOnes()
    {
        Play.Level();
        Transform shower = Play.Track("MeteorShower").transform;
        // At 1200 the bus is inside the shower zone. One Step after entering, the first star
        // exists.
        BusAt(1200);
        Hit("MeteorShower", "Enter");
        Engine.Step();
        ShootStar s0 = shower.GetComponentInChildren<ShootStar>();
        // Each star moves left at between 2 and 4 units a second.
        Assert.InRange(Rig(s0).velocity.x, -4, -2);
        Engine.Run(0.5f);
        Assert.Equal(2, shower.GetComponentsInChildren<ShootStar>().Length);
        // The second star is whichever one is not s0, taken after 0.5 s.
        ShootStar s1 = shower.GetComponentsInChildren<ShootStar>().First(s => s != s0);
        Physics2D.Trigger(s0.GetComponent<Collider2D>(), Body, "Enter");
        // This overload of Assert.Contains takes a predicate, so it passes if any one of the three
        // hit clips was heard.
        Assert.Contains(new[] { "magic-hit-1", "magic-hit-2", "magic-hit-3" }, Play.Heard);
        // A star that hits the bus is hidden, its trail is off, it turns kinematic, and a
        // StarBurst is spawned.
        Assert.False(s0.GetComponent<SpriteRenderer>().enabled || s0._Trail.activeSelf);
        Assert.True(Rig(s0).isKinematic && GameObject.Find("StarBurst(Clone)"));
        // The StarStop trigger receives s1 and hides it without a burst.
        Physics2D.Trigger(Col("MeteorShower/StarStop"), s1.GetComponent<Collider2D>(), "Enter");
        Assert.False(s1.GetComponent<SpriteRenderer>().enabled);
        // 0.55 s later there are still two stars, and s0 is shown, trailed and dynamic again, so
        // the next shot reused a spent star.
        Engine.Run(0.55f);
        Assert.Equal(2, shower.GetComponentsInChildren<ShootStar>().Length);
        Assert.True(s0.GetComponent<SpriteRenderer>().enabled && s0._Trail.activeSelf && !Rig(s0).isKinematic);
        // After the bus leaves, two seconds pass without s1 being shown again.
        Hit("MeteorShower", "Exit");
        Engine.Run(2);
        Assert.False(s1.GetComponent<SpriteRenderer>().enabled);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void OctopusRisesInksTheCameraAndSinks()
    {
        Play.Level();
        Transform oct = Play.Track("Octopus/Oct").transform;
        GameObject ink = Play.Track("Octopus/InkPar/Inkjet");
        // Entering the trigger plays mouse_up at once.
        Hit("Octopus/OctTrigger", "Enter");
        Assert.True(Play.Heard("mouse_up"));
        Engine.Run(0.55f);
        // The last argument of Assert.Equal is decimal precision. After 0.55 s the octopus sits at
        // local y -3.
        Assert.Equal(-3, oct.localPosition.y, 3);
        Assert.True(ink.activeSelf && Play.Heard("spit_2"));
        // The ink is moved under the main camera so that it stays on screen.
        Assert.Equal(Camera.main.transform, ink.transform.parent);
        Engine.Run(0.5f);
        // At 1.05 s the ink is at local (0, 0, 6) under the camera.
        Assert.Equal(new Vector3(0, 0, 6), ink.transform.localPosition);
        Engine.Run(0.5f);
        // At 1.55 s the Animator is in the Inkjet state and the slide-down sound has played.
        Assert.Equal("Inkjet", ink.GetComponent<Animator>().currentState);
        Assert.True(Play.Heard("cartoon-slide_down"));
        Engine.Run(1.1f);
        // At 2.65 s the Animator is back in Empty, and the ink is inactive and parented to InkPar
        // again.
        Assert.Equal("Empty", ink.GetComponent<Animator>().currentState);
        Assert.False(ink.activeSelf);
        Assert.Equal(Play.Track("Octopus/InkPar").transform, ink.transform.parent);
        Hit("Octopus/OctTrigger", "Exit");
        Engine.Run(0.55f);
        Assert.True(Play.Heard("mouse_down"));
        // Leaving the trigger sinks the octopus to local y -7.5 within 0.55 s, with mouse_down.
        Assert.Equal(-7.5f, oct.localPosition.y, 3);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ShipOpensItsFlagOnATapAndSailsRightUntilTheStop()
    {
        Play.Level();
        GameObject ship = Play.Track("OnClickShip/Ship");
        Animator flag = ship.GetComponentInChildren<Animator>();
        // The first tap plays the flag sound and puts the flag Animator in Ship_FlagOpen_2.
        Play.Tap("Ship");
        Assert.True(Play.Heard("parachute-open"));
        Assert.Equal("Ship_FlagOpen_2", flag.currentState);
        Engine.Run(0.62f);
        // By 0.62 s the TweenPosition has finished and is disabled. After that the ship moves by
        // itself.
        Assert.False(ship.GetComponent<TweenPosition>().enabled);
        float x = ship.transform.position.x;
        Engine.Run(1);
        // One second moves it 9.7 to 10.3 to the right, about 10 units a second.
        Assert.InRange(ship.transform.position.x - x, 9.7f, 10.3f);
        Engine.Run(1);
        // A second tap does not open the flag again, so parachute-open stays at one.
        Play.Tap("Ship");
        Assert.Equal(1, Count("parachute-open"));
        // The stop trigger receives the ship's collider. It closes the flag, turns the collider
        // off, and the ship stops moving.
        Physics2D.Trigger(Col("OnClickShip/ShipStop"), ship.GetComponent<Collider2D>(), "Enter");
        Assert.Equal("Ship_FlagClose", flag.currentState);
        Assert.False(ship.GetComponent<Collider2D>().enabled);
        x = ship.transform.position.x;
        Engine.Run(0.5f);
        Assert.Equal(x, ship.transform.position.x);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void VanRamsTheBusFromBehindOnceAndGoesWhenOffScreen()
    {
        Play.Level();
        // Three seconds of play come before the van checks.
        Engine.Run(3);
        GameObject root = Play.Track("Van"), van = Play.Track("Van/VanCar");
        Renderer view = Play.Track("Van/VanView").GetComponent<Renderer>();
        Assert.False(van.activeSelf);
        // Seen and then hidden while the bus is at its start, the view leaves the van off.
        view.SetVisible(true);
        view.SetVisible(false);
        Assert.False(van.activeSelf);
        BusAt(1310);
        // With the bus at 1310 the same visible-then-invisible pair turns the van on.
        view.SetVisible(true);
        view.SetVisible(false);
        Assert.True(van.activeSelf);
        float x = van.transform.position.x;
        Engine.Run(1);
        // The van drives right at about 20 units a second.
        Assert.InRange(van.transform.position.x - x, 19.5f, 20.5f);
        Hit("Van/VanHorn", "Enter");
        Assert.True(Play.Heard("cartoon_horn_4"));
        Rigidbody2D rb = Rig(Bus);
        // Rotation is reset so that the bus's local frame matches the world axes for the velocity
        // check.
        Bus.transform.rotation = Quaternion.identity;
        Vector2 v = rb.velocity;
        Physics2D.Collide(van.GetComponent<Collider2D>(), Body, "Enter", Vector2.right * 10);
        // The expected change in x speed is 1500 divided by the bus's mass; with a mass of 100
        // that is +15.
        Assert.Equal(v.x + 1500 / rb.mass, rb.velocity.x, 3);
        Assert.True(Play.Heard("player_hit"));
        Assert.Equal("Hit1", Bus._HitEffectAni.currentState);
        Assert.Equal(Dino.DinoState.Suprise, Bus._Seats[0]._Dino._DinoState);
        // The van moves to the IgronBus layer after the hit.
        Assert.Equal(LayerMask.NameToLayer("IgronBus"), van.layer);
        v = rb.velocity;
        // A second hit leaves the velocity unchanged, so the ram works only once.
        Physics2D.Collide(van.GetComponent<Collider2D>(), Body, "Enter", Vector2.right * 10);
        Assert.Equal(v, rb.velocity);
        x = van.transform.position.x;
        Engine.Run(1);
        // After the hit the van drives left at about 15 units a second.
        Assert.InRange(van.transform.position.x - x, -15.5f, -14.5f);
        van.GetComponent<Renderer>().SetVisible(true);
        van.GetComponent<Renderer>().SetVisible(false);
        // After the van goes off screen, one more Step is needed before the whole Van root is
        // destroyed.
        Engine.Step();
        Assert.False(root);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void JeepDrivesOffWhenSeenAndRaisesTheSpeedLimitsWhileTouching()
    {
        Play.Level();
        GameObject jeep = Play.Track("Jeep/JeepCar");
        // Mended: the centre of mass is the marker's local position, not its world one.
        Assert.Equal((Vector2)Play.Track("Jeep/JeepCar/JeepCenter").transform.localPosition, Rig(jeep).centerOfMass);
        // The jeep is off until its view renderer becomes visible.
        Assert.False(jeep.activeSelf);
        Play.Track("Jeep/JeepView").GetComponent<Renderer>().SetVisible(true);
        Assert.True(jeep.activeSelf);
        Engine.Run(0.1f);
        // 0.1 s later it is moving right and down.
        Assert.True(Rig(jeep).velocity.x > 0 && Rig(jeep).velocity.y < 0);
        int max = Bus._MaxForwordSpeed, back = Bus._MaxBackSpeed;
        // Two Enter phases in a row raise each limit by 4 only once.
        Hit("Jeep/JeepCar", "Enter");
        Hit("Jeep/JeepCar", "Enter");
        Assert.True(Play.Heard("cartoon_horn_1"));
        Assert.Equal(max + 4, Bus._MaxForwordSpeed);
        Assert.Equal(back + 4, Bus._MaxBackSpeed);
        // Exit restores the saved limits exactly.
        Hit("Jeep/JeepCar", "Exit");
        Assert.Equal(max, Bus._MaxForwordSpeed);
        Assert.Equal(back, Bus._MaxBackSpeed);
        // The boost trigger is fed the jeep's collider rather than the bus. GetComponentInParent
        // finds the PropCar on the jeep or one of its parents.
        Hit("Jeep/JeepBoost", "Enter", jeep.GetComponent<Collider2D>());
        Assert.Equal(30, jeep.GetComponentInParent<PropCar>()._Speed);
        jeep.GetComponent<Renderer>().SetVisible(true);
        // Once the jeep is seen and then hidden, the whole Jeep root is inactive.
        jeep.GetComponent<Renderer>().SetVisible(false);
        Assert.False(Play.Track("Jeep").activeSelf);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void RingBridgeDrivesTheBusRoundAndHandsControlBack()
    {
        Play.Level();
        Rigidbody2D rb = Rig(Bus);
        // 1.1 s of play come first, then a rightward speed of 5 is set for the entry.
        Engine.Run(1.1f);
        rb.velocity = new Vector2(5, 0);
        Hit("RingBridge/RingLeft", "Enter");
        Assert.Equal(Bus.ControlState.SystemControl, Bus._ControlState);
        Assert.Equal(Bus.BusState.RingBridge, Bus._BusState);
        // On the ring the bus's gravity drops to 0.1 and its wheels' gravity to 0.
        Assert.Equal(0.1f, rb.gravityScale);
        Assert.Equal(0, Rig(Bus._Wheels[0]).gravityScale);
        Engine.Run(1.1f);
        Assert.True(Play.Heard("big_circle"));
        // Unity's 2D angular velocity is positive counterclockwise, so a negative value means the
        // wheel turns clockwise, as it does rolling right.
        Assert.True(Rig(Bus._Wheels[0]).angularVelocity < 0);
        // Moving left at 5 when it leaves, the bus gets player control back, Idle state and
        // gravity scale 3.
        rb.velocity = new Vector2(-5, 0);
        Hit("RingBridge/RingLeft", "Exit");
        Assert.Equal(Bus.ControlState.PlayerControl, Bus._ControlState);
        Assert.Equal(Bus.BusState.Idle, Bus._BusState);
        Assert.Equal(3, rb.gravityScale);
        Vector2 v = rb.velocity;
        // Over the next 0.1 s the velocity stays exactly as it was, so nothing from the ring
        // steers it any more.
        Engine.Run(0.1f);
        Assert.Equal(v, rb.velocity);
        // The arm turns once per pass of the centre.
        Hit("RingBridge/RingCenter", "Enter");
        Engine.Run(0.6f);
        // After 0.6 s the arm's z angle is 121.6 degrees, checked to one decimal.
        Assert.Equal(121.6f, Play.Track("RingBridge/Gan").transform.localEulerAngles.z, 1);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void RotateBridgeLeavesTiltWithTheWheelAndRiseWhenTheBusLeaves()
    {
        Play.Level();
        Transform left = Play.Track("RotateBridge/LeftBridge").transform, right = Play.Track("RotateBridge/RightBridge").transform;
        Collider2D leftTri = Col("RotateBridge/LeftTri");
        // Before the bus comes, the left bridge rests at 25 degrees and its inner trigger is off.
        Assert.Equal(25, left.localEulerAngles.z, 3);
        Assert.False(leftTri.enabled);
        BusAt(1370);
        // The bus at 1370 enters the left trigger. This enables LeftTri only and plays rotate_up.
        Hit("RotateBridge/LeftTrigger", "Enter");
        Assert.True(Play.Heard("rotate_up"));
        Assert.True(leftTri.enabled && !Col("RotateBridge/RightTri").enabled);
        // Wheel 1 is placed at x 1384 before its Stay phase, which tilts both bridges to 15
        // degrees.
        Bus._Wheels[1].transform.position = new Vector3(1384, 0, 0);
        Physics2D.Trigger(leftTri, Wheel(1), "Stay");
        Assert.Equal(15, left.localEulerAngles.z, 3);
        Assert.Equal(15, right.localEulerAngles.z, 3);
        Hit("RotateBridge/LeftTrigger", "Exit");
        Assert.True(Play.Heard("rotate_down"));
        // After the bus leaves, rotate_down plays and the right bridge is back at 25 degrees
        // within 0.6 s.
        Engine.Run(0.6f);
        Assert.Equal(25, right.localEulerAngles.z, 3);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void SpringBridgeLaunchesTheBusDrivingOnBothWheels()
    {
        Play.Level();
        Engine.Run(3);
        GameObject bridge = Play.Track("SpringBridge/Bridge");
        // Seen in its resting place, the bridge makes no spring sound on the next frame.
        bridge.GetComponent<Renderer>().SetVisible(true);
        Engine.Step();
        Assert.False(Play.Heard("spring_hit"));
        Transform seg = Play.Track("SpringBridge/Lefts/Segment1").transform;
        // The first left segment sits at 1.7 / 6, about 0.283, tilted 14 degrees.
        Assert.Equal(1.7f / 6, seg.localPosition.y, 3);
        Assert.Equal(14, seg.localEulerAngles.z, 3);
        // Raising the bridge by one unit makes the next frame play spring_hit.
        bridge.transform.localPosition = Vector3.up;
        Engine.Step();
        Assert.True(Play.Heard("spring_hit"));
        Rigidbody2D rb = Rig(Bus);
        // The state is set by hand to Forword before the wheels arrive.
        Bus._BusState = Bus.BusState.Forword;
        // One wheel in the trigger leaves the player in control. The launch waits for the second
        // wheel.
        Hit("SpringBridge/SpringTrigger", "Enter", Wheel(0));
        Assert.Equal(Bus.ControlState.PlayerControl, Bus._ControlState);
        Vector2 v = rb.velocity;
        Hit("SpringBridge/SpringTrigger", "Enter", Wheel(1));
        Assert.Equal(Bus.ControlState.SystemControl, Bus._ControlState);
        Assert.Equal(RigidbodyConstraints2D.FreezeRotation, rb.constraints);
        // The expected change is (30000, 80000) / mass times one fixed step. With a mass of 100
        // and a step of 0.02 s, that is +(6, 16).
        Assert.Equal(v + new Vector2(30000, 80000) / rb.mass * Time.fixedDeltaTime, rb.velocity);
        Assert.True(Play.Heard("spring_release"));
        Assert.Equal(Dino.DinoState.Suprise, Bus._Seats[0]._Dino._DinoState);
        // 0.6 s after launch rotation is free again and control is back with the player. After a
        // further 1.5 s the state is Idle.
        Engine.Run(0.6f);
        Assert.Equal(RigidbodyConstraints2D.None, rb.constraints);
        Assert.Equal(Bus.ControlState.PlayerControl, Bus._ControlState);
        Engine.Run(1.5f);
        Assert.Equal(Bus.BusState.Idle, Bus._BusState);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void SpringUpShootsTheBusUpToTheLimit()
    {
        Play.Level();
        Rigidbody2D rb = Rig(Bus);
        // The right wheel alone does not catch the bus.
        Hit("SpringUp/SpringUpTrigger", "Enter", Wheel(1));
        Assert.False(rb.isKinematic);
        // With both wheels in, the cloud is Idle, the bus is kinematic under system control, and
        // the wheels have no gravity.
        Hit("SpringUp/SpringUpTrigger", "Enter", Wheel(0));
        Assert.Equal("Idle", Play.Track("SpringUp/Cloud/Cloud1").GetComponent<Animator>().currentState);
        Assert.True(rb.isKinematic);
        Assert.Equal(Bus.ControlState.SystemControl, Bus._ControlState);
        Assert.Equal(0, Rig(Bus._Wheels[0]).gravityScale);
        // By 0.06 s the bus is dynamic again and moving straight up at 80.
        Engine.Run(0.06f);
        Assert.False(rb.isKinematic);
        Assert.Equal(new Vector2(0, 80), rb.velocity);
        // 0.12 s later the release sound has played and the spring's TweenScale is running.
        Engine.Run(0.12f);
        Assert.True(Play.Heard("spring_release"));
        Assert.True(Play.Track("SpringUp/Spring").GetComponent<TweenScale>().enabled);
        // A Stay phase on the Limit trigger zeroes the bus's velocity.
        Hit("SpringUp/Limit", "Stay");
        Assert.Equal(Vector2.zero, rb.velocity);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void MudSplatsAndGoes()
    {
        Play.Level();
        GameObject root = Play.Track("Sand");
        // The splash shows and the mud hides in the same call as the Enter phase.
        Hit("Sand/Mud", "Enter");
        Assert.True(Play.Track("Sand/MudSplash").activeSelf && !Play.Track("Sand/Mud").activeSelf);
        Assert.True(Play.Heard("mud_splat_cake"));
        // The whole Sand root is destroyed within 0.85 s.
        Engine.Run(0.85f);
        Assert.False(root);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void WheelSplashGrowsWithTheWheelSpeed()
    {
        Play.Level();
        GameObject water = Play.Track("SimulationWater");
        // The water has to be seen; 0.3 s pass before the splash.
        water.GetComponent<Renderer>().SetVisible(true);
        Engine.Run(0.3f);
        // The wheel's speed is set directly. For these values the asserts expect lifetime 5.2,
        // particle speed 40, this colour and full volume.
        Rig(Bus._Wheels[0]).velocity = new Vector2(3, -2);
        Physics2D.Trigger(water.GetComponent<Collider2D>(), Wheel(0), "Enter");
        ParticleSystem p = water.GetComponentInChildren<ParticleSystem>();
        Assert.Equal(5.2f, p.startLifetime, 4);
        Assert.Equal(40, p.startSpeed, 4);
        Assert.Equal((Color)new Color32(60, 140, 220, 255), p.startColor);
        Assert.Equal(1, water.GetComponentInChildren<AudioSource>().volume);
        Assert.Equal(1, Count("water_splash"));
        // Too soon for another sound; later a slow wheel makes a soft one.
        Rig(Bus._Wheels[0]).velocity = new Vector2(0.2f, 0);
        Physics2D.Trigger(water.GetComponent<Collider2D>(), Wheel(0), "Enter");
        Assert.Equal(1, Count("water_splash"));
        // After 1.1 s a splash with the wheel at speed 0.2 plays at volume 0.2 and adds a second
        // particle system.
        Engine.Run(1.1f);
        Physics2D.Trigger(water.GetComponent<Collider2D>(), Wheel(0), "Enter");
        Assert.Equal(0.2f, water.GetComponentInChildren<AudioSource>().volume, 4);
        Assert.Equal(2, water.GetComponentsInChildren<ParticleSystem>().Length);
        // 5.3 s, just past the 5.2 s lifetime above, leave no particle system among the water's
        // children.
        Engine.Run(5.3f);
        Assert.Empty(water.GetComponentsInChildren<ParticleSystem>());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void StarsArePickedUpWithOneOfThreeSounds()
    {
        Play.Level();
        // Three seconds of play come before the stars.
        Engine.Run(3);
        GameObject star = Play.Track("Stars");
        // Instantiate without a parent puts the 20 copies at the scene root. The following Step
        // gives them their first frame.
        GameObject[] more = Enumerable.Range(0, 20).Select(i => Object.Instantiate(star)).ToArray();
        Engine.Step();
        // The small stars are off until the pickup.
        Assert.False(Play.Track("Stars/SmallStars").activeSelf);
        Hit("Stars", "Enter");
        Assert.False(star.GetComponent<SpriteRenderer>().enabled);
        Assert.True(Play.Track("Stars/SmallStars").activeSelf);
        Assert.Contains(Bus._Seats[0]._Dino._DinoState, new[] { Dino.DinoState.Happy, Dino.DinoState.Suprise });
        // Each copy is picked up once. The check below relies on these 21 pickups between them
        // playing each of the three clips.
        foreach (GameObject s in more) Physics2D.Trigger(s.GetComponent<Collider2D>(), Body, "Enter");
        Assert.True(Play.Heard("magic-hit-1") && Play.Heard("magic-hit-2") && Play.Heard("magic-hit-3"));
        Engine.Run(3.1f);
        // The star is destroyed within 3.1 s of its pickup.
        Assert.False(star);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void StarsEventFlashesAndJigglesTwiceThenOnlyOnScreen()
    {
        Play.Level();
        GameObject star = Play.Track("StarsEvent");
        Rigidbody2D rb = Rig(star);
        Engine.Run(10.1f);
        // By 10.1 s the star is fading and moving sideways at a speed of 20.
        Assert.True(star.GetComponent<TweenAlpha>().enabled);
        Assert.Equal(20, Mathf.Abs(rb.velocity.x), 3);
        Vector2 v = rb.velocity;
        // Its velocity changes again within the next 10 s.
        Engine.Run(10);
        Assert.NotEqual(v, rb.velocity);
        v = rb.velocity;
        // Then it holds for 10 s while unseen, until the renderer becomes visible and the velocity
        // changes again.
        Engine.Run(10);
        Assert.Equal(v, rb.velocity);
        star.GetComponent<Renderer>().SetVisible(true);
        Engine.Run(10);
        Assert.NotEqual(v, rb.velocity);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void RockBreaksOnlyUnderAForwardRightWheel()
    {
        Play.Level();
        Collider2D rock = Col("StoneSwith/Rock");
        // Wheel 1's body, whose velocity is set before each round of contacts.
        Rigidbody2D wheel = Rig(Bus._Wheels[1]);
        wheel.velocity = new Vector2(-3, 0);
        // Twenty contacts while the wheel rolls backward play only the hit sound and leave the
        // rock and stones in place.
        for (int i = 0; i < 20; i++) Physics2D.Collide(rock, Wheel(1), "Enter", Vector2.right * 10);
        Assert.True(Play.Heard("car_falldown_hit"));
        Assert.True(rock.enabled && Play.Track("StoneSwith/Stones").activeSelf);
        wheel.velocity = new Vector2(3, 0);
        // Rolling forward, contacts repeat until the rock's collider is off, at most 20 times, so
        // the number of hits needed is not fixed here.
        for (int i = 0; i < 20 && rock.enabled; i++) Physics2D.Collide(rock, Wheel(1), "Enter", Vector2.right);
        Assert.False(rock.enabled || Play.Track("StoneSwith/Stones").activeSelf);
        Assert.True(Play.Heard("rock_crack"));
        // Once broken, the lever becomes a trigger and the ground piece moves to IgronBus.
        Assert.True(Col("StoneSwith/StoneGan").isTrigger);
        Assert.Equal(LayerMask.NameToLayer("IgronBus"), Play.Track("StoneSwith/StoneLand").layer);
        // The burst is created as a child of the rock, and it is inactive within 3.1 s.
        GameObject burst = rock.transform.Find("RockBurst(Clone)").gameObject;
        Engine.Run(3.1f);
        Assert.False(burst.activeSelf);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TrainDrivesWhenTheBusComesAndGoesBackAtTheStop()
    {
        Play.Level();
        GameObject body = Play.Track("Train/TrainBody");
        Train train = body.GetComponent<Train>();
        Vector3 start = body.transform.position;
        // The train rests as a kinematic body until the bus arrives.
        Assert.True(Rig(body).isKinematic);
        Hit("Train/TrainLeft", "Enter");
        // Entering the left trigger sets Driving and makes the body dynamic.
        Assert.Equal(Train.TrainState.Driving, train._TrainState);
        Assert.False(Rig(body).isKinematic);
        Engine.Run(0.1f);
        // After 0.1 s the rear wheel rolls at 0.2 along x.
        Assert.Equal(0.2f, Rig(train._Wheels[1]).velocity.x, 3);
        // The body is moved 60 to the right to stand in for the drive.
        body.transform.position = start + Vector3.right * 60;
        // The wheels' pull has the body moving (as physics would); the reset stops it.
        Rig(body).velocity = new Vector2(3, 0);
        Physics2D.Trigger(Col("Train/TrainStop"), body.GetComponent<Collider2D>(), "Enter");
        // The stop trigger brakes the train and puts the body back at its start, still and
        // kinematic.
        Assert.Equal(Train.TrainState.Brake, train._TrainState);
        Assert.Equal(start, body.transform.position);
        Assert.Equal(Vector2.zero, Rig(body).velocity);
        Assert.True(Rig(body).isKinematic);
        // The right trigger starts the drive again.
        Hit("Train/TrainRight", "Enter");
        Assert.Equal(Train.TrainState.Driving, train._TrainState);
        // The horn once both the train's top and the bus are on screen, again after the top leaves.
        Collider2D top = Col("Train/TrainBody/Top");
        // The top is put in the horn zone first. Then it is seen, but the bus is not yet, so there
        // is no horn.
        Physics2D.Touch(Col("Train/HornZone"), top);
        top.GetComponent<Renderer>().SetVisible(true);
        Engine.Step();
        Assert.False(Play.Heard("cartoon_train-horn"));
        Bus._BodySR.SetVisible(true);
        // With the bus's body sprite seen too, one horn plays within 1.1 s.
        Engine.Run(1.1f);
        Assert.Equal(1, Count("cartoon_train-horn"));
        // Parting and touching again plays a second horn on the next frame.
        Physics2D.Part(Col("Train/HornZone"), top);
        Physics2D.Touch(Col("Train/HornZone"), top);
        Engine.Step();
        Assert.Equal(2, Count("cartoon_train-horn"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void CloudsDriftAndWrap()
    {
        Play.Level();
        Transform cloud = Play.Track("CloudMove/Cloud").transform;
        // After 1.1 s the plain cloud is at local x between -10 and -7.
        Engine.Run(1.1f);
        Assert.InRange(cloud.localPosition.x, -10, -7);
        // A smart cloud past the left edge comes back at the right one; hidden, it still comes back there (mended).
        CloudSmartMove smart = Play.Track("CloudSmartMove/SmartCloud").GetComponent<CloudSmartMove>();
        Transform cam = Camera.main.transform;
        SpriteRenderer sr = smart.GetComponent<SpriteRenderer>();
        // Camera following is turned off so the camera's position stays fixed while the cloud is
        // placed relative to it.
        cam.GetComponent<CameraFollow>().enabled = false;
        for (int i = 0; i < 50 && sr.enabled; i++)
        {
            // Each pass puts the cloud 100 left of the camera. After one Step it is at the
            // camera's x plus half of _MoveWidth; with a width of 40 that is cam.x + 20.
            smart.transform.position = cam.position + Vector3.left * 100;
            Engine.Step();
            Assert.Equal(cam.position.x + smart._MoveWidth / 2, smart.transform.position.x, 3);
        }
        // The passes repeat, at most 50 times, until the sprite turns off.
        Assert.False(sr.enabled);
        // Up to 200 frames are stepped until the sprite shows again. It is still at the right
        // edge.
        for (int i = 0; i < 200 && !sr.enabled; i++) Engine.Step();
        Assert.Equal(cam.position.x + smart._MoveWidth / 2, smart.transform.position.x, 3);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void SceneryAnswersTheBusTapsAndVisibility()
    {
        Play.Level();
        Camera.main.GetComponent<CameraFollow>().enabled = false;
        // With the camera held at height 3, the background sits at 2.7 after one frame.
        Camera.main.transform.position = new Vector3(0, 3, -10);
        Engine.Step();
        Assert.Equal(2.7f, Play.Track("MoveBG").transform.position.y, 4);
        // The sky shows on the far side of its trigger.
        BusAt(1740);
        // The bus enters at 1740 and leaves at 1760. 1.1 s later the sky is fully shown.
        Hit("ChangeSkyColor", "Enter");
        BusAt(1760);
        Hit("ChangeSkyColor", "Exit");
        Engine.Run(1.1f);
        Assert.Equal(1, Alpha("ChangeSkyColor/Sky"));
        // Entering again with the bus still at 1760 fades the sky out within 1.1 s.
        Hit("ChangeSkyColor", "Enter");
        Engine.Run(1.1f);
        Assert.Equal(0, Alpha("ChangeSkyColor/Sky"));
        // The windmill turns while seen, faster for a while after taps.
        Transform mill = Play.Track("Windmill").transform;
        // Seen for 0.2 s, the windmill has turned to 0.5 degrees.
        mill.GetComponent<Renderer>().SetVisible(true);
        Engine.Run(0.2f);
        Assert.Equal(0.5f, mill.localEulerAngles.z, 3);
        // Two taps set the speed to 15. About 3.2 s later it is back to 5.
        Play.Tap("Windmill");
        Play.Tap("Windmill");
        Assert.Equal(15, mill.GetComponent<WindmillRota>()._RotateSpeed);
        Engine.Run(3.2f);
        Assert.Equal(5, mill.GetComponent<WindmillRota>()._RotateSpeed);
        // Lights while the bus is inside; the lamp once a pass.
        GameObject light = Play.Track("LightHouse/Light01");
        Assert.False(light.activeSelf);
        // Entering shows the first light and starts the second light's fade; leaving hides the
        // first.
        Hit("LightHouse", "Enter");
        Assert.True(light.activeSelf && Play.Track("LightHouse/Light02").GetComponent<TweenAlpha>().enabled);
        Hit("LightHouse", "Exit");
        Assert.False(light.activeSelf);
        // Hidden, its fade-in waits.
        Engine.Run(0.5f);
        Assert.Equal(0, Alpha("LightHouse/Light01"));
        GameObject lamp = Play.Track("VoiceControlLamp/LampLight");
        // Two Enter phases turn the lamp on with one bridge_light sound.
        Hit("VoiceControlLamp", "Enter");
        Hit("VoiceControlLamp", "Enter");
        Assert.True(lamp.activeSelf);
        Assert.Equal(1, Count("bridge_light"));
        // Seen and then hidden, the lamp turns off.
        lamp.GetComponent<Renderer>().SetVisible(true);
        lamp.GetComponent<Renderer>().SetVisible(false);
        Assert.False(lamp.activeSelf);
        // Snow shows where a snowball lands, for 10 s.
        Hit("SnowPatch", "Enter", Col("SnowBallDrop/SnowBall"));
        // It is fully shown by 0.6 s and gone again 10 s later.
        Engine.Run(0.6f);
        Assert.Equal(1, Alpha("SnowPatch"));
        Engine.Run(10);
        Assert.Equal(0, Alpha("SnowPatch"));
        // The animator runs only while seen; the shader is the build's one of that name.
        Renderer anim = Play.Track("AutoAnimator").GetComponent<Renderer>();
        // The Animator is off until the renderer is seen, and off again once it is hidden.
        Assert.False(anim.GetComponent<Animator>().enabled);
        anim.SetVisible(true);
        Assert.True(anim.GetComponent<Animator>().enabled);
        anim.SetVisible(false);
        Assert.False(anim.GetComponent<Animator>().enabled);
        // Assert.Same compares references, so the material must use the very shader object that
        // Shader.Find returns for that name.
        Assert.Same(Shader.Find("Sprites/Default"), Play.Track("CustomShader").GetComponent<Renderer>().sharedMaterial.shader);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void BusFeedbackBubblesHintScrapeObstacleAndTrigger()
    {
        Play.Level();
        ParticleSystem bubbles = Play.Track("Ball/Bubbles").GetComponent<ParticleSystem>();
        // The bubbles emit only after the bus enters the ball's zone, with one of two pop sounds,
        // and stop within 1.1 s.
        Assert.False(bubbles.enableEmission);
        Hit("Ball/BallZone", "Enter");
        Assert.True(bubbles.enableEmission && (Play.Heard("bubbles_pop_1") || Play.Heard("bubbles_pop_2")));
        Engine.Run(1.1f);
        Assert.False(bubbles.enableEmission);
        // The hint button fades in, and out and away when the bus reaches it.
        GameObject hint = Play.Track("RightButton/Hint");
        // The hint button is fully shown before the bus arrives.
        Assert.Equal(1, Alpha("RightButton/Hint/HintButton"));
        Hit("RightButton", "Enter");
        // Entering turns off the button's trigger collider. Within 1.1 s the Hint object is
        // destroyed.
        Assert.False(Col("RightButton").enabled);
        Engine.Run(1.1f);
        Assert.False(hint);
        // A scrape from the side the point passes, only while seen.
        Collider2D point = Col("SwingingSound/Swing/TriggerPoint");
        // The point's first pass is silent because the swing's renderer has not been seen.
        Hit("SwingingSound", "Enter", point);
        Assert.False(Play.Heard("iron_wheel_rotate_1"));
        Play.Track("SwingingSound/Swing").GetComponent<Renderer>().SetVisible(true);
        Hit("SwingingSound", "Enter", point);
        Assert.True(Play.Heard("iron_wheel_rotate_1"));
        // Moving the point one unit right changes which clip the next pass plays.
        point.transform.position += Vector3.right;
        Hit("SwingingSound", "Enter", point);
        Assert.True(Play.Heard("iron_wheel_rotate_2"));
        // The obstacle hops aside and lets the bus through.
        GameObject obs = Play.Track("Obstacles");
        // Hit with a relative velocity of (-1, 0), the obstacle gets a speed of 2 along x and 7 to
        // 9 upward, and moves to IgronBus.
        Physics2D.Collide(obs.GetComponent<Collider2D>(), Body, "Enter", new Vector2(-1, 0));
        Assert.Equal(2, Rig(obs).velocity.x);
        Assert.InRange(Rig(obs).velocity.y, 7, 9);
        Assert.True(Play.Heard("hit_1") || Play.Heard("hit_2"));
        Assert.Equal(LayerMask.NameToLayer("IgronBus"), obs.layer);
        // The boost block is a trigger for 5 s.
        Hit("JiaSu/JiaSuTrigger", "Enter");
        Assert.True(Col("JiaSu").isTrigger && !Col("JiaSu/JiaSuTrigger").enabled);
        Engine.Run(5.1f);
        Assert.True(!Col("JiaSu").isTrigger && Col("JiaSu/JiaSuTrigger").enabled);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void SpeedZonesBrakeTheBus()
    {
        Play.Level();
        Rigidbody2D rb = Rig(Bus);
        // Rotation is reset so that the zone's braking along x is the same as along world x.
        Bus.transform.rotation = Quaternion.identity;
        // LimitControl (X): above the limit or going back is braked, by 0.4 of the speed a second.
        foreach (float vx in new[] { 6f, 2f, -1f })
        {
            // Each case is traced with a 0.02 s step: 6 brakes to 6 × 0.992 = 5.952, 2 is left
            // alone, and -1 brakes to -0.992. The y speed of 3 is never touched.
            rb.velocity = new Vector2(vx, 3);
            Hit("LimitControl", "Stay");
            Assert.Equal(vx == 2 ? vx : vx * (1 - 0.4f * Time.fixedDeltaTime), rb.velocity.x, 5);
            Assert.Equal(3, rb.velocity.y);
        }
        rb.velocity = new Vector2(5, -5);
        // Here (5, -5) becomes (4.96, -4.96) at a 0.02 s step, so y follows x and the direction is
        // kept.
        Hit("LimitVelocity", "Stay");
        Assert.Equal(5 * (1 - 0.4f * Time.fixedDeltaTime), rb.velocity.x, 5);
        Assert.Equal(-rb.velocity.x, rb.velocity.y);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void WheelsSoundLandingsAndHits()
    {
        Play.Level();
        // Three seconds of play come before the landings.
        Engine.Run(3);
        Collider2D wheel = Wheel(0), land = Land;
        // A landing at impact speed 8 is silent. At 12 it plays car_falldown_hit once, and the
        // passenger reacts.
        Physics2D.Collide(wheel, land, "Enter", Vector2.up * 8);
        Assert.False(Play.Heard("car_falldown_hit"));
        Physics2D.Collide(wheel, land, "Enter", Vector2.up * 12);
        Assert.Equal(1, Count("car_falldown_hit"));
        Assert.Contains(Bus._Seats[0]._Dino._DinoState, new[] { Dino.DinoState.Happy, Dino.DinoState.Suprise });
        Engine.Run(1.1f);
        // After 1.1 s the wheel leaves and lands again at 12, but the count stays at one.
        Physics2D.Collide(wheel, land, "Exit", Vector2.zero);
        Physics2D.Collide(wheel, land, "Enter", Vector2.up * 12);
        Assert.Equal(1, Count("car_falldown_hit"));
        // Touching the AD object at speed 7 plays a squash sound.
        Physics2D.Collide(wheel, Col("AD"), "Enter", Vector2.up * 7);
        Assert.True(Play.Heard("cartoon_squash_hit"));
        Engine.Run(1.1f);
        // A wheel rolling at 3 that hits the obstacle plays car_falldown_hit, the second one.
        Rig(wheel).velocity = new Vector2(3, 0);
        Physics2D.Collide(wheel, Col("Obstacles"), "Enter", Vector2.right);
        Assert.Equal(2, Count("car_falldown_hit"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AnimationEventsPlayAndStopSoundsByName()
    {
        Play.Level();
        GameObject go = Play.Track("AE_Audio");
        // While the object is unseen, these three events play nothing. The DoesNotContain overload
        // with a predicate checks that none of the four names was heard.
        go.SendMessage("AE_PlayAudio", "a");
        go.SendMessage("AE_MultPlayAudio", "b");
        go.SendMessage("AE_PlayRandomAudio", "c d");
        Assert.DoesNotContain(new[] { "a", "b", "c", "d" }, Play.Heard);
        // The Default variants play even while the object is unseen.
        go.SendMessage("AE_DefaultPlayAudio", "e");
        go.SendMessage("AE_DefaultMultPlayAudio", "f");
        Assert.True(Play.Heard("e") && Play.Heard("f"));
        // Once seen, each event plays. The random one takes "c d" and plays exactly one of the two
        // names, as the XOR checks.
        go.GetComponent<Renderer>().SetVisible(true);
        go.SendMessage("AE_PlayAudio", "a");
        go.SendMessage("AE_MultPlayAudio", "b");
        go.SendMessage("AE_PlayRandomAudio", "c d");
        Assert.True(Play.Heard("a") && Play.Heard("b") && (Play.Heard("c") ^ Play.Heard("d")));
        go.SendMessage("AE_PlayLoopAudio", "loop");
        // Two seconds later the looped sound is still playing, until AE_StopAudio stops it by
        // name.
        Engine.Run(2);
        Assert.True(App.MgrAudio.IsPlaying("loop"));
        go.SendMessage("AE_StopAudio", "loop");
        Assert.False(App.MgrAudio.IsPlaying("loop"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TextureScaleResizesByPointOrBilinear()
    {
        // A 4×4 texture whose red channel is i/16 for pixel i, in row-major order from the bottom
        // row.
        Texture2D tex = new Texture2D(4, 4);
        Color[] px = new Color[16];
        for (int i = 0; i < 16; i++) px[i] = new Color(i / 16f, 0, 0, 1);
        tex.SetPixels(px);
        Texture2D got = null;
        // Point resizes the given texture in place and passes that same texture to the callback.
        new TextureScale().Point(tex, 2, 2, t => got = t);
        Assert.Same(tex, got);
        Assert.Equal(2, tex.width);
        // Red × 16 reads back the source index. Destination pixel (x, y) samples source (2x, 2y):
        // (0,0) is 0, (2,0) is 2, (0,2) is 8 and (2,2) is 10.
        Assert.Equal(new[] { 0f, 2, 8, 10 }, tex.GetPixels().Select(c => System.MathF.Round(c.r * 16)));
        tex.SetPixels(new[] { Color.black, Color.white, Color.white, Color.white });
        // A 2×2 texture with black at the bottom left, upscaled to 3×3 with no callback.
        new TextureScale().Bilinear(tex, 3, 3, null);
        // (size - 1) / new size steps: 1/3 of the way along each axis.
        Assert.Equal(9, tex.GetPixels().Length);
        Assert.Equal(0, tex.GetPixel(0, 0).r, 3);
        // Pixel (1, 0) samples 1/3 of the way from black to white, so it reads 1/3.
        Assert.Equal(1 / 3f, tex.GetPixel(1, 0).r, 2);
        // Pixel (1, 1) samples (1/3, 1/3): only black keeps weight, (2/3)² = 4/9, so red is 1 -
        // 4/9 = 5/9.
        Assert.Equal(5 / 9f, tex.GetPixel(1, 1).r, 2);
    }

    // .NET's Environment.SetEnvironmentVariable does not reach the native getenv on Linux.
    [DllImport("libc")]
    static extern int setenv(string name, string value, int overwrite);

    [Fact]
    public void CheckInstalledAppFindsAnAppThatHandlesTheScheme()
    {
        // A temporary data home holds a desktop entry whose MimeType line lists a scheme handler.
        // The function is expected to find apps through XDG_DATA_HOME.
        string home = Directory.CreateTempSubdirectory().FullName;
        Directory.CreateDirectory(home + "/applications");
        File.WriteAllText(home + "/applications/wechat.desktop", "[Desktop Entry]\nMimeType=text/plain;x-scheme-handler/weixin;\n");
        // The last argument, 1, makes setenv overwrite any value already set.
        setenv("XDG_DATA_HOME", home, 1);
        // A scheme with a handler listed is found; one with no entry is not.
        Assert.True(CheckInstalledApp.Check("weixin://"));
        Assert.False(CheckInstalledApp.Check("mqq://"));
        // Deleting recursively removes the entry file too.
        Directory.Delete(home, true);
    }

    [Fact]
    public void DetectionRunsOnIPhoneXScreensAndAdapterPlacesByType()
    {
        // The level's buttons are placed in their Start, after the scene's first frame.
        Play.Scene("exp_1");
        // The screen is set to 2436×1125 before the level's second frame, when its buttons are
        // placed; the hint button then sits at (-4, 2, 0).
        Screen.SetResolution(2436, 1125, true);
        Engine.Step();
        Assert.Equal(new Vector3(-4, 2, 0), Play.Track("RightButton/Hint/HintButton").transform.localPosition);
        bool ran = false;
        // With a null object and the flag false, the callback is not run.
        Detection.DetectionDeviceModel(null, () => ran = true, false);
        Assert.False(ran);
        // Play.Level starts afresh. After it the hint button is at its local origin.
        Play.Level();
        Assert.Equal(Vector3.zero, Play.Track("RightButton/Hint/HintButton").transform.localPosition);
        GameObject go = new GameObject("ad");
        go.transform.localPosition = new Vector3(1, 2, 3);
        // None, and Home after the fresh start, leave the object at (1, 2, 3).
        Detection.Adapter(go, Detection.DeviceType.None);
        Detection.DetectionDeviceModel(go, Detection.DeviceType.Home);
        Assert.Equal(new Vector3(1, 2, 3), go.transform.localPosition);
        // Ad sets x to -170 and Rate sets it to -3.5, keeping y and z.
        Detection.Adapter(go, Detection.DeviceType.Ad);
        Assert.Equal(new Vector3(-170, 2, 3), go.transform.localPosition);
        Detection.Adapter(go, Detection.DeviceType.Rate);
        Assert.Equal(-3.5f, go.transform.localPosition.x);
        // With the screen set to 2436×1125 again, Home sets x to 50.
        Screen.SetResolution(2436, 1125, true);
        Detection.DetectionDeviceModel(go, Detection.DeviceType.Home);
        Assert.Equal(50, go.transform.localPosition.x);
    }

    [Fact]
    public void RelaysHandPhysicsAndVisibilityToTheirDelegates()
    {
        // Only the engine is reset; no scene is loaded. The two objects are built by hand.
        Engine.Reset();
        GameObject a = new GameObject("a"), b = new GameObject("b");
        Collider2D ca = a.AddComponent<BoxCollider2D>(), cb = b.AddComponent<BoxCollider2D>();
        Renderer r = a.AddComponent<SpriteRenderer>();
        // The relay objects come from Get on object a, and their events carry the object and the
        // collision or collider.
        Collider2DEvent e = Collider2DEvent.Get(a);
        string log = "";
        // An Enter collision logs the object's name, the other collider's name and the relative
        // speed along x, so Vector2.right gives "ab1".
        e.Event_ColliderEnter2D += (go, c) => log += go.name + c.collider.name + c.relativeVelocity.x;
        e.Event_ColliderStay2D += (go, c) => log += "S";
        e.Event_ColliderExit2D += (go, c) => log += "X";
        e.Event_TriggerEnter2D += (go, c) => log += "e" + c.name;
        e.Event_TriggerStay2D += (go, c) => log += "s";
        e.Event_TriggerExit2D += (go, c) => log += "x";
        VisibleEvent v = VisibleEvent.Get(a);
        v.Event_BecameVisible += () => log += "V";
        v.Event_BecameInvisible += () => log += "I";
        foreach (string phase in new[] { "Enter", "Stay", "Exit" }) Physics2D.Collide(ca, cb, phase, Vector2.right);
        // b becomes a trigger for the trigger phases. The relay on a reports b as the other
        // collider.
        cb.isTrigger = true;
        foreach (string phase in new[] { "Enter", "Stay", "Exit" }) Physics2D.Trigger(cb, ca, phase);
        r.SetVisible(true);
        r.SetVisible(false);
        // The single string shows each of the eight handlers ran once, in phase order: the
        // collisions as "ab1SX", the triggers as "ebsx", then visible and invisible as "VI".
        Assert.Equal("ab1SXebsxVI", log);
    }
}
