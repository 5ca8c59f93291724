using System;
using System.Linq;
using UnityEngine;
using Xunit;

// One engine, one scene: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the game afresh: empty scene, prefs, clock, network and input.</summary>
public abstract class GameTest
{
    protected GameTest() { Host.Reset(); }

    /// <summary>A solo match as the start builds it, hosted with car 0, after its first frames; returns the manager.</summary>
    protected static CustomeNetworkManager HostedMatch(params GameObject[] bots)
    {
        EncryptedPlayerPrefs.SetString("Scenes", "Solo");
        PlayerPrefs.SetString("Name", "Player");
        MatchScene.Level();
        CustomeNetworkManager manager = MatchScene.Manager(new[] { MatchScene.PlayerCar() }, bots);
        Host.Frame();
        manager.StartupHostWifi();
        Host.Frame();
        return manager;
    }

    protected static T Find<T>(Func<T, bool> match) where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectsOfType<T>().Single(match);
    }
}
