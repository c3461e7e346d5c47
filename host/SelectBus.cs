// The "selectbus" scene: parallax layers, a drag area moving the row of buses (MS_SC._MoveTarget),
// and the bus buttons "Bus 0", "Bus 1" (free) and "Bus 2" (locked), each with a hopping body.
using UnityEngine;
using UnityEngine.SceneManagement;

public static partial class World
{
    /// <summary>
    /// Registers the bus-choice scene. Three button objects sit under one "Buses" row, and a wide
    /// drag collider behind them moves that row, so all the buttons slide together. Each CarButton
    /// gets its hopping body, lock sprite and horn name, and MS_SC gets the row plus five backdrop
    /// sprites set at rising depth, z 6 to 10.
    /// </summary>
    static void SelectBus()
    {
        SceneManager.Register("selectbus", () =>
        {
            MainCamera(0, 0, 5);
            GameObject row = Obj("Buses");
            // At z 5, behind the buttons at z 0, and 40 by 12 units.
            Add<UIDragObject>(Box(Obj("Drag", null, 0, 0, 5), 40, 12).gameObject, d => d.target = row.transform);
            for (int id = 0; id < 3; id++)
            {
                // x = id*4 - 4 puts the buttons at -4, 0 and 4 along the row.
                GameObject button = Obj("Bus " + id, row.transform, id * 4 - 4, -1);
                Box(button, 3, 2.5f);
                GameObject body = Sprite("Body", button.transform);
                Add<Rigidbody2D>(body);
                GameObject lk = Sprite("Lock", button.transform, 0, 0, -1);
                lk.SetActive(false);
                Add<CarButton>(button, c =>
                {
                    c._Bus = body;
                    c._ID = id;
                    c._AudioName = "cartoon_horn_4";
                    c._IsFree = id < 2;
                    c._Lock = lk;
                    c._Sprites = new[] { body.GetComponent<SpriteRenderer>() };
                });
            }
            Add<MS_SC>(Obj("SelectBus"), m =>
            {
                m._MoveTarget = row;
                m._01 = Sprite("Hills", null, 0, -2, 6);
                m._Sea = Sprite("Sea", null, 0, -3, 7);
                m._02 = Sprite("Town", null, 0, 0, 8);
                m._03 = Sprite("Mountains", null, 0, 1, 9);
                m._04 = Sprite("Clouds", null, 0, 3, 10);
            });
        });
    }
}
