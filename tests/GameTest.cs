using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs the example's scenes through the engine stand-in, as the example does.</summary>
public abstract class GameTest : IDisposable
{
    protected readonly List<string> reports = new List<string>();

    protected GameTest()
    {
        Scenes.Register();
        PlayerPrefs.DeleteAll();
        UnityEngine.Random.InitState(7);
        Engine.Reported += reports.Add;
    }

    public void Dispose()
    {
        Engine.Reported -= reports.Add;
    }

    protected static Runner2DPlayerController Player => Runner2DPlayerController.instance;
    protected static GameManager Manager => GameManager.instance;
    protected static GameObject CoinPrefab => Object.FindObjectsOfType<CollectableSpawn>()[0].col[0];
    protected static GameObject ObstaclePrefab => Object.FindObjectsOfType<ObstacleSpawn>()[0].obj[0];

    protected static void Run(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds / 0.02f); i++)
        {
            Engine.Frame();
        }
    }

    protected static void Tap()
    {
        Engine.Press("Fire1");
        Engine.Frame();
        Engine.Release("Fire1");
    }

    /// <summary>The menu's Start button, as a player presses it.</summary>
    protected static void Play()
    {
        Engine.Open("Menu");
        Run(0.1f);
        Object.FindObjectsOfType<TutorialControls>()[0].StartGame();
        Run(0.1f);
    }

    /// <summary>Keeps a run going: the player crosses gaps, obstacles don't end it, the pursuer stays out.</summary>
    protected static void Survive()
    {
        Physics2D.IgnoreLayerCollision(10, 11, false);
        Player.maxCollisions = 99;
        ChaseCharacter.instance.gameObject.SetActive(false);
    }

    protected static GameObject PowerUpPrefab(string tag) => Object.FindObjectsOfType<CollectableSpawn>().Select(s => s.pwrUp).First(p => p.tag == tag);

    /// <summary>A copy of a scene prefab at the player, dx ahead, then one frame.</summary>
    protected static GameObject Place(GameObject prefab, float dx = 0f)
    {
        GameObject copy = Object.Instantiate(prefab, Player.transform.position + new Vector3(dx, 0f, 0f), Quaternion.identity);
        Engine.Frame();
        return copy;
    }

    protected int Count(string line) => reports.Count(r => r == line);
}
