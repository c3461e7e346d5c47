// The start: plays the engine's part. It registers the scenes and prefabs (World), loads "logo",
// runs the frame loop on game time and prints each scene load and sound. Once the logo has handed
// over to the title, it reads input lines:
//   tap NAME       taps the active object of that name through the NGUI stand-in
//   press X Y      puts the pointer (mouse, touch, finger) down at screen X Y, or moves it there
//   release        lifts the pointer
//   wait SECONDS   runs the game that long
// At the end of input it stops.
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
        // The splash needs no input: it runs until it hands over to the title.
        do Engine.Step();
        while (SceneManager.GetActiveScene().name == "logo" && Time.time < 10);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) continue;
            switch (w[0])
            {
                case "tap":
                    string name = string.Join(" ", w, 1, w.Length - 1);
                    GameObject go = GameObject.Find(name);
                    if (go) UICamera.Tap(go);
                    else Console.WriteLine("no active object named " + name);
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
                default:
                    Console.WriteLine("unknown input: " + line);
                    break;
            }
        }
    }

    static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
}
