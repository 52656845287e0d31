using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays in a fresh scene of the start, with its own prefs folder, and reads what the
// game prints.
public abstract class SceneTest : IDisposable
{
    private readonly TextWriter console = Console.Out;
    protected readonly StringWriter output = new StringWriter();
    protected GameScene scene;

    protected SceneTest()
    {
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "balance-tests", Guid.NewGuid().ToString("N")));
        Console.SetOut(output);
    }

    protected GameController game
    {
        get { return scene.gameController; }
    }

    protected GameObject UI(int child)
    {
        return GameObject.FindGameObjectWithTag("UI").transform.GetChild(child).gameObject;
    }

    // Starts the game with these saved prefs, as a player who has played before would.
    protected void Boot(params string[] prefs)
    {
        for (int i = 0; i < prefs.Length; i += 2)
        {
            SPlayerPrefs.SetString(prefs[i], prefs[i + 1]);
        }
        scene = new GameScene();
    }

    protected void Run(params string[] lines)
    {
        foreach (string line in lines)
        {
            scene.Run(line);
        }
    }

    protected void Taps(int count)
    {
        for (int i = 0; i < count; i++)
        {
            scene.Run("tap");
        }
    }

    public void Dispose()
    {
        Console.SetOut(console);
    }
}
