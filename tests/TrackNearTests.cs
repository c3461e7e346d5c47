/*
 * Drives the track's props through the test harness and checks their effects on the bus. Each fact
 * first loads the level with Level. It then fires trigger or collision phases from a track
 * collider onto one of the bus's colliders and advances simulated time with Engine.Run or
 * Engine.Step. Finally it asserts on sounds heard, animator or skeleton states, rigidbody values
 * and whether objects still exist. The three fields are filled only by Level and read by the
 * helpers, so every fact calls Level before anything else and ends by checking that Engine.Errors
 * is empty.
 */
using System;
using Spine.Unity;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

// Track events of the track's near stretch (x 100-640), driven in level "exp_1" with the spawned bus's colliders.
public class TrackNearTests
{
    /// <summary>
    /// Read by Wheel, At and several facts; before Level runs it is null, so those helpers would
    /// throw NullReferenceException.
    /// </summary>
    Bus m_Bus;
    /// <summary>
    /// The first collider in child order whose tag is "Bus". It is null if none matches, and the
    /// triggers would then pass null as the bus side.
    /// </summary>
    Collider2D m_Body;
    /// <summary>
    /// Taken from the bus root itself, not its children; the facts read and overwrite its velocity,
    /// constraints, gravity and drag.
    /// </summary>
    Rigidbody2D m_Rb;

    // The level after its Starts; the bus and its collider tagged "Bus".
    void Level()
    {
        Play.Level();
        m_Bus = Play.Bus;
        // GetComponentsInChildren also returns the root's own colliders, so a tagged collider on
        // the root would be found too.
        m_Body = Array.Find(m_Bus.GetComponentsInChildren<Collider2D>(), c => c.CompareTag("Bus"));
        m_Rb = m_Bus.GetComponent<Rigidbody2D>();
    }

    /// <summary>
    /// Resolves a slash-separated track path through Play.Track, so every helper and fact names
    /// props by the same path strings.
    /// </summary>
    static Collider2D Co(string path) { return Play.Track(path).GetComponent<Collider2D>(); }

    /// <summary>
    /// Array.Find returns null when no wheel has the tag, and the following GetComponent then
    /// throws rather than returning null.
    /// </summary>
    Collider2D Wheel(string tag) { return Array.Find(m_Bus._Wheels, w => w.CompareTag(tag)).GetComponent<Collider2D>(); }

    /// <summary>
    /// The track collider always goes first and the bus-side collider second; the phase defaults to
    /// "Enter", and facts pass "Stay" or "Exit" explicitly.
    /// </summary>
    static void Trigger(string path, Collider2D other, string phase = "Enter") { Physics2D.Trigger(Co(path), other, phase); }

    /// <summary>
    /// Fires the same phase from the left wheel and then the right wheel, for props that react only
    /// once both wheels have arrived or left.
    /// </summary>
    void Wheels(string path, string phase = "Enter")
    {
        Trigger(path, Wheel("LeftWheel"), phase);
        Trigger(path, Wheel("RightWheel"), phase);
    }

    /// <summary>
    /// Places the bus in world space with z 0, so that props which react to the bus's side see it
    /// where the fact intends.
    /// </summary>
    void At(float x, float y) { m_Bus.transform.position = new Vector3(x, y, 0); }

    /// <summary>
    /// Returns the state name that the prop's Animator reports, compared against literal names such
    /// as "Bird_Up".
    /// </summary>
    static string Anim(string path) { return Play.Track(path).GetComponent<Animator>().currentState; }

    [Fact]
    public void BoostPadPushesAForwardBusOnBothWheelsAndRearmsAfter2s()
    {
        Level();
        Collider2D pad = Co("AddVectory/Pad");
        // Stay from both wheels while the bus is not Forword must not rev the engine, so the
        // forward state is a precondition of the push.
        Wheels("AddVectory/Pad", "Stay");
        Assert.False(Play.Heard("engine_rev"));
        m_Bus._BusState = Bus.BusState.Forword;
        Vector2 v = m_Rb.velocity;
        // Stay from only the right wheel, once the bus moves forward, is enough to fire the push;
        // v was sampled just before it.
        Trigger("AddVectory/Pad", Wheel("RightWheel"), "Stay");
        Assert.True(Play.Heard("engine_rev"));
        // The expected gain is a force of 4 for one fixed step, Δv = 4 / mass × dt; with mass 1
        // and dt 0.02 this gives 0.08, compared to 4 decimals.
        Assert.Equal(v.x + 4 / m_Rb.mass * Time.fixedDeltaTime, m_Rb.velocity.x, 4);
        Assert.False(pad.enabled);
        // The pad stays off at 1.9 s and is back at 2.1 s, so the rearm delay lies between those
        // two times.
        Engine.Run(1.9f);
        Assert.False(pad.enabled);
        Engine.Run(0.2f);
        Assert.True(pad.enabled);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void BeeHiveSendsASwarmAfterTheBusAndTheHornSendsItHome()
    {
        Level();
        GameObject hive = Play.Track("BeeHive/Cellular");
        // x 120 puts the bus inside the near stretch next to the hive before the body enters it.
        At(120, 0);
        Trigger("BeeHive/Cellular", m_Body);
        // The hive gets a rightward velocity and loses its collider at once, so a second entry
        // cannot start another swarm.
        Assert.True(hive.GetComponent<Rigidbody2D>().velocity.x > 0);
        Assert.False(hive.GetComponent<Collider2D>().enabled);
        Engine.Run(3);
        // Only bees that are not idle count as the swarm; exactly 8 must be attached to the bus
        // body after 3 s.
        Bees[] swarm = Array.FindAll(Object.FindObjectsOfType<Bees>(), b => !b._isIdle);
        Assert.Equal(8, swarm.Length);
        Assert.All(swarm, b => Assert.Equal(m_Bus._Body.transform, b.transform.parent));
        Assert.True(Play.Heard("bee_buzzing_go_away"));
        Engine.Run(3.5f);
        // By 6.5 s nothing has sounded the horn, so the swarm leaves only when the player taps the
        // bus.
        Assert.False(Play.Heard("cartoon_horn_4"));
        UICamera.Tap(m_Bus.gameObject);
        Engine.Run(0.3f);
        Assert.True(Play.Heard("cartoon_horn_4"));
        Engine.Run(6.5f);
        // Assert.False on a UnityEngine.Object relies on its bool conversion, which is false once
        // the object is destroyed.
        Assert.All(swarm, b => Assert.False(b));
        // Once the swarm is gone, the re-enabled collider lets the hive fire again.
        Assert.True(hive.GetComponent<Collider2D>().enabled);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void BigFishSwimsToNewPointsOnItsTimerAndWhenSeenWithTheSchoolAround()
    {
        Level();
        Transform fish = Play.Track("Fish/BigFish").transform, mark = Play.Track("Fish/FishTarget").transform;
        Vector3 first = mark.localPosition;
        // The first target lies at least 3 units from the fish's local origin, and the big fish's
        // tween heads straight to it.
        Assert.True(first.magnitude >= 3);
        Assert.Equal(first, fish.GetComponent<TweenPosition>().to);
        Engine.Run(1);
        // Small fish 0 and 1 aim between 1 and 1.91 units off the first point on each axis, on
        // either side, so the school spreads around it.
        for (int i = 0; i < 2; i++)
        {
            Vector3 d = Play.Track("Fish/SmallFish " + i).GetComponent<TweenPosition>().to - first;
            Assert.InRange(Mathf.Abs(d.x), 1, 1.91f);
            Assert.InRange(Mathf.Abs(d.y), 1, 1.91f);
        }
        // The mark is unchanged at 7.8 s and has moved by 8.2 s, so the fish's timer expires in
        // that window.
        Engine.Run(6.8f);
        Assert.Equal(first, mark.localPosition);
        Engine.Run(0.4f);
        Vector3 second = mark.localPosition;
        Assert.NotEqual(first, second);
        // Becoming visible picks a new point at once, without advancing time.
        fish.GetComponent<Renderer>().SetVisible(true);
        Assert.NotEqual(second, mark.localPosition);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void BirdFliesOffWhenTheBusPassesThenSplatsTheCamera()
    {
        Level();
        GameObject trigger = Play.Track("BirdPoo/Trigger"), bird = Play.Track("BirdPoo/Bird"), splat = Play.Track("BirdPoo/Splat");
        // The body entering the trigger starts the flap sound and the Bird_Up state together.
        Trigger("BirdPoo/Trigger", m_Body);
        Assert.True(Play.Heard("wing_flaps"));
        Assert.Equal("Bird_Up", Anim("BirdPoo/Bird"));
        Engine.Run(1.1f);
        // By 1.1 s the trigger object is destroyed, so the bird cannot be set off twice, and the
        // throw has sounded.
        Assert.False(trigger);
        Assert.True(Play.Heard("spit"));
        Assert.Equal(Camera.main.transform, splat.transform.parent);
        Engine.Run(0.5f);
        // After a further 0.5 s the splat sits 10 units ahead along the camera's local z at double
        // scale.
        Assert.Equal(new Vector3(0, 0, 10), splat.transform.localPosition);
        Assert.Equal(Vector3.one * 2, splat.transform.localScale);
        Engine.Run(1.5f);
        // The splat's first child has faded to alpha 0 by 3.1 s, while the bird itself stays
        // active until after 4.1 s.
        Assert.Equal(0, splat.transform.GetChild(0).GetComponent<SpriteRenderer>().color.a);
        Assert.True(bird.activeSelf);
        Engine.Run(1);
        Assert.False(bird.activeSelf);
        Assert.False(splat.activeSelf);
        // The flight re-begins the take-off tween, which drops its onFinished: one throw.
        Assert.Single(Play.Sounds.FindAll(s => s.Value == "spit"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void BirdsFlyUpWhileTheBusIsInAndLandBack()
    {
        Level();
        Transform bird = Play.Track("Birds/Bird").transform;
        Vector3 home = bird.localPosition;
        // Only the Enter phase is sent, so flying up depends on the bus being inside, not on a
        // Stay stream.
        Trigger("Birds/Trigger", m_Body);
        Engine.Run(0.6f);
        Assert.True(Play.Heard("wing_flaps"));
        Assert.Equal("Bird_Up", Anim("Birds/Bird"));
        Assert.Equal(Play.Track("Birds/BirdTarget").transform.localPosition, bird.localPosition);
        // On exit the bird lands back at the local position recorded before the trigger.
        Trigger("Birds/Trigger", m_Body, "Exit");
        Engine.Run(0.6f);
        Assert.Equal("Bird_Down", Anim("Birds/Bird"));
        Assert.Equal(home, bird.localPosition);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void BubbleLiftsTheLevelledBusUntilBothWheelsLeave()
    {
        Level();
        // A nonzero starting velocity shows which of the next steps actually changes it.
        m_Rb.velocity = new Vector2(5, -1);
        // One wheel alone leaves x at 5, so the bubble waits for both wheels.
        Trigger("BlistersUp/Bubble", Wheel("LeftWheel"));
        Assert.Equal(5, m_Rb.velocity.x);
        // The second wheel zeroes horizontal speed at once and puts the cloud in its Idle state.
        Trigger("BlistersUp/Bubble", Wheel("RightWheel"));
        Assert.Equal("Idle", Anim("BlistersUp/Cloud"));
        Assert.Equal(0, m_Rb.velocity.x);
        // After 0.2 s the bus has lost control, cannot rotate, and rises straight up at 18.
        Engine.Run(0.2f);
        Assert.Equal(Bus.ControlState.LostControl, m_Bus._ControlState);
        Assert.Equal(RigidbodyConstraints2D.FreezeRotation, m_Rb.constraints);
        Assert.Equal(new Vector2(0, 18), m_Rb.velocity);
        // Both wheels leaving hands control back and frees rotation.
        Wheels("BlistersUp/Bubble", "Exit");
        Assert.Equal(Bus.ControlState.PlayerControl, m_Bus._ControlState);
        Assert.Equal(RigidbodyConstraints2D.None, m_Rb.constraints);
        Assert.True(Play.Heard("soft_falling_down"));
        // A velocity cleared after the exit stays zero across 0.1 s, so no lift is applied once
        // the bus has left.
        m_Rb.velocity = Vector2.zero;
        Engine.Run(0.1f);
        Assert.Equal(Vector2.zero, m_Rb.velocity);
        // The bubbles' loop sound starts on the first step after they become visible.
        Play.Track("BlistersUp/Bubbles").GetComponent<Renderer>().SetVisible(true);
        Engine.Step();
        Assert.True(Play.Heard("water-bubble_loop"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void BusDropsSoftlyThroughTheCloudAndLandsOnItSolidAgain()
    {
        Level();
        Collider2D land = Co("Cloud/CloudLand");
        ParticleSystem puff = Play.Track("Cloud/Puff").GetComponent<ParticleSystem>();
        // Both wheels entering turn the landing into a trigger, so the bus falls through it with
        // gravity scale 2, raised to 3 by 1.7 s.
        Wheels("Cloud");
        Assert.True(land.isTrigger);
        Assert.Equal("Cloud1", Anim("Cloud/Cloud1"));
        Assert.True(Play.Heard("slider_1"));
        Assert.Equal(2, m_Rb.gravityScale);
        Engine.Run(1.7f);
        Assert.Equal(3, m_Rb.gravityScale);
        // The bus is placed at the landing's x before the body enters it, which plays Cloud2 and
        // the puff.
        At(280, 0);
        Trigger("Cloud/CloudLand", m_Body);
        Assert.Equal("Cloud2", Anim("Cloud/Cloud2"));
        // The puff plays for its duration (1.5 s), not its playback time.
        Engine.Run(0.3f);
        Assert.True(puff.isPlaying);
        Engine.Run(1.3f);
        Assert.False(puff.isPlaying);
        // Moving the bus 8 up before exiting puts it above the landing; 0.6 s later the landing is
        // solid again and the bus is Idle.
        At(280, 8);
        Trigger("Cloud/CloudLand", m_Body, "Exit");
        Engine.Run(0.6f);
        Assert.False(land.isTrigger);
        Assert.Equal(Bus.BusState.Idle, m_Bus._BusState);
        // A wheel collision on the solid landing must restore PlayerControl from a forced
        // LostControl.
        m_Bus._ControlState = Bus.ControlState.LostControl;
        Physics2D.Collide(land, Wheel("LeftWheel"), "Enter", Vector2.zero);
        Assert.Equal(Bus.ControlState.PlayerControl, m_Bus._ControlState);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void CottonCandyBouncesTheFirstHitFromTheLeftBreaksOnTheSecondAndResetsOffScreen()
    {
        Level();
        Collider2D candy = Co("CottonCandy/Candy");
        SkeletonAnimation sa = candy.GetComponent<SkeletonAnimation>();
        ParticleSystem crumbs = Play.Track("CottonCandy/Crumbs").GetComponent<ParticleSystem>();
        // x 305 is the left-side hit: the candy bounces the bus back with animation "2" and keeps
        // its collider.
        At(305, 0);
        Physics2D.Collide(candy, m_Body, "Enter", Vector2.zero);
        Assert.True(Play.Heard("stone_hit"));
        Assert.Equal("2", sa.AnimationName);
        Assert.True(m_Rb.velocity.x < 0);
        Assert.True(candy.enabled);
        // The second hit breaks the candy, switching off the collider and the crumbs' emission.
        Physics2D.Collide(candy, m_Body, "Enter", Vector2.zero);
        Assert.False(candy.enabled);
        Assert.Equal("sankai", sa.AnimationName);
        Assert.Equal(0, crumbs.emissionRate);
        Assert.True(Play.Heard("monkeys_slide_down"));
        // Going visible and then invisible again restores the candy to its unbroken state:
        // collider on, emission 2, animation "huxi".
        candy.GetComponent<Renderer>().SetVisible(true);
        candy.GetComponent<Renderer>().SetVisible(false);
        Assert.True(candy.enabled);
        Assert.Equal(2, crumbs.emissionRate);
        Assert.Equal("huxi", sa.AnimationName);
        // A first hit from the right breaks it at once.
        At(315, 0);
        Physics2D.Collide(candy, m_Body, "Enter", Vector2.zero);
        Assert.False(candy.enabled);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void StoneBarrierLetsTheBusThroughAndTheStoneGoes()
    {
        Level();
        GameObject stone = Play.Track("DestoryStone/Stone");
        // The trigger is on the barrier's root; its Gan collider becomes a trigger at once, and
        // the stone is destroyed after one step.
        Trigger("DestoryStone", m_Body);
        Assert.True(Co("DestoryStone/Gan").isTrigger);
        Engine.Step();
        Assert.False(stone);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void LollyTakesABiteForEachOccupiedSeat()
    {
        Level();
        EatLolly lolly = Play.Track("Lolly").GetComponent<EatLolly>();
        SpriteRenderer sr = lolly.GetComponent<SpriteRenderer>();
        // An occupied seat has a _DinoID other than -1; if either kind of seat is missing, the
        // GetComponent calls below throw.
        Platform seat = Array.Find(m_Bus._Seats, s => s._DinoID != -1), empty = Array.Find(m_Bus._Seats, s => s._DinoID == -1);
        GameObject bite = Play.Track("Lolly/Bite 0");
        // An empty seat leaves the sprite at _Lolly[0], so only seats with a dino take a bite.
        Trigger("Lolly", empty.GetComponent<Collider2D>());
        Assert.Same(lolly._Lolly[0], sr.sprite);
        // Each bite advances the sprite one index, sets the dino to Eat, and unparents the bite
        // piece, which is destroyed by 1.1 s.
        Trigger("Lolly", seat.GetComponent<Collider2D>());
        Assert.Same(lolly._Lolly[1], sr.sprite);
        Assert.Equal(Dino.DinoState.Eat, seat._Dino._DinoState);
        Assert.True(bite.activeSelf);
        Assert.Null(bite.transform.parent);
        Engine.Run(1.1f);
        Assert.False(bite);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void WaterSwitchesBySideAndTheBusSwimsOnInteractionWater()
    {
        Level();
        Water water = Play.Track("WaterArea/Water").GetComponent<Water>();
        Collider2D wc = water.GetComponent<Collider2D>();
        // With the bus at x 428, entering the edge switches the water to its animation type and
        // disables the water's own collider.
        At(428, 0);
        Trigger("WaterArea/EnterWater", m_Body);
        Assert.Equal(Water.Type.Animation, water._Type);
        Assert.False(wc.enabled);
        // Exit switches the water to interaction and enables the collider, which the following
        // Stay then uses.
        Trigger("WaterArea/EnterWater", m_Body, "Exit");
        Assert.Equal(Water.Type.Interaction, water._Type);
        Assert.True(wc.enabled);
        Physics2D.Trigger(wc, m_Body, "Stay");
        Assert.Equal(Bus.TerrainType.Water, m_Bus._TerrainType);
        m_Bus._BusState = Bus.BusState.Forword;
        Engine.Step();
        // The expected wheel speed after one step is _WaterSpeed × 4 × dt; with _WaterSpeed 5 and
        // dt 0.02 that is 0.4.
        float vx = m_Bus._Wheels[0].GetComponent<Rigidbody2D>().velocity.x;
        Assert.True(vx > 0);
        Assert.Equal(m_Bus._WaterSpeed * 4 * Time.fixedDeltaTime, vx, 4);
        // Leaving the water collider returns the terrain to Land.
        Physics2D.Trigger(wc, m_Body, "Exit");
        Assert.Equal(Bus.TerrainType.Land, m_Bus._TerrainType);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void BalloonsLiftTheBusATapReleasesOneAndTheExitAreaPopsTheRest()
    {
        Level();
        Mgr_Exp exp = App.MgrScene as Mgr_Exp;
        GameObject q0 = Play.Track("Balloons/QiQiu 0"), q1 = Play.Track("Balloons/QiQiu 1"), b1 = q1.transform.GetChild(0).gameObject;
        // Seed 1 draws a first value under 0.7: the balloon attaches.
        Random.InitState(1);
        Trigger("Balloons/QiQiu 0/Balloon", m_Body);
        // Reseeding repeats the same first draw, so the second balloon attaches as well.
        Random.InitState(1);
        Trigger("Balloons/QiQiu 1/Balloon", m_Body);
        Assert.True(Play.Heard("balloon_fly"));
        // Attached balloons move under the bus's _QiQiuPos, and the scene manager's lift flag and
        // the bus's _Up object come on.
        Assert.Equal(m_Bus._QiQiuPos, q1.transform.parent);
        Assert.True(exp._LiftUp);
        Assert.True(m_Bus._Up.gameObject.activeSelf);
        // By 1.1 s the first balloon has settled at its anchor's origin.
        Engine.Run(1.1f);
        Assert.Equal(Vector3.zero, q0.transform.localPosition);
        // Tapping a balloon's child detaches that balloon and hands it to physics; the lift stays
        // because another balloon remains.
        UICamera.Tap(b1);
        Assert.Null(q1.transform.parent);
        Assert.False(q1.GetComponent<Rigidbody2D>().isKinematic);
        Engine.Run(2.1f);
        Assert.False(b1.activeSelf);
        Assert.True(exp._LiftUp);
        // The exit area ends the lift at once and sets _Up's gravity to -1; the remaining balloons
        // pop 0.6 s later.
        Trigger("Balloons/ExitBalloonArea", m_Body);
        Assert.False(exp._LiftUp);
        Assert.False(m_Bus._Up.gameObject.activeSelf);
        Assert.Equal(-1, m_Bus._Up.gravityScale);
        Engine.Run(0.6f);
        Assert.True(Play.Heard("ballon_break"));
        Assert.Null(q0.transform.parent);
        Engine.Run(2);
        Assert.False(q0.transform.GetChild(0).gameObject.activeSelf);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void FireworksShowFor3point5sWithASoundAndNoRetrigger()
    {
        Level();
        GameObject sparks = Play.Track("FireWork/Sparks");
        Assert.False(sparks.activeSelf);
        // Exactly one sound starting with "fireworks_" plays per show.
        Trigger("FireWork", m_Body);
        Assert.True(sparks.activeSelf);
        Assert.Single(Play.Sounds.FindAll(s => s.Value.StartsWith("fireworks_")));
        Engine.Run(3.4f);
        // A second entry at 3.4 s, while the show still runs, adds no sound; the sparks are off by
        // 3.6 s.
        Trigger("FireWork", m_Body);
        Assert.Single(Play.Sounds.FindAll(s => s.Value.StartsWith("fireworks_")));
        Engine.Run(0.2f);
        Assert.False(sparks.activeSelf);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void GiftBoxOpensNearTheBusAndItsGiftFliesToTheBusProps()
    {
        Level();
        GameObject box = Play.Track("GiftBox/Box"), burst = Play.Track("GiftBox/Explosion");
        // Entering the range only changes the box's animation; opening needs the body to reach the
        // box itself.
        Trigger("GiftBox/Range", m_Body);
        Assert.Equal("animation2", box.GetComponent<SkeletonAnimation>().AnimationName);
        // Opening hides the box, shows the burst and moves the gift under the bus's _PropsTr for
        // its flight.
        Trigger("GiftBox/Box", m_Body);
        Assert.True(Play.Heard("mud_splat_cake"));
        Assert.False(box.activeSelf);
        Assert.True(burst.activeSelf);
        Gift gift = Object.FindObjectOfType<Gift>();
        Assert.Equal(m_Bus._PropsTr, gift.transform.parent);
        Assert.True(Play.Heard("item_jump"));
        // The gift reaches its parent's origin by 1.25 s and is destroyed within a further 0.4 s.
        Engine.Run(1.25f);
        Assert.False(burst.activeSelf);
        Assert.True(Play.Heard("item_collect_1"));
        Assert.Equal(Vector3.zero, gift.transform.localPosition);
        Engine.Run(0.4f);
        Assert.False(gift);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void CoinHopsToTheBusAndTheMagnetCountsNineCoinsThenFloatsAway()
    {
        Level();
        GameObject coin = Play.Track("Coins/Glod");
        // The coin is parented to _PropsTr and rotates; it arrives by 0.9 s and is destroyed 0.5 s
        // later.
        Trigger("Coins/Glod", m_Body);
        Assert.True(Play.Heard("coin_magic"));
        Assert.Equal(m_Bus._PropsTr, coin.transform.parent);
        Assert.Equal("Rotate", coin.GetComponentInChildren<Animator>().currentState);
        Engine.Run(0.9f);
        Assert.True(Play.Heard("item_collect_1"));
        Assert.Equal(Vector3.zero, coin.transform.localPosition);
        Engine.Run(0.5f);
        Assert.False(coin);

        SuctionGoldBall ball = Play.Track("Coins/GoldBall").GetComponent<SuctionGoldBall>();
        Rigidbody2D rb = ball.GetComponent<Rigidbody2D>();
        // With a tenth coin two arrivals count nine or more; the ball still lifts once.
        GameObject tenth = (GameObject)UnityEngine.Object.Instantiate(Play.Track("Coins/Gold 0"));
        // The clone enters first and the nine named coins follow; gravity is still 1 right
        // afterwards, so the lift starts later.
        Physics2D.Trigger(Co("Coins/GoldBall/Magnet"), tenth.GetComponent<Collider2D>(), "Enter");
        for (int i = 0; i < 9; i++) Physics2D.Trigger(Co("Coins/GoldBall/Magnet"), Co("Coins/Gold " + i), "Enter");
        Assert.Equal(1, rb.gravityScale);
        Engine.Run(1);
        // After 1 s all ten coins are counted and every star is on, but the "coin" sound has not
        // yet played.
        Assert.Equal(10, ball.GoldNum);
        Assert.All(ball._Stars, s => Assert.True(s.activeSelf));
        Assert.True(Play.Heard("sfx_coinCollect"));
        Assert.False(Play.Heard("coin"));
        Engine.Run(1.5f);
        Assert.True(Play.Heard("coin"));
        // The expected rise is _AddForce applied for 8 fixed steps: _AddForce × 8 × dt / mass,
        // e.g. 10 × 8 × 0.02 / 1 = 1.6.
        Assert.Equal(ball._AddForce * 8 * Time.fixedDeltaTime / rb.mass, rb.velocity.y, 3);
        Assert.Equal(-1000, ball.GoldNum);
        Engine.Run(2.5f);
        // By 2.5 s later the ball is kinematic again and has stopped responding to forces.
        Assert.True(rb.isKinematic);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void GravelBridgePiecesShakeAndFallOneByOneFromTheLeftWheel()
    {
        Level();
        GameObject[] g = Play.Track("GravelBridge").GetComponent<GravelBridge>()._Gravels;
        // A right wheel does not start the collapse, so the first piece's shake child stays off.
        Trigger("GravelBridge/Trigger", Wheel("RightWheel"));
        Assert.False(g[0].transform.GetChild(0).gameObject.activeSelf);
        // The left wheel starts shaking piece 0.
        Trigger("GravelBridge/Trigger", Wheel("LeftWheel"));
        Assert.True(g[0].transform.GetChild(0).gameObject.activeSelf);
        // At 0.15 s piece 0 drops as a trigger while piece 1 is still held, so the pieces fall in
        // order.
        Engine.Run(0.15f);
        Assert.False(g[0].GetComponent<Rigidbody2D>().isKinematic);
        Assert.True(g[0].GetComponent<Collider2D>().isTrigger);
        Assert.True(g[1].GetComponent<Rigidbody2D>().isKinematic);
        Assert.True(Play.Heard("rock_crack"));
        Engine.Run(1.45f);
        // Piece 0 fades to alpha 0 by 1.6 s, is destroyed by 2.15 s while piece 1 remains, and
        // every piece is gone by 2.85 s.
        Assert.Equal(0, g[0].GetComponent<SpriteRenderer>().color.a);
        Engine.Run(0.55f);
        Assert.False(g[0]);
        Assert.True(g[1]);
        Engine.Run(0.7f);
        Assert.All(g, p => Assert.False(p));
        Assert.Equal(2, Play.Sounds.FindAll(s => s.Value == "rock_crack").Count);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void BallHeapFadesAndGoesWhenHitAndBallsRainWhileTheBusIsInside()
    {
        Level();
        HaiYangQiuControl pit = Play.Track("BallPit").GetComponent<HaiYangQiuControl>();
        GameObject[] balls = pit._OceanBall;
        // Hitting one ball moves only that ball to layer 9 at first; ball 1 stays on layer 0.
        Physics2D.Collide(balls[0].GetComponent<Collider2D>(), m_Body, "Enter", Vector2.zero);
        Assert.True(Play.Heard("car_falldown_hit"));
        Assert.Equal(9, balls[0].layer);
        Assert.Equal(0, balls[1].layer);
        // By 1.05 s the pit is marked hit and every ball is on layer 9.
        Engine.Run(1.05f);
        Assert.True(pit._Hit);
        Assert.All(balls, b => Assert.Equal(9, b.layer));
        Engine.Run(2.5f);
        // At 3.55 s ball 3 is partly faded; by 5.05 s all balls are destroyed.
        Assert.InRange(balls[3].GetComponent<SpriteRenderer>().color.a, 0.01f, 0.99f);
        Engine.Run(1.5f);
        Assert.All(balls, b => Assert.False(b));

        Transform rain = Play.Track("BallPit/OceanRain").transform;
        // While the bus is inside, balls rain in: 2 children exist after 0.65 s.
        Trigger("BallPit/OceanRain", m_Body);
        Engine.Run(0.65f);
        Assert.Equal(2, rain.childCount);
        GameObject drop = rain.GetChild(0).gameObject;
        // A hit drop plays a ball clip sound and moves to layer 9.
        Physics2D.Collide(drop.GetComponent<Collider2D>(), m_Body, "Enter", Vector2.zero);
        Assert.Contains(Play.Sounds, s => s.Value.StartsWith("ball_clip_"));
        Assert.Equal(9, drop.layer);
        // The drop is hidden, not destroyed, and 0.3 s later it is reactivated on layer 0 for
        // reuse, with 5 children in all.
        Engine.Run(1.7f);
        Assert.False(drop.activeSelf);
        Assert.Equal(5, rain.childCount);
        Engine.Run(0.3f);
        Assert.True(drop.activeSelf);
        Assert.Equal(0, drop.layer);
        // After exit, no more drops spawn: the count stays 5 over 1.5 s.
        Trigger("BallPit/OceanRain", m_Body, "Exit");
        Engine.Run(1.5f);
        Assert.Equal(5, rain.childCount);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void CarThrowsTheBusAndControlComesBackAfter3sEvenWhenTheCarIsGone()
    {
        Level();
        GameObject car = Play.Track("HitCarArea/HitCar");
        // Entering takes control away from the player at once; the throw is applied on the next
        // step.
        Trigger("HitCarArea/AddTrigger", m_Body);
        Assert.Equal(Bus.ControlState.SystemControl, m_Bus._ControlState);
        Engine.Step();
        // One step later the bus moves at (30, 3) and the car at -10 along x.
        Assert.Equal(new Vector2(30, 3), m_Rb.velocity);
        Assert.Equal(-10, car.GetComponent<Rigidbody2D>().velocity.x);
        Engine.Run(0.5f);
        // A velocity cleared at 0.5 s stays zero after a step, so the throw is a one-off change,
        // not a continuing force.
        m_Rb.velocity = Vector2.zero;
        Engine.Step();
        Assert.Equal(Vector2.zero, m_Rb.velocity);
        // Going visible and then invisible destroys the car on the next step.
        Renderer body = car.transform.Find("Body").GetComponent<Renderer>();
        body.SetVisible(true);
        body.SetVisible(false);
        Engine.Step();
        Assert.False(car);
        // Control still returns about 3 s after the trigger, with angular drag 0.05, although the
        // car no longer exists.
        Engine.Run(2.5f);
        Assert.Equal(Bus.ControlState.PlayerControl, m_Bus._ControlState);
        Assert.Equal(Bus.BusState.Idle, m_Bus._BusState);
        Assert.Equal(0.05f, m_Rb.angularDrag);
        Assert.Empty(Engine.Errors);
    }
}
