// Test support: a fresh engine with the host's own registrations, and a record of the sounds.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
    // Each sound played, with the game time it started.
    public static readonly List<KeyValuePair<float, string>> Sounds = new List<KeyValuePair<float, string>>();

    static Play()
    {
        World.Register();
        AudioSource.Played += s => Sounds.Add(new KeyValuePair<float, string>(Time.time, s.clip.name));
    }

    // Starts the game afresh in the given scene, as the host does, and runs its first frame.
    public static void Scene(string name, int bus = 0)
    {
        Engine.Reset();
        Billing.Store.SetPaidForTest(false);
        Sounds.Clear();
        // What the earlier scenes hand on: the chosen bus and, for a level, its preloaded prefab.
        App.MgrData._Bus = new BusData(bus);
        App.MgrData._BusPre = Resources.Load("bus-" + bus);
        SceneManager.LoadScene(name);
        Engine.Step();
        Assert.Equal(name, SceneManager.GetActiveScene().name);
    }

    // Level "exp_1" after its first Starts, and the bus it spawned.
    public static void Level()
    {
        Scene("exp_1");
        Engine.Step();
    }

    public static Bus Bus { get { return (App.MgrScene as Mgr_Exp)._Bus; } }

    // An object of the level's track by its path under "Track".
    public static GameObject Track(string path) { return GameObject.Find("Track").transform.Find(path).gameObject; }

    public static bool Heard(string sound) { return Sounds.Exists(s => s.Value == sound); }

    public static float When(string sound)
    {
        Assert.True(Heard(sound), sound + " was not played");
        return Sounds.Find(s => s.Value == sound).Key;
    }

    public static void Tap(string name)
    {
        GameObject go = GameObject.Find(name);
        Assert.True(go, "no active object named " + name);
        UICamera.Tap(go);
    }
}
