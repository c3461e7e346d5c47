/*
 * Drives whole scenes through the harness helpers Play, Engine, Input and UICamera, and checks the
 * game's flow: logo to title, title to bus selection, bus selection to the builder, and level
 * selection to an expedition, plus the purchase gate on locked buses and levels. Time moves only
 * through Engine.Step and Engine.Run, so each assertion reads state after a known amount of
 * simulated time. Play.Sounds, Play.Heard and Play.When report which clips played and when. Loads
 * counts the loads of one scene during a block, which is how the tests show that repeated taps or
 * timers load a scene only once. The last test fixes the timer, audio and level-manager rules the
 * other tests rely on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class FlowTests
{
    static string Active { get { return SceneManager.GetActiveScene().name; } }

    // How often scene was loaded while run ran.
    static int Loads(string scene, Action run)
    {
        // Only loads of the named scene are counted. The handler is removed in finally, so a
        // failing assertion inside run cannot leave it counting during later tests.
        int n = 0;
        Action<string> count = s => { if (s == scene) n++; };
        SceneManager.Loaded += count;
        try { run(); } finally { SceneManager.Loaded -= count; }
        return n;
    }

    /// <summary>
    /// Name of the Spine animation now set on the object's SkeletonAnimation.
    /// </summary>
    static string Anim(GameObject go) { return go.GetComponent<SkeletonAnimation>().AnimationName; }

    [Fact]
    public void LogoPlaysItsFourSoundsOnTimeThenLoadsTitle()
    {
        Play.Scene("logo");
        Engine.Run(3.9f);
        // Offsets are measured from the first whoosh: 0.1, 0.9 and 2 s, checked to two decimals.
        // At 3.9 s the scene is still logo, and by 4.1 s it is title.
        float start = Play.When("cartoon_appear_whoosh_1");
        Assert.Equal(0.1f, Play.When("truck_select") - start, 2);
        Assert.Equal(0.9f, Play.When("car_jump") - start, 2);
        Assert.Equal(2f, Play.When("truck_off") - start, 2);
        Assert.Equal("logo", SceneManager.GetActiveScene().name);
        Engine.Run(0.2f);
        Assert.Equal("title", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void LogoTapLoadsTitleAtOnceAndTheLaterLoadIsIgnored()
    {
        Play.Scene("logo");
        // The tap turns off the logo's collider at once. Over the next 4.5 s, which covers the
        // timed load, title loads exactly once, and the title music's recorded time is below 0.1.
        Play.Tap("Logo");
        Assert.False(GameObject.Find("Logo").GetComponent<Collider2D>().enabled);
        Assert.Equal(1, Loads("title", () => Engine.Run(4.5f)));
        Assert.True(Play.When("sunny-road-trip_loop8_9") < 0.1f);
    }

    [Fact]
    public void TitleShowsItsLanguageCyclesWeatherTurnsTheGlobeAndPlayLoadsSelectBusOnce()
    {
        Play.Scene("title");
        // The language is read during this first Step. It is set to Chinese only for that step,
        // yet 2 s later the Chinese title still shows.
        Application.systemLanguage = SystemLanguage.ChineseSimplified;
        Engine.Step();
        Application.systemLanguage = SystemLanguage.English;
        MS_Title t = UnityEngine.Object.FindObjectOfType<MS_Title>();
        Engine.Run(2);
        Assert.True(t._ChineseTitle.activeSelf && !t._EnglishTitle.activeSelf && t._TitleRig.isKinematic);

        // Reloaded under English, the English title shows. The title body stays kinematic at 1 s,
        // is freed by 1.2 s and has no constraints.
        Play.Scene("title");
        t = UnityEngine.Object.FindObjectOfType<MS_Title>();
        Engine.Run(1);
        Assert.True(!t._ChineseTitle.activeSelf && t._EnglishTitle.activeSelf && t._TitleRig.isKinematic);
        Engine.Run(0.2f);
        Assert.False(t._TitleRig.isKinematic);
        Assert.Equal(RigidbodyConstraints2D.None, t._TitleRig.constraints);
        // A tap this early plays no press sound. The globe turns 30 degrees over the next second.
        Play.Tap("Play");
        Assert.False(Play.Heard("index_truck_press"));
        float z = t._Map.eulerAngles.z;
        Engine.Run(1);
        Assert.Equal(z + 30, t._Map.eulerAngles.z, 1);
        // Each 6 s the next of the eight titles shows, wrapping to index 0 at k = 8. Rain is 80
        // for k 3 and 4, snow is 30 for k 5 and 6, and on even k the sky matches _SkyColors[k / 2
        // % 4]. For example k = 6 gives index 3 and k = 8 wraps to 0.
        for (int k = 1; k <= 8; k++)
        {
            Engine.Run(6);
            // One title at a time, the next each step.
            Assert.Equal(new[] { k % 8 }, Enumerable.Range(0, 8).Where(i => t._Ts[i].activeSelf));
            Assert.Equal(k >= 3 && k < 5 ? 80 : 0, t._Rain.emissionRate);
            Assert.Equal(k >= 5 && k < 7 ? 30 : 0, t._Snow.emissionRate);
            Color sky = t._Sky.GetComponent<SpriteRenderer>().color, want = t._SkyColors[k / 2 % 4];
            if (k % 2 == 0) Assert.True(Mathf.Abs(sky.r - want.r) + Mathf.Abs(sky.g - want.g) + Mathf.Abs(sky.b - want.b) < 0.01f);
        }
        GameObject play = GameObject.Find("Play");
        // Two taps within 1.1 s load selectbus once, and the press sound plays once. The first tap
        // adds a TweenScale toward 1.2 only after the next Step.
        Assert.Equal(1, Loads("selectbus", () =>
        {
            Play.Tap("Play");
            Assert.Null(play.GetComponent<TweenScale>());
            Engine.Step();
            Assert.Equal(1.2f, play.GetComponent<TweenScale>().to.x, 3);
            Play.Tap("Play");
            Engine.Run(1.1f);
        }));
        Assert.Single(Play.Sounds, s => s.Value == "index_truck_press");
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void SelectBusLayersFollowTheDragBusesHopAndAFreeBusLoadsBuilderWithItsId()
    {
        Play.Scene("selectbus");
        MS_SC sc = UnityEngine.Object.FindObjectOfType<MS_SC>();
        // Drag the background 768 px (10 units) right.
        Input.Press(new Vector2(100, 700));
        Engine.Step();
        Input.Press(new Vector2(868, 700));
        Engine.Step();
        Input.Release();
        Engine.Step();
        // The move target follows the full 10 units. Each layer moves by its own factor: 0.9 × 10
        // = 9 for _01, down to 0.3 × 10 = 3 for _04.
        Assert.Equal(10, sc._MoveTarget.transform.position.x, 3);
        GameObject[] layers = { sc._01, sc._Sea, sc._02, sc._03, sc._04 };
        float[] factor = { 0.9f, 0.8f, 0.7f, 0.5f, 0.3f };
        for (int i = 0; i < 5; i++) Assert.Equal(10 * factor[i], layers[i].transform.position.x, 3);
        Rigidbody2D body = GameObject.Find("Bus 1").GetComponent<CarButton>()._Bus.GetComponent<Rigidbody2D>();
        Assert.Equal(0, body.velocity.y);
        // After 5.1 s, Bus 1's body has been given an upward velocity that is a positive multiple
        // of 15.
        Engine.Run(5.1f);
        Assert.True(body.velocity.y >= 15 && body.velocity.y % 15 == 0);
        // A drag begun on a bus picks nothing.
        Vector2 bus0 = Camera.main.WorldToScreenPoint(GameObject.Find("Bus 0").transform.position);
        Input.Press(bus0);
        Engine.Step();
        Input.Press(bus0 - new Vector2(60, 0));
        Engine.Step();
        Input.Release();
        Engine.Step();
        // Tapping Bus 1 and then Bus 0 plays only one horn, turns off Bus 1's collider and selects
        // id 1. The second tap is therefore refused once a bus is picked, and the builder loads
        // within 1.6 s.
        Play.Tap("Bus 1");
        Play.Tap("Bus 0");
        Assert.Single(Play.Sounds, s => s.Value == "cartoon_horn_4");
        Assert.False(GameObject.Find("Bus 1").GetComponent<Collider2D>().enabled);
        Assert.Equal(1, App.MgrData._Bus._ID);
        Engine.Run(1.6f);
        Assert.Equal("builder", Active);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void LockedBusAsksTheStoreStaysLockedUnpaidAndATestPurchaseUnlocksIt()
    {
        Play.Scene("selectbus");
        Engine.Step();
        CarButton bus2 = GameObject.Find("Bus 2").GetComponent<CarButton>();
        // While unpaid, Bus 2 shows its lock and its first sprite is gray. Bus 0 has no lock.
        Assert.True(bus2._Lock.activeSelf);
        Assert.Equal(Color.gray, bus2._Sprites[0].color);
        Assert.False(GameObject.Find("Bus 0").GetComponent<CarButton>()._Lock.activeSelf);
        // Each of the two taps, 1.5 s apart, sounds the horn, yet the lock, the collider, the
        // scene and the chosen id 0 all stay as they were.
        for (int i = 0; i < 2; i++)
        {
            Play.Tap("Bus 2");
            Engine.Run(1.5f);
        }
        Assert.Equal(2, Play.Sounds.Count(s => s.Value == "cartoon_horn_4"));
        Assert.True(bus2._Lock.activeSelf && bus2.GetComponent<Collider2D>().enabled);
        Assert.Equal("selectbus", Active);
        Assert.Equal(0, App.MgrData._Bus._ID);
        // Once paid, a tap unlocks the bus only after a delay under 0.6 s, and its sprite turns
        // white. A further tap then selects bus 2.
        Billing.Store.SetPaidForTest(true);
        Play.Tap("Bus 2");
        Assert.True(bus2._Lock.activeSelf);
        Engine.Run(0.6f);
        Assert.False(bus2._Lock.activeSelf);
        Assert.Equal(Color.white, bus2._Sprites[0].color);
        Play.Tap("Bus 2");
        Assert.Equal(2, App.MgrData._Bus._ID);
        Engine.Run(1.6f);
        Assert.Equal("builder", Active);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void SelectExpDinosAppearAndIdleAndATapPreloadsTheBusAndLoadsTheExpedition()
    {
        // _BusPre is cleared so the later assertion shows that the tap set it.
        Play.Scene("select_exp", 1);
        App.MgrData._BusPre = null;
        MS_SE se = UnityEngine.Object.FindObjectOfType<MS_SE>();
        ExpButton free = GameObject.Find("Exp Button 1").GetComponent<ExpButton>();
        ExpButton locked = GameObject.Find("Exp Button 2").GetComponent<ExpButton>();
        // At 0.3 s se._Dino is still hidden. The free and locked buttons' dinos play different
        // appear animations, and the locked one shows its lock and the mask.
        Engine.Run(0.3f);
        Assert.False(se._Dino.activeSelf);
        Assert.Equal("chuxian", Anim(free._Dino));
        Assert.Equal("chuxian2", Anim(locked._Dino));
        Assert.True(locked._Lock.activeSelf && se._Mask.activeSelf && !free._Lock.activeSelf);
        HashSet<string> seen = new HashSet<string>();
        // Over 600 steps every animation shown is collected. The set must contain the three base
        // animations, at least one of the listed extras and one changshijiandengdai variant.
        for (int i = 0; i < 600; i++)
        {
            Engine.Step();
            if (se._Dino.activeSelf) seen.Add(Anim(se._Dino));
            seen.Add(Anim(free._Dino));
            seen.Add(Anim(locked._Dino));
        }
        Assert.True(Play.Heard("jump"));
        Assert.Subset(seen, new HashSet<string> { "chuxian", "dengdai", "dengdai2" });
        Assert.Contains(seen, a => new[] { "a", "dengdaizhayan", "jiao", "xiangshangkan", "zuoyoukan" }.Contains(a));
        Assert.Contains(seen, a => a.StartsWith("changshijiandengdai"));
        // The count taken here lets the next check see only the tap's two sounds, in order.
        int heard = Play.Sounds.Count;
        Play.Tap("Exp 1");
        Assert.Equal("dianjixiaoguo", Anim(free._Dino));
        Assert.Equal("animation3", Anim(free.gameObject));
        Assert.Equal(new[] { "m_aha_5", "stage_select" }, Play.Sounds.Skip(heard).Select(s => s.Value));
        Assert.False(free._Collider.enabled || locked._Collider.enabled);
        // The prefab is preloaded by 1.1 s after the tap, and exp_1 is active by 2.2 s.
        Engine.Run(1.1f);
        Assert.Equal("bus-1", App.MgrData._BusPre.name);
        Engine.Run(1.1f);
        Assert.Equal("exp_1", Active);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ATapBeforeTheLaterButtonsAreSetUpLoadsTheExpeditionAndTheyStayUntappable()
    {
        Play.Scene("select_exp");
        // At 0.15 s the later buttons are not set up yet. A tap then still loads exp_1, and button
        // 2's collider is still off 0.1 s later.
        Engine.Run(0.15f);
        Play.Tap("Exp 1");
        Engine.Run(0.1f);
        Assert.False(GameObject.Find("Exp Button 2").GetComponent<ExpButton>()._Collider.enabled);
        Engine.Run(2);
        Assert.Equal("exp_1", Active);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void UnlockShowsLocksWhileUnpaidAndOnlyATestPurchaseUnlocksAndCallsBack()
    {
        Play.Scene("select_exp");
        Engine.Step();
        MS_SE se = UnityEngine.Object.FindObjectOfType<MS_SE>();
        ExpButton locked = GameObject.Find("Exp Button 2").GetComponent<ExpButton>();
        Assert.True(se._Mask.activeSelf && locked._Lock.activeSelf);
        int cancelled = 0, unlocked = 0;
        // While unpaid, CheckUnlock returns false and calls the cancel callback within 0.6 s. Mask
        // and lock stay shown.
        Assert.False(App.MgrUnlock.CheckUnlock(() => unlocked++, () => cancelled++));
        Engine.Run(0.6f);
        Assert.Equal((1, 0), (cancelled, unlocked));
        Assert.True(se._Mask.activeSelf && locked._Lock.activeSelf);
        Billing.Store.SetPaidForTest(true);
        // Once paid, it still returns false at once. The success callback runs within 0.6 s, and
        // inside it the no-argument CheckUnlock reports true. Mask and lock are then hidden.
        Assert.False(App.MgrUnlock.CheckUnlock(() => { if (App.MgrUnlock.CheckUnlock()) unlocked++; }));
        Engine.Run(0.6f);
        Assert.Equal(1, unlocked);
        Assert.False(se._Mask.activeSelf || locked._Lock.activeSelf);
        // Bought, a new scene shows no lock and the locked level's dino plays the free variant.
        SceneManager.LoadScene("select_exp");
        Engine.Run(1.5f);
        locked = GameObject.Find("Exp Button 2").GetComponent<ExpButton>();
        Assert.False(UnityEngine.Object.FindObjectOfType<MS_SE>()._Mask.activeSelf || locked._Lock.activeSelf);
        Assert.Equal("dengdai", Anim(locked._Dino));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void SignInMessagesToTheAppObjectAreStored()
    {
        Play.Scene("logo");
        GameObject app = GameObject.Find("App");
        // Messages sent by name to the App object store sign-in state and the user name. The name
        // is also written to PlayerPrefs under HWUserName.
        app.SendMessage("HWSignIn", "signed");
        app.SendMessage("HWUserName", "Mia");
        Assert.Equal("signed", App.MgrData._HWMessage.SignIn);
        Assert.Equal("Mia", App.MgrData._HWMessage.UserName);
        Assert.Equal("Mia", PlayerPrefs.GetString("HWUserName"));
    }

    [Fact]
    public void FrameworkRulesTimersSoundsAndLoads()
    {
        Play.Scene("logo");
        // YieldMethod: never at once (0 = next frame), equal times in call order, not after its owner is gone.
        List<string> order = new List<string>();
        GameObject owner = new GameObject("Owner");
        App.MgrTool.YieldMethod(0.1f, () => order.Add("a"));
        App.MgrTool.YieldMethod(0, () => order.Add("0"));
        App.MgrTool.YieldMethod(0.1f, () => order.Add("b"));
        // This callback is tied to owner, which is destroyed before any step, so it never runs.
        // After one Step only the 0-delay callback has run, and a and b follow at 0.1 s in call
        // order.
        App.MgrTool.YieldMethod(0, () => order.Add("gone"), owner);
        UnityEngine.Object.DestroyImmediate(owner);
        Assert.Empty(order);
        Engine.Step();
        Assert.Equal(new[] { "0" }, order);
        Engine.Run(0.1f);
        Assert.Equal(new[] { "0", "a", "b" }, order);
        // MgrAudio.Play does not restart a playing clip (1 s placeholder), plays it again once ended.
        App.MgrAudio.Play("click");
        App.MgrAudio.Play("click");
        Assert.Single(Play.Sounds, s => s.Value == "click");
        Engine.Run(1.1f);
        App.MgrAudio.Play("click");
        Assert.Equal(2, Play.Sounds.Count(s => s.Value == "click"));
        // MgrLevel: a load while one is pending, or of the active scene, is ignored.
        App.MgrLevel.Load("selectbus", 0.5f, LoadType.LoadingCacheStreamFadeAsync);
        App.MgrLevel.Load("title", 0, LoadType.StreamAsync);
        Engine.Run(1.1f);
        Assert.Equal("selectbus", Active);
        Assert.Equal(0, Loads("selectbus", () =>
        {
            App.MgrLevel.Load("selectbus", 0, LoadType.StreamAsync);
            Engine.Run(0.1f);
        }));
        App.MgrLevel.Load("title", 0, LoadType.StreamAsync);
        Engine.Run(0.1f);
        Assert.Equal("title", Active);
    }
}
