// The "builder" scene: the chosen bus (MS_Builder._BusModelsPrefabs, one model a bus id) with its
// paintable skin and the painter helper, the conveyor "Carry" with the paint station (tools, colour
// bar) and the sticker station, sky and house for the parallax, the pannable backdrop "PaintArea".
// The camera (size 7.5) looks at the skin's middle: on the 1024x768 screen one texel is about 8 px
// and the skin spans x 250-774, y 253-515, so `press 512 384`, `press 600 400`, `release` paints a
// stroke in the current colour. Taps: tools "Pencil", "Brush", "Spray", "Scatter", "Wipe" (free),
// "ScatterPro" (locked: it asks the store); colours "Color 0".."Color 3"; "StickerMode"
// slides to "Sticker 0".."Sticker 2" (they drag; a drop stamps only once the trigger contact with
// the bus's "Body" is reported, by the host's `contact`), "PaintMode" back; "Next".
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static partial class World
{
    // Lower body colour of each bus id; the upper body is off-white.
    static readonly Color32[] s_BusColors = { new Color32(250, 200, 40, 255), new Color32(60, 160, 230, 255), new Color32(120, 200, 90, 255) };

    static void Builder()
    {
        // MS_Builder.Start selects the first brush through BrushButton (whose m_MgrScene is set in
        // its Start) and AreaPaint, so it starts after the scene's other scripts.
        Engine.SetExecutionOrder(typeof(MS_Builder), 100);
        foreach (string n in new[] { "pencil", "brush", "spray" })
            Resources.Register("Area Paint/" + n, () => AudioClip.Create(n, 44100, 1, 44100, false));
        foreach (string n in new[] { "Pencil", "Brush", "Spray", "Scatter", "Wipe" })
            Resources.Register("Area Paint/" + n + "Particle", () => Engine.Asset(() => Add<ParticleSystem>(new GameObject(n)).gameObject));
        SceneManager.Register("builder", () =>
        {
            MainCamera(0, 0, 7.5f);
            GameObject carry = Obj("Carry");
            // The floor under the bus stays solid while the conveyor moves (layer "Fuck").
            GameObject belt = Obj("Belt", carry.transform, 0, -3, 6);
            belt.layer = 8;
            Box(belt, 60, 1);
            Transform paint = Obj("PaintStation", carry.transform, 0, -6.2f).transform;
            Transform stick = Obj("StickerStation", carry.transform, 20, -6.2f).transform;

            Texture2D dot = Mask((x, y) => (x - 3.5f) * (x - 3.5f) + (y - 3.5f) * (y - 3.5f) < 16);
            Texture2D[][] brushes =
            {
                new Texture2D[0],
                new[] { Tex(8, 8, (x, y) => new Color32(255, 255, 255, (byte)(x % 7 == 0 || y % 7 == 0 ? 128 : 255))) },
                new[] { Mask((x, y) => (x + y) % 2 == 0) },
                new[] { dot },
                new[] { dot, Mask((x, y) => y > 1 && y < 6) },
                new[] { Mask((x, y) => x % 8 < 4) },
            };
            string[] tools = { "Pencil", "Brush", "Spray", "Scatter", "ScatterPro", "Wipe" };
            int[] ids = { 1, 2, 3, 4, 6, 5 };
            BrushButton[] buttons = new BrushButton[6];
            for (int i = 0; i < 6; i++)
            {
                GameObject b = Sprite(tools[i], paint, -4.5f + 1.8f * i, 2);
                Box(b, 1.2f, 1.2f);
                GameObject tip = Sprite("Tip", b.transform, 0, 0.4f, -0.1f), lk = null, shadow = null;
                if (i == 4)
                {
                    (lk = Sprite("Lock", b.transform, 0, 0, -0.2f)).SetActive(false);
                    (shadow = Sprite("Shadow", b.transform, 0, 0, -0.1f)).SetActive(false);
                }
                buttons[i] = Add<BrushButton>(b, c =>
                {
                    c._ID = ids[i];
                    c._IsFree = i != 4;
                    c._Brushes = brushes[i];
                    c._ColorSprites = new[] { tip.GetComponent<SpriteRenderer>() };
                    c._Lock = lk;
                    c._Shadow = shadow;
                });
            }

            GameObject bar = Obj("ColorBar", paint);
            Box(bar, 9, 1.6f);
            Color32[] colors = { new Color32(220, 30, 40, 255), new Color32(250, 140, 20, 255), new Color32(40, 170, 70, 255), new Color32(30, 90, 220, 255) };
            GameObject[] items = new GameObject[4];
            for (int i = 0; i < 4; i++)
            {
                items[i] = Sprite("Color " + i, bar.transform, -3 + 2 * i, 0, -0.1f);
                items[i].GetComponent<SpriteRenderer>().color = colors[i];
                Box(items[i], 1.4f, 1.4f);
            }
            GameObject current = Obj("Current", bar.transform, 0, 0, -0.2f);
            Sprite("Spin", current.transform);
            ColorBar colorBar = Add<ColorBar>(bar, c =>
            {
                c._ColoItems = items;
                c._Colors = colors;
                c._SubColors = Array.ConvertAll(colors, k => new SubColor { _Colors = new[] { Shade(k, 40), Shade(k, -40) } });
                c._CurrentItem = current;
            });

            Color32[] stickers = { new Color32(0, 0, 255, 255), new Color32(255, 0, 255, 255), new Color32(0, 255, 255, 255) };
            for (int i = 0; i < 3; i++)
            {
                GameObject s = Sprite("Sticker " + i, stick, -3 + 3 * i, 1.5f);
                s.transform.localScale = Vector3.one * 0.7f;
                Box(s, 2, 2, true);
                Add<Paster>(s, p => p._Texture = Tex(8, 8, (x, y) => x > 1 && x < 6 && y > 1 && y < 6 ? stickers[i] : default(Color32)));
            }

            // Its _CenterPos (written by the editor) is its own place, the origin.
            GameObject area = Sprite("PaintArea", null, 0, 0, 5);
            Box(area, 30, 15);
            DragRangeObject drag = Add<DragRangeObject>(area, d => d._MoveRange = new Vector2(30, 15));

            // Paint mode's layout: the way back hidden and off, Next small at the top.
            GameObject left = Sprite("PaintMode", null, -8.5f, -4), right = Sprite("StickerMode", null, 8.5f, -4), next = Sprite("Next", null, 8.5f, 6.6f);
            left.GetComponent<SpriteRenderer>().color = Color.clear;
            Box(left, 1.5f, 1.5f).enabled = false;
            Box(right, 1.5f, 1.5f);
            Box(next, 1.5f, 1.5f);
            next.transform.localScale = Vector3.one * 0.7f;

            Add<MS_Builder>(Obj("Builder"), m =>
            {
                m._ModeCenters = new[] { paint, stick };
                m._LeftModeButton = left;
                m._RightModeButton = right;
                m._NextLevel = next;
                m._Carry = carry;
                m._Sky = Sprite("Sky", null, 0, 3, 20);
                m._House = Sprite("House", null, 0, -1, 15);
                m._PaintDrag = drag;
                m._ColorBar = colorBar;
                m._BrushButtons = buttons;
                m._BusModelsPrefabs = new[] { BusModelPrefab(0), BusModelPrefab(1), BusModelPrefab(2) };
            });
        });
    }

    // The builder's bus: the skin (64x32 texels with a clear border and window, 0.16 units a texel)
    // on the Default layer the paint ray looks for, the "Body" collider stickers are dropped on,
    // and the painter helper on the left.
    static GameObject BusModelPrefab(int id)
    {
        GameObject painter = Engine.Asset(() =>
        {
            GameObject p = Obj("Painter");
            Box(p, 2, 3);
            Add<Spine.Unity.SkeletonAnimation>(p);
            return p;
        });
        return Engine.Asset(() =>
        {
            GameObject bus = Obj("BusModel" + id);
            Add<Rigidbody2D>(bus, r => r.isKinematic = true);
            GameObject body = Obj("Body", bus.transform);
            Box(body, 10.24f, 5.12f);
            GameObject skin = Obj("Skin", bus.transform);
            skin.transform.localScale = Vector3.one * 16;
            Add<MeshFilter>(skin);
            Add<Renderer>(skin);
            Add<MeshCollider>(skin);
            AreaPaint area = Add<AreaPaint>(skin, a =>
            {
                a._LayerMask = 1;
                a._PaintTex = Tex(64, 32, (x, y) => x < 2 || x > 61 || y < 2 || y > 29 || x >= 40 && x < 56 && y >= 18 && y < 26
                    ? default(Color32) : y < 16 ? s_BusColors[id] : new Color32(240, 240, 230, 255));
            });
            Add<BusModel>(bus, b =>
            {
                b._GCenter = Obj("GCenter", bus.transform, 0, -1).transform;
                b._AreaPaint = area;
                b._DinoPrefab = painter;
                b._DinoPos = Obj("DinoPos", bus.transform, -7.5f, 0).transform;
                b._Body = body;
            });
            return bus;
        });
    }

    static Texture2D Tex(int w, int h, Func<int, int, Color32> f)
    {
        Color32[] p = new Color32[w * h];
        for (int i = 0; i < p.Length; i++) p[i] = f(i % w, i / w);
        Texture2D t = new Texture2D(w, h);
        t.SetPixels32(p);
        return t;
    }

    // An 8x8 white brush, opaque where on.
    static Texture2D Mask(Func<int, int, bool> on)
    {
        return Tex(8, 8, (x, y) => new Color32(255, 255, 255, (byte)(on(x, y) ? 255 : 0)));
    }

    static Color32 Shade(Color32 c, int d)
    {
        return new Color32((byte)Math.Clamp(c.r + d, 0, 255), (byte)Math.Clamp(c.g + d, 0, 255), (byte)Math.Clamp(c.b + d, 0, 255), 255);
    }
}
