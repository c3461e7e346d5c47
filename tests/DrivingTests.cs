// The driving core: level start and finish, driving, camera, the bus stop, passengers.
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using S = Bus.BusState;
using D = Dino.DinoState;

public class DrivingTests
{
    /// <summary>
    /// Reads Play.Bus on every access, so after a scene reload it returns whatever Play.Bus then
    /// holds.
    /// </summary>
    static Bus Bus { get { return Play.Bus; } }

    /// <summary>
    /// Rigidbody2D of the component's own GameObject. It is used here for the bus body, its wheels
    /// and the dinos.
    /// </summary>
    static Rigidbody2D Rig(Component c) { return c.GetComponent<Rigidbody2D>(); }

    static Collider2D Col(Component c) { return c.GetComponent<Collider2D>(); }

    // A trigger of the level (by name) and the bus's body collider start to touch, and one physics step runs.
    static void Contact(string trigger) { Physics2D.Touch(Col(GameObject.Find(trigger).transform), Col(Bus)); Engine.Step(); }

    // The finger down (or moved) at a world point, then up.
    static void Finger(Vector3 world) { Input.Press(Camera.main.WorldToScreenPoint(world)); Engine.Step(); }

    /// <summary>
    /// Finger only presses, so a second Finger call moves the same finger, as the drags below do.
    /// Lift is the separate step that ends the touch.
    /// </summary>
    static void Lift() { Input.Release(); Engine.Step(); }

    /// <summary>
    /// World point dx units beside the bus root, at the root's height. Beside(3) is the forward
    /// touch in these tests, and Beside(-3) is the brake or back touch.
    /// </summary>
    static Vector3 Beside(float dx) { return Bus.transform.position + Vector3.right * dx; }

    // Level 1, 3 s in, the bus at the bus stop and the stop screen ready (platforms, leave button).
    static Station AtStop()
    {
        Play.Scene("exp_1");
        Engine.Run(3f);
        // At x 39.5 the stop treats the bus as arrived and it stands. At 37 the stop only takes
        // control and rolls it on under autopilot, as the bus-stop test shows.
        Bus.transform.position = new Vector3(39.5f, 0, 0);
        Contact("BusStop");
        // 4.5 s covers the 1.3 s lock-down and the following 3 s in which the platforms fill.
        Engine.Run(4.5f);
        return Object.FindObjectOfType<Station>();
    }

    /// <summary>
    /// Empty platforms are skipped, so an index into the result is not a platform index.
    /// </summary>
    static Dino[] Waiting(Station station) { return station._Platforms.Where(p => p._Dino).Select(p => p._Dino).ToArray(); }

    [Fact]
    public void LevelStartSpawnsTheChosenBusFollowedWithMusicAndFadeIn()
    {
        // The level spawns a bus-1 clone under BusPos at local x 2.5, and _BusPre is left null.
        Play.Scene("exp_1", 1);
        Assert.Equal("bus-1(Clone)", Bus.name);
        Assert.Equal(GameObject.Find("BusPos").transform, Bus.transform.parent);
        Assert.Equal(new Vector3(2.5f, 0, 0), Bus.transform.localPosition);
        Assert.Equal(1.2f, Bus._ViewOffestY);
        Assert.Null(App.MgrData._BusPre);
        Assert.Equal(Bus._Body.transform, Camera.main.GetComponent<CameraFollow>()._Target);
        SpriteRenderer fade = GameObject.Find("FadeScene").GetComponent<SpriteRenderer>();
        // Right after load the fade overlay is nearly opaque. After 1.1 s it is clear, the music
        // is playing, the camera is at the body's x and the player has control.
        Assert.True(fade.color.a > 0.9f);
        Engine.Run(1.1f);
        // The music clip is looked up by prefix. The finish test reuses the same lookup.
        string music = Play.Sounds.First(s => s.Value.StartsWith("196_loop")).Value;
        Assert.True(App.MgrAudio.IsPlaying(music));
        Assert.Equal(0, fade.color.a);
        Assert.Equal(Bus._Body.transform.position.x, Camera.main.transform.position.x);
        Assert.Equal(S.Idle, Bus._BusState);
        Assert.Equal(Bus.ControlState.PlayerControl, Bus._ControlState);
        // The builder's painted skin is worn by the next level's bus.
        Texture2D skin = App.MgrData._BusBodyTex = new Texture2D(8, 4);
        App.MgrData._BusPre = Resources.Load("bus-1");
        // Reloading with _BusPre set spawns from that prefab. One Step is enough for both body
        // sprites to use the assigned texture.
        SceneManager.LoadScene("exp_1");
        Engine.Step();
        Assert.Equal(skin, Bus._BodySR.sprite.texture);
        Assert.Equal(skin, Bus._BodyBG.sprite.texture);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void LockedLevelBrakesTheBusUntilBought()
    {
        Play.Scene("exp_2");
        Engine.Run(1.1f);
        Assert.Equal(Bus.ControlState.SystemControl, Bus._ControlState);
        Assert.Equal(S.Brake, Bus._BusState);
        // On the locked level a forward touch changes nothing while the bus is braked under system
        // control.
        Finger(Beside(3));
        Assert.Equal(S.Brake, Bus._BusState);
        Lift();
        // Once the store reports paid, control returns to the player within 0.5 s and the bus
        // idles.
        Billing.Store.SetPaidForTest(true);
        Engine.Run(0.5f);
        Assert.Equal(Bus.ControlState.PlayerControl, Bus._ControlState);
        Assert.Equal(S.Idle, Bus._BusState);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void FinishDrivesTheBusToTheStopThenVictoryThenTitle()
    {
        Play.Scene("exp_1");
        Engine.Run(3f);
        string music = Play.Sounds.First(s => s.Value.StartsWith("196_loop")).Value;
        // At x 2392 the bus reaches the Sign. Touching it swaps the level music for the finish
        // tune and sets every wheel to a fixed velocity of (10, 0) under autopilot.
        Bus.transform.position = new Vector3(2392, 0, 0);
        Contact("Sign");
        Assert.True(App.MgrAudio.IsPlaying("suny_road_trip_short8s"));
        Assert.False(App.MgrAudio.IsPlaying(music));
        Assert.Equal(Bus.ControlState.SystemControl, Bus._ControlState);
        Assert.Equal(S.AutoPilot, Bus._BusState);
        Assert.All(Bus._Wheels, w => Assert.Equal(new Vector2(10, 0), Rig(w.transform).velocity));
        // The End trigger brakes, plays a driver cheer, puts the driver in CarInIdle and freezes
        // wheel rotation. 0.8 s later the engine has stopped.
        Contact("End");
        Assert.Equal(S.Brake, Bus._BusState);
        Assert.Contains(Play.Sounds, s => s.Value.StartsWith("m_aha_"));
        Assert.Equal(D.CarInIdle, Bus._Seats[0]._Dino._DinoState);
        Assert.All(Bus._Wheels, w => Assert.Equal(RigidbodyConstraints2D.FreezeRotation, Rig(w.transform).constraints));
        Engine.Run(0.8f);
        Assert.True(Play.Heard("engine_stop"));
        Assert.True(Bus.StopEngine);
        // The victory object is placed at the camera's x and y but at z 0. Three coin sounds
        // follow within 3.2 s, and the title scene is active after another 3.5 s.
        Engine.Run(1.3f);
        GameObject victory = GameObject.Find("victory(Clone)");
        Vector3 cam = Camera.main.transform.position;
        Assert.Equal(new Vector3(cam.x, cam.y, 0), victory.transform.position);
        Engine.Run(3.2f);
        Assert.Equal(3, Play.Sounds.Count(s => s.Value == "coin_magic"));
        Assert.Empty(Engine.Errors);
        Engine.Run(3.5f);
        Assert.Equal("title", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void FingerRightDrivesLeftBrakesThenBacksLiftingCoasts()
    {
        Play.Scene("exp_1", 2);
        Engine.Run(1.1f);
        Finger(Beside(3));
        Engine.Run(0.2f);
        Assert.Equal(S.Forword, Bus._BusState);
        Assert.Equal(D.Driver, Bus._Seats[0]._Dino._DinoState);
        // Driving forward gives the wheels negative angular velocity, which is clockwise in Unity
        // 2D.
        float left = Rig(Bus._Wheels[0].transform).angularVelocity;
        Assert.True(left < 0);
        // Torque over each wheel's own radius (0.5 and 0.6).
        Assert.Equal(1.2f, left / Rig(Bus._Wheels[1].transform).angularVelocity, 3);
        Assert.True(App.MgrAudio.IsPlaying("engine_drive_4"));
        Lift();
        Assert.Equal(S.Idle, Bus._BusState);
        // At 8 units/s the smoke emission rate is 16 here, and the camera has pulled back beyond z
        // -10.
        Rig(Bus).velocity = new Vector2(8, 0);
        Engine.Step();
        Assert.Equal(16, Bus._SmokePar.emissionRate);
        Assert.True(Camera.main.transform.position.z < -10);
        // A left touch while moving brakes: the brake sound plays and the first smoke system
        // starts.
        Finger(Beside(-3));
        Engine.Run(0.1f);
        Assert.Equal(S.Brake, Bus._BusState);
        Assert.True(Play.Heard("cartoon_brake_3"));
        Assert.True(Bus._SmokePS[0].isPlaying);
        Lift();
        Rig(Bus).velocity = Vector2.zero;
        left = Rig(Bus._Wheels[0].transform).angularVelocity;
        // Once stopped, the same left touch switches straight to Back. After one step the front
        // wheel's angular velocity is higher than before.
        Finger(Beside(-3));
        Assert.Equal(S.Back, Bus._BusState);
        Engine.Step();
        Assert.True(Rig(Bus._Wheels[0].transform).angularVelocity > left);
        Lift();
        // ShowHorn, then 0.5 s, lets a tap on the bus sound the horn. _Corrugated is shown 0.3 s
        // after the tap and hidden again 1 s later.
        Bus.ShowHorn();
        Engine.Run(0.5f);
        UICamera.Tap(Bus.gameObject);
        Engine.Run(0.3f);
        Assert.True(Play.Heard("cartoon_horn_4"));
        Assert.True(Bus._Corrugated.activeSelf);
        Engine.Run(1f);
        Assert.False(Bus._Corrugated.activeSelf);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void BusRightsItselfIsRescuedWhenFlippedOrStuckAndSwims()
    {
        Play.Scene("exp_1");
        Engine.Run(1.1f);
        // At a 50° tilt the body turns back on its own. At 100° a forward touch instead lifts it 3
        // units and sets it upright at once.
        Bus.transform.rotation = Quaternion.Euler(0, 0, 50);
        Engine.Step();
        Assert.True(Rig(Bus).angularVelocity < 0);
        Bus.transform.rotation = Quaternion.Euler(0, 0, 100);
        float y = Bus.transform.position.y;
        Finger(Beside(3));
        Assert.Equal(y + 3, Bus.transform.position.y, 3);
        Assert.Equal(0, Bus.transform.eulerAngles.z);
        // Stuck: more than 2 s of ground contact with a finger down lifts it 0.5; leaving the ground resets.
        Collider2D ground = Col(GameObject.Find("Ground").transform);
        // The finger from the touch above is still down, which the stuck rule needs.
        y = Bus.transform.position.y;
        Physics2D.Touch(Col(Bus), ground);
        Engine.Run(1.98f);
        Physics2D.Part(Col(Bus), ground);
        Physics2D.Touch(Col(Bus), ground);
        // Parting restarts the timer, so after 1.98 + 1.98 s nothing has happened. 0.06 s more
        // passes 2 s of the second contact, and the bus rises.
        Engine.Run(1.98f);
        Assert.Equal(y, Bus.transform.position.y);
        Engine.Run(0.06f);
        Assert.True(Bus.transform.position.y >= y + 0.5f);
        // Interaction water: the wheels move at the water speed.
        GameObject water = new GameObject("Water") { tag = "Water" };
        water.AddComponent<Water>()._Type = Water.Type.Interaction;
        Physics2D.Trigger(water.AddComponent<BoxCollider2D>(), Col(Bus), "Stay");
        Engine.Step();
        Assert.Equal(S.Forword, Bus._BusState);
        // The expected x velocity of wheel 1 is 300 * 4 * 0.02 = 24, and the bus state is Forword.
        Assert.Equal(300 * 4 * 0.02f, Rig(Bus._Wheels[1].transform).velocity.x, 3);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void CameraFollowsTheBodyWithinItsLimits()
    {
        Play.Scene("exp_1");
        Engine.Run(1f);
        // Bus at (100, 3): the camera is at (100, 4). Bus at (3000, 20): it is clamped to (2410,
        // 10). Bus at (-50, -10): it is clamped to the origin.
        Bus.transform.position = new Vector3(100, 3, 0);
        Engine.Step();
        Assert.Equal(new Vector2(100, 4), (Vector2)Camera.main.transform.position);
        Bus.transform.position = new Vector3(3000, 20, 0);
        Engine.Step();
        Assert.Equal(new Vector2(2410, 10), (Vector2)Camera.main.transform.position);
        Bus.transform.position = new Vector3(-50, -10, 0);
        Engine.Step();
        Assert.Equal(Vector2.zero, (Vector2)Camera.main.transform.position);
    }

    [Fact]
    public void BusStopTakesControlShowsDinosAndLetsTheBusGo()
    {
        Play.Scene("exp_1");
        Engine.Run(3f);
        // At x 37 the stop takes control, sets LostControl and AutoPilot, and turns the front
        // wheel clockwise.
        Bus.transform.position = new Vector3(37, 0, 0);
        Contact("BusStop");
        Assert.Equal(Bus.ControlState.LostControl, Bus._ControlState);
        Assert.Equal(S.AutoPilot, Bus._BusState);
        Assert.True(Rig(Bus._Wheels[0].transform).angularVelocity < 0);
        Bus.transform.position = new Vector3(39.5f, 0, 0);
        Contact("BusStop");
        Assert.Equal(S.Standing, Bus._BusState);
        // While standing, the bus body is kinematic, its collider is off and finger gestures are
        // disabled. Leave restores all three within 2.7 s.
        Engine.Run(1.3f);
        Station station = Object.FindObjectOfType<Station>();
        Assert.True(Rig(Bus).isKinematic);
        Assert.False(Col(Bus).enabled);
        Assert.False(Object.FindObjectOfType<FingerGestures>().enabled);
        Engine.Run(3f);
        // Three box-appear sounds play, but only two platforms hold a dino.
        Assert.Equal(3, Play.Sounds.Count(s => s.Value == "box-appear_1"));
        Assert.Equal(2, Waiting(station).Length);
        Assert.Equal(Vector3.one, GameObject.Find("Leave").transform.localScale);
        Play.Tap("Leave");
        Engine.Run(2.7f);
        Assert.Equal(Bus.ControlState.PlayerControl, Bus._ControlState);
        Assert.Equal(S.Idle, Bus._BusState);
        Assert.True(Object.FindObjectOfType<FingerGestures>().enabled);
        Assert.True(Rig(Bus).simulated && !Rig(Bus).isKinematic && Col(Bus).enabled);
        // Parting from the stop trigger after leaving destroys the Station. A destroyed Unity
        // object compares as false.
        Physics2D.Part(Col(GameObject.Find("BusStop").transform), Col(Bus));
        Engine.Step();
        Assert.False(station);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ALaterStopShowsOneOrTwoDinosNotOnTheBusOnScreen()
    {
        // One dino boards at the first stop, so the second stop must offer only dinos that are not
        // seated.
        UICamera.Tap(Waiting(AtStop())[0].gameObject);
        Engine.Run(2f);
        Play.Tap("Leave");
        Engine.Run(3f);
        Physics2D.Part(Col(GameObject.Find("BusStop").transform), Col(Bus));
        // 69.5 is the arrival x for BusStop 2, as 39.5 is for the first stop.
        Bus.transform.position = new Vector3(69.5f, 0, 0);
        Contact("BusStop 2");
        Engine.Run(4.5f);
        Station station = Object.FindObjectOfType<Station>();
        Dino[] waiting = Waiting(station);
        Assert.Equal(2, station._StationID);
        Assert.InRange(waiting.Length, 1, 2);
        Assert.All(waiting, d => Assert.DoesNotContain(Bus._Seats, s => s._DinoID == d._DinoID));
        // Each waiting dino's screen x lies between 0 and the screen width.
        Assert.All(waiting, d => Assert.InRange(Camera.main.WorldToScreenPoint(d.transform.position).x, 0, Screen.width));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void PlatformDinoJumpsInSwapsOutTheDriverWhoComesBack()
    {
        Station station = AtStop();
        Dino[] waiting = Waiting(station);
        Dino driver = Bus._Seats[0]._Dino;
        UICamera.Tap(waiting[0].gameObject);
        // A tap reserves the seat at once with -10. After 1.1 s the seat holds the dino's id and
        // the dino is in CarInIdle.
        Assert.Equal(-10, Bus._Seats[1]._DinoID);
        Engine.Run(1.1f);
        Assert.Equal(waiting[0]._DinoID, Bus._Seats[1]._DinoID);
        Assert.Equal(D.CarInIdle, waiting[0]._DinoState);
        Assert.True(Play.Heard("simple-confirm-button"));
        // Dragged onto the driver's seat: the driver is knocked out and falls.
        Vector3 at = waiting[1].transform.position;
        Finger(at);
        Finger(at + Vector3.right);
        // The dragged dino follows the finger 1 unit to the right.
        Assert.Equal(at.x + 1, waiting[1].transform.position.x, 3);
        // The dino's circle collider entering the driver seat's trigger, followed by the release,
        // makes the swap.
        Physics2D.Trigger(Col(Bus._Seats[0]), waiting[1].m_CirCo, "Enter");
        Lift();
        Assert.Equal(D.JumpOut, driver._DinoState);
        Assert.False(Rig(driver).isKinematic);
        Engine.Run(1.1f);
        Assert.Equal(waiting[1]._DinoID, Bus._Seats[0]._DinoID);
        // Off screen, the fallen driver is back on a free platform.
        driver.GetComponent<Renderer>().SetVisible(true);
        driver.GetComponent<Renderer>().SetVisible(false);
        Engine.Step();
        Assert.False(driver);
        Assert.Contains(station._Platforms, p => p._Dino && p._Dino._DinoID == 0);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ASeatedPassengerReactsToATapAndStandsOnAFreePlatformItIsDraggedTo()
    {
        Station station = AtStop();
        Dino dino = Waiting(station)[0];
        UICamera.Tap(dino.gameObject);
        Engine.Run(1.1f);
        // Clearing the sounds leaves only the second tap's sound for the Heard check.
        Play.Sounds.Clear();
        UICamera.Tap(dino.gameObject);
        Assert.True(Play.Heard("menu_select_1"));
        Assert.NotEqual("chengkedaiji", dino._DinoAni.AnimationName);
        // A platform id of -1 marks a free platform.
        Platform free = station._Platforms.First(p => p._DinoID == -1);
        Vector3 at = dino.transform.position;
        Finger(at);
        Finger(at + Vector3.left);
        Physics2D.Trigger(Col(free), dino.m_PolCo, "Enter");
        Lift();
        Engine.Run(1.1f);
        Assert.Equal(dino._DinoID, free._DinoID);
        // Once the dino is standing there, its platform id is no longer in _PlatformList.
        Assert.DoesNotContain(free._PlatformID, station._PlatformList);
    }

    [Fact]
    public void DriverReactsThenReturnsToItsRandomIdles()
    {
        Play.Scene("exp_1");
        Engine.Run(3.1f);
        Dino driver = Bus._Seats[0]._Dino;
        // A one-step velocity of 1 and then zero leaves the bus in Brake.
        Rig(Bus).velocity = new Vector2(1, 0);
        Engine.Step();
        Rig(Bus).velocity = Vector2.zero;
        Assert.Equal(S.Brake, Bus._BusState);
        Bus.RandomPlayDinoState();
        Assert.Contains(driver._DinoState, new[] { D.Happy, D.Suprise });
        Assert.Contains(Play.Sounds, s => s.Value.StartsWith("m_aha_") || s.Value.StartsWith("a0"));
        // Within 2.1 s the bus is back to Idle and the driver to CarInIdle.
        Engine.Run(2.1f);
        Assert.Equal(S.Idle, Bus._BusState);
        Assert.Equal(D.CarInIdle, driver._DinoState);
        bool idled = false;
        // Over 510 steps the driver must show an animation other than chengkedaiji at least once.
        for (int i = 0; i < 510; i++)
        {
            Engine.Step();
            idled |= driver._DinoAni.AnimationName != "chengkedaiji";
        }
        Assert.True(idled);
    }

    // The rules the jobs rest on.

    [Fact]
    public void DrivingStatesAreRefusedFromAutoPilotAndStanding()
    {
        Play.Scene("exp_1");
        Engine.Run(1.1f);
        Finger(Beside(3));
        // Forcing AutoPilot freezes the wheel: its angular velocity is unchanged after 0.1 s.
        Bus._BusState = S.AutoPilot;
        float spin = Rig(Bus._Wheels[0].transform).angularVelocity;
        Engine.Run(0.1f);
        Assert.Equal(spin, Rig(Bus._Wheels[0].transform).angularVelocity);
        // In AutoPilot or Standing the setter ignores each of the four driving states. Reading the
        // state back after each assignment shows this.
        foreach (S from in new[] { S.AutoPilot, S.Standing })
        {
            Bus._BusState = from;
            foreach (S s in new[] { S.Idle, S.Forword, S.Back, S.Brake })
            {
                Bus._BusState = s;
                Assert.Equal(from, Bus._BusState);
            }
        }
        // LostController is the way out.
        Bus._BusState = S.LostController;
        Bus._BusState = S.Brake;
        Assert.Equal(S.Brake, Bus._BusState);
    }

    [Fact]
    public void SeatSearchSkipsReservedSeatsAndFarReleasesFall()
    {
        Station station = AtStop();
        Dino[] waiting = Waiting(station);
        // Seat 1 marked reserved makes the tap take seat 2.
        Bus._Seats[1]._DinoID = -10;
        UICamera.Tap(waiting[0].gameObject);
        Assert.Equal(-10, Bus._Seats[2]._DinoID);
        // With seats 1 and 2 reserved, CheckSeats returns false, and a further tap only plays
        // dianjixiaoguo.
        Assert.False(Bus.CheckSeats());
        UICamera.Tap(waiting[1].gameObject);
        Assert.Equal("dianjixiaoguo", waiting[1]._DinoAni.AnimationName);
        // With seat 1 free again, a 2-unit drag left that is released away from any seat trigger
        // makes the dino jump out. The seat stays -1.
        Bus._Seats[1]._DinoID = -1;
        Vector3 at = waiting[1].transform.position;
        Finger(at);
        Finger(at + Vector3.left * 2);
        Lift();
        Engine.Step();
        Assert.Equal(D.JumpOut, waiting[1]._DinoState);
        Assert.Equal(-1, Bus._Seats[1]._DinoID);
    }

    [Fact]
    public void AReservedPlaceCountsAsTaken()
    {
        Station station = AtStop();
        Collider2D free = Col(station._Platforms.First(p => p._DinoID == -1));
        Assert.True(free.enabled);
        // A -10 reservation turns off the platform's collider by the next Step, as a dino would.
        free.GetComponent<Platform>()._DinoID = -10;
        Engine.Step();
        Assert.False(free.enabled);
        Collider2D leave = Col(GameObject.Find("Leave").transform);
        // Leave's collider is off while the driver seat is -1. It is back on within 0.6 s once the
        // seat is -10.
        Bus._Seats[0]._DinoID = -1;
        Engine.Step();
        Assert.False(leave.enabled);
        Bus._Seats[0]._DinoID = -10;
        Engine.Run(0.6f);
        Assert.True(leave.enabled);
    }
}
