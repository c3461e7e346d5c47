// The builder scene (host/Builder.cs): conveyor and Next, painting, colours, stickers, backdrop,
// helper; then the rules painting rests on.
using System;
using System.Linq;
using System.Reflection;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BuilderTests
{
    static readonly Color32 Red = new Color32(220, 30, 40, 255);

    static MS_Builder B { get { return (MS_Builder)App.MgrScene; } }

    // The builder with the given bus, its Starts run.
    static void Builder(int bus = 0)
    {
        Play.Scene("builder", bus);
        Engine.Step();
    }

    static Color32 Px(int x, int y) { return B._AreaPaint.GetPaintTexture().GetPixels32()[y * 64 + x]; }

    // The unpainted skin of the chosen bus model.
    static Color32 Skin(int x, int y)
    {
        return B._BusModelsPrefabs[App.MgrData._Bus._ID].GetComponentInChildren<AreaPaint>()._PaintTex.GetPixels32()[y * 64 + x];
    }

    // The screen point over a texel's centre (the skin's quad is 0.01 units a texel, then scaled).
    static Vector2 At(int x, int y)
    {
        return Camera.main.WorldToScreenPoint(B._AreaPaint.transform.TransformPoint(new Vector3((x - 31.5f) * 0.01f, (y - 15.5f) * 0.01f)));
    }

    static Vector2 Screen(Vector3 world) { return Camera.main.WorldToScreenPoint(world); }

    // The pointer down at each point in turn, a frame each, then up.
    static void Stroke(params Vector2[] points)
    {
        foreach (Vector2 p in points)
        {
            Input.Press(p);
            Engine.Step();
        }
        Input.Release();
        Engine.Step();
    }

    [Fact]
    public void TheChosenBusAppearsTheConveyorSlidesAndNextSavesThePaintThenLoadsSelectExp()
    {
        Builder(1);
        Assert.Equal("BusModel1(Clone)", B._CarModel.name);
        Assert.Equal(Skin(10, 8), Px(10, 8));
        Stroke(At(32, 8));
        Transform carry = B._Carry.transform, sky = B._Sky.transform, house = B._House.transform;
        Collider2D pencil = GameObject.Find("Pencil").GetComponent<Collider2D>(), belt = GameObject.Find("Belt").GetComponent<Collider2D>();
        Play.Tap("StickerMode");
        Engine.Run(0.3f);
        Assert.False(pencil.enabled);
        Assert.True(belt.enabled);
        Engine.Run(0.5f);
        Assert.True(Play.Heard("conveyor_short"));
        Assert.Equal(BuilderMode.Paster, B._BuilderMode);
        Assert.Equal(-20, carry.position.x, 3);
        Assert.Equal(-1, sky.position.x, 3);
        Assert.Equal(-2, house.position.x, 3);
        Assert.True(pencil.enabled);
        Play.Tap("PaintMode");
        Engine.Run(0.8f);
        Assert.Equal(0, carry.position.x, 3);
        Assert.Equal(0, house.position.x, 3);
        // Physics has tilted the bus on its rocker.
        B._CarModel.transform.rotation = Quaternion.Euler(0, 0, -5);
        Texture2D painted = B._AreaPaint.GetPaintTexture();
        Play.Tap("Next");
        Engine.Run(0.56f);
        Assert.Equal(-5, App.MgrData._Incline, 3);
        Assert.Same(painted, App.MgrData._BusBodyTex);
        Assert.Equal(Red, (Color32)painted.GetPixel(32, 8));
        Assert.Equal("builder", SceneManager.GetActiveScene().name);
        Engine.Run(0.5f);
        Assert.Equal("select_exp", SceneManager.GetActiveScene().name);
        // The level's bus wears it.
        Engine.Run(0.5f);
        SceneManager.LoadScene("exp_1");
        Engine.Run(0.1f);
        Assert.Same(painted, UnityEngine.Object.FindObjectOfType<Bus>()._BodySR.sprite.texture);
        Assert.Empty(Engine.Errors);
    }

    // Scatter and ScatterPro stamp the colour's sub-colours at random turns, sizes and places;
    // ScatterPro is locked, bought here.
    [Theory]
    [InlineData("Brush", "brush")]
    [InlineData("Spray", "spray")]
    [InlineData("Scatter", "spray")]
    [InlineData("ScatterPro", "spray")]
    [InlineData("Wipe", "spray")]
    public void EachToolPaintsItsTexelsInTheCurrentColour(string tool, string sound)
    {
        Builder();
        Billing.Store.SetPaidForTest(tool == "ScatterPro");
        Play.Tap(tool);
        Engine.Run(0.6f);
        Assert.Equal(tool, B._CurrentBrush.name);
        Input.Press(At(24, 3));
        Engine.Step();
        Input.Press(At(40, 3));
        Engine.Run(0.3f);
        Input.Release();
        Engine.Step();
        Assert.True(Play.Heard(sound));
        Assert.Empty(Engine.Errors);
        Color32[] subs = B._ColorBar.GetSelectSubColors();
        int sub = 0;
        for (int y = 0; y < 32; y++)
            for (int x = 0; x < 64; x++)
            {
                Color32 p = Px(x, y), s = Skin(x, y);
                // Alpha never changes (a working texture read as ARGB32 would shift every texel's
                // channels), and clear texels take no paint (the stroke at y 3 reaches the clear
                // border's rows 0 and 1).
                Assert.Equal(s.a, p.a);
                if (s.a == 0) Assert.Equal(s, p);
                if (Array.IndexOf(subs, p) >= 0) sub++;
            }
        if (tool.StartsWith("Scatter"))
        {
            Assert.True(sub > 0);
            return;
        }
        Assert.Equal(Red, Px(24, 3));
        if (tool == "Wipe")
        {
            // Only the opaque stripes of the wipe pattern (x % 8 < 4) take the colour.
            Assert.Equal(Red, Px(40, 3));
            Assert.Equal(Skin(28, 3), Px(28, 3));
            return;
        }
        Assert.Equal(Skin(24, 22), Px(24, 22));
        if (tool != "Spray")
            Assert.Equal(Red, Px(32, 3));
    }

    [Fact]
    public void ALockedToolPausesPaintingUntilTheStoreAnswersUnpaid()
    {
        Builder();
        Engine.Step();
        Assert.True(GameObject.Find("ScatterPro").transform.Find("Lock").gameObject.activeSelf);
        Play.Tap("ScatterPro");
        Stroke(At(24, 10));
        Assert.Equal(Skin(24, 10), Px(24, 10));
        Engine.Run(0.5f);
        Stroke(At(24, 10));
        // The pencil goes on: ScatterPro would stamp sub-colours, not the colour itself.
        Assert.Equal(Red, Px(28, 10));
        Assert.Equal("Pencil", B._CurrentBrush.name);
    }

    [Fact]
    public void DraggingOverTheColoursSetsColourSubColoursAndTintsAndKeepsTheChoice()
    {
        Builder();
        ColorBar bar = B._ColorBar;
        Vector2 c2 = Screen(GameObject.Find("Color 2").transform.position);
        Stroke(Screen(GameObject.Find("Color 0").transform.position), c2, c2 + new Vector2(5, 0));
        Color32 green = bar._Colors[2];
        // Once on the press, once on entering Color 2.
        Assert.Equal(2, Play.Sounds.Count(s => s.Value == "touch_clolor"));
        Assert.Equal(green, bar._CurrentColor);
        Assert.Same(bar._SubColors[2]._Colors, bar.GetSelectSubColors());
        Assert.All(B._BrushButtons, b => Assert.Equal((Color)green, b._ColorSprites[0].color));
        Assert.Equal(2, PlayerPrefs.GetInt("ColorBar_ColorID"));
        Stroke(At(24, 10));
        Assert.Equal(green, Px(24, 10));
        // The next visit starts with it.
        SceneManager.LoadScene("builder");
        Engine.Run(0.04f);
        Assert.Equal(green, B._ColorBar._CurrentColor);
    }

    [Fact]
    public void AStickerDroppedOnTheBodyIsStampedOnTheSkinAndReturns()
    {
        Builder();
        Play.Tap("StickerMode");
        Engine.Run(0.8f);
        GameObject sticker = GameObject.Find("Sticker 0");
        Vector3 start = sticker.transform.position;
        Vector2 s = Screen(start), up = new Vector2(0, 10);
        Input.Press(s);
        Engine.Step();
        Assert.True(Play.Heard("sticker_pulloff"));
        Input.Press(s + up);
        Engine.Step();
        Input.Press(At(32, 20) + up);
        Engine.Step();
        // Stickering stops the paint tool: no tool sound or particles over the bus.
        Assert.False(Play.Heard("pencil"));
        Assert.False(B._AreaPaint.GetComponentInChildren<ParticleSystem>().isPlaying);
        Physics2D.Trigger(sticker.GetComponent<Collider2D>(), B._CarModel._Body.GetComponent<Collider2D>(), "Enter");
        Input.Release();
        Engine.Run(0.24f);
        Assert.True(Play.Heard("sticker_pullup"));
        Assert.Equal(new Color32(0, 0, 255, 255), Px(32, 20));
        Assert.Equal("zhujiaokaixin", B._CarModel.GetComponentInChildren<SkeletonAnimation>().AnimationName);
        Engine.Run(0.1f);
        Assert.Equal(start, sticker.transform.position);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ThePaintAreaDragsWithinItsRangeAndRePosRestoresIt()
    {
        Builder();
        Transform area = B._PaintDrag.transform;
        Vector2 s = Screen(new Vector3(0, 5, 0));
        // 11.5 units asked; a 30 wide range in a 20 wide view allows 5.
        Stroke(s, s + new Vector2(-10, 0), s + new Vector2(-600, 0));
        Assert.Equal(-5, area.position.x, 3);
        Stroke(s, s + new Vector2(10, 0), s + new Vector2(110, 0));
        Assert.Equal(-5 + 100 * 20 / 1024f, area.position.x, 3);
        Assert.Equal(0, area.position.y, 3);
        Play.Tap("StickerMode");
        Engine.Run(0.8f);
        Play.Tap("PaintMode");
        Assert.Equal(0, area.position.x, 3);
    }

    [Fact]
    public void TheHelperWavesIdlesWithVoicesAfterEightQuietSecondsAndReactsToADragOverIt()
    {
        Builder();
        SkeletonAnimation painter = B._CarModel.GetComponentInChildren<SkeletonAnimation>();
        Assert.Equal("dazhaohu", painter.AnimationName);
        Assert.Contains(Play.Sounds, s => s.Value.StartsWith("m_aha_"));
        Engine.Run(1.1f);
        Assert.Equal("daiji1", painter.AnimationName);
        Func<string, bool> idle = n => n.StartsWith("er_") || n.StartsWith("haqian_");
        for (int i = 0; i < 6; i++)
        {
            Stroke(Screen(new Vector3(0, 5, 0)));
            Engine.Run(2);
        }
        Assert.DoesNotContain(Play.Sounds, s => idle(s.Value));
        // Each idle reaction, the long wait's and the short one's, plays its animation.
        var reactions = new System.Collections.Generic.HashSet<string>();
        for (int heard = 0; reactions.Count < 2 && Time.time < 200; Engine.Step())
        {
            if (Play.Sounds.Count(s => idle(s.Value)) == heard) continue;
            heard = Play.Sounds.Count(s => idle(s.Value));
            string voice = Play.Sounds.Last(s => idle(s.Value)).Value;
            reactions.Add(painter.AnimationName);
            Assert.Equal(voice.StartsWith("er_") ? "daiji3" : "daiji2", painter.AnimationName);
        }
        Assert.Equal(2, reactions.Count);
        Stroke(At(4, 16), Screen(painter.transform.position));
        Assert.Equal("dapengti", painter.AnimationName);
        Engine.Run(0.5f);
        Assert.Contains(Play.Sounds, s => s.Value.StartsWith("aqie_"));
    }

    // ---- the rules painting rests on ----

    static byte Half(byte a, byte b) { return (byte)Mathf.Lerp(a, b, 128 * 0.004f); }

    [Fact]
    public void PaintBlendsByTheBrushAlphaAndOnlyWhereTheSkinIsOpaque()
    {
        Builder();
        Play.Tap("Brush");
        // The brush (solid middle, alpha 128 rim) over the window's corner (40, 18).
        Stroke(At(40, 18));
        Assert.Equal(Skin(41, 19), Px(41, 19));
        Assert.Equal(Red, Px(38, 17));
        // Under the rim the colour moves 0.512 of the way, twice: a press stamps in the held and
        // the down branch of its frame.
        Color32 s = Skin(36, 16), p = Px(36, 16);
        Assert.Equal(new[] { Half(Half(s.r, Red.r), Red.r), Half(Half(s.g, Red.g), Red.g), Half(Half(s.b, Red.b), Red.b) }, new[] { p.r, p.g, p.b });
    }

    [Fact]
    public void AFarMoveIsFilledWithALineButNotAcrossAGapOffTheSkin()
    {
        Builder();
        Stroke(At(8, 8), At(54, 8));
        for (int x = 8; x <= 54; x++)
            Assert.Equal(Red, Px(x, 8));
        Stroke(At(8, 22), Screen(new Vector3(0, 5, 0)), At(34, 22));
        Assert.Equal(Skin(21, 22), Px(21, 22));
        Assert.Equal(Red, Px(34, 22));
    }

    static PixelsData Reshape(string rule, params object[] args)
    {
        return (PixelsData)typeof(AreaPaint).GetMethod(rule, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(B._AreaPaint, args);
    }

    [Fact]
    public void ScatterStampsTurnAboutTheirCentreAndScaleByNearestTexels()
    {
        Builder();
        // 8x8: a two texel wide bar down the left edge; red = 10 * x.
        byte[] bar = new byte[8 * 8 * 4];
        for (int i = 0; i < 64; i++)
        {
            bar[i * 4] = (byte)(i % 8 * 10);
            bar[i * 4 + 3] = (byte)(i % 8 < 2 ? 255 : 0);
        }
        // A quarter turn lays it along the bottom: all its texels in the two bottom rows.
        PixelsData turned = Reshape("RotatePixels", bar, 8, 8, Mathf.PI / 2);
        int[] rows = Enumerable.Range(0, turned.Width * turned.Height).Where(i => turned.Pixels[i * 4 + 3] > 0).Select(i => i / turned.Width).ToArray();
        Assert.True(rows.Length > 8);
        Assert.All(rows, y => Assert.True(y < 2));
        PixelsData half = Reshape("ScalePixels", bar, 8, 8, 0.5f);
        Assert.Equal(4, half.Width);
        Assert.Equal(new byte[] { 0, 20, 40, 60 }, Enumerable.Range(0, 4).Select(i => half.Pixels[i * 4]));
    }
}
