// The start: plays the engine's part. It registers the scenes and prefabs (World), loads "logo",
// runs the frame loop on game time and prints each scene load and sound. From the first frame it
// reads input lines:
//   tap NAME             taps the active object of that name through the NGUI stand-in
//   press X Y            puts the pointer (mouse, touch, finger) down at screen X Y, or moves it there
//   release              lifts the pointer
//   wait SECONDS         runs the game that long
// and, standing in for Unity's physics and renderer and the platform's messages:
//   place NAME X Y       puts the object at world X Y (z kept), where physics would have moved it
//   turn NAME DEGREES    sets the object's z rotation (x and y kept), where physics would have tilted it
//   contact A, B         the colliders of A and B start to touch (Enter, then Stay each physics step)
//   part A, B            they stop touching (Exit)
//   seen NAME yes|no     the object's renderer comes on or goes off screen
//   send NAME, METHOD TEXT  SendMessage(METHOD, TEXT) on the object (a plugin's or animation event's)
//   screen W H           the device's screen size, for the scenes that start after it
// The device's language is this machine's (Application.systemLanguage).
// A NAME may be a path, Parent/Child, to pick one among objects whose names repeat. At the end of
// input it stops.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static void Main()
    {
        World.Register();
        SceneManager.Loaded += name => Console.WriteLine("{0:0.00}s scene {1}", Time.time, name);
        AudioSource.Played += source => Console.WriteLine("{0:0.00}s sound {1}", Time.time, source.clip ? source.clip.name : source.name);
        SceneManager.LoadScene("logo");
        Engine.Step();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) continue;
            string rest = string.Join(" ", w, 1, w.Length - 1);
            string[] two = rest.Split(',', 2);
            GameObject go, other;
            switch (w[0])
            {
                case "tap":
                    if (go = Find(rest)) UICamera.Tap(go);
                    break;
                case "press":
                    Input.Press(new Vector2(Number(w[1]), Number(w[2])));
                    break;
                case "release":
                    Input.Release();
                    break;
                case "wait":
                    Engine.Run(Number(w[1]));
                    break;
                case "place":
                    if (go = Find(string.Join(" ", w, 1, w.Length - 3)))
                        go.transform.position = new Vector3(Number(w[w.Length - 2]), Number(w[w.Length - 1]), go.transform.position.z);
                    break;
                case "turn":
                    if (go = Find(string.Join(" ", w, 1, w.Length - 2)))
                    {
                        Vector3 e = go.transform.eulerAngles;
                        go.transform.eulerAngles = new Vector3(e.x, e.y, Number(w[w.Length - 1]));
                    }
                    break;
                case "contact":
                case "part":
                    go = Find(two[0].Trim());
                    other = Find(two.Length > 1 ? two[1].Trim() : "");
                    if (!go || !other) break;
                    if (w[0] == "contact") Physics2D.Touch(Collider(go), Collider(other));
                    else Physics2D.Part(Collider(go), Collider(other));
                    break;
                case "seen":
                    if ((go = Find(string.Join(" ", w, 1, w.Length - 2))) && go.GetComponent<Renderer>())
                        go.GetComponent<Renderer>().SetVisible(w[w.Length - 1] == "yes");
                    break;
                case "send":
                    string[] message = two.Length > 1 ? two[1].Trim().Split(' ', 2) : new[] { "" };
                    if (go = Find(two[0].Trim())) go.SendMessage(message[0], message.Length > 1 ? message[1] : null);
                    break;
                case "screen":
                    Screen.SetResolution((int)Number(w[1]), (int)Number(w[2]), true);
                    break;
                default:
                    Console.WriteLine("unknown input: " + line);
                    break;
            }
        }
    }

    // The first active object of that name, or at the end of that path of names (Parent/Child).
    static GameObject Find(string path)
    {
        string[] names = path.Split('/');
        foreach (GameObject go in Engine.Live())
        {
            Transform t = go.transform;
            int i = names.Length - 1;
            for (; i >= 0 && t != null && t.name == names[i]; i--) t = t.parent;
            if (i < 0 && go.activeInHierarchy) return go;
        }
        Console.WriteLine("no active object named " + path);
        return null;
    }

    // The collider that touches for the object: its first enabled 2D collider, else its first.
    static Collider2D Collider(GameObject go)
    {
        return Array.Find(go.GetComponents<Collider2D>(), c => c.enabled) ?? go.GetComponent<Collider2D>();
    }

    static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
}
