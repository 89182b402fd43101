using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Platformer;
using PlatformerLib;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the program afresh, as the example does, with its own preferences file.
/// </summary>
public abstract class GameTest : IDisposable
{
    private readonly string prefs = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("PLAYER_PREFS", prefs);
        CultureInfo.CurrentUICulture = CultureInfo.InvariantCulture;
        Engine.Reset();
        Host.Ads.Clear();
        GameState.SelectedWorld = null;
        GameState.SelectedLevelNumber = null;
        GameState.ComicsShown = false;
        GameState.LoadNextLevel = null;
    }

    public void Dispose()
    {
        File.Delete(prefs);
    }

    /// <summary>Starts the program at the logo and, unless it is the logo, goes straight to the named scene.</summary>
    protected void StartAt(string scene)
    {
        Host.Start();
        Engine.Frame();
        if (scene != "LogoScreen")
        {
            Engine.LoadScene(scene);
            Engine.Frame();
        }
    }

    protected static void Run(params string[] commands)
    {
        foreach (string command in commands)
        {
            Host.Execute(command);
        }
    }

    /// <summary>A new run of the program: memory forgotten, the preferences file read again.</summary>
    protected void Restart()
    {
        Engine.Reset();
    }

    /// <summary>Starts the given level in Scene1 as the level select does, its comic already shown.</summary>
    protected static Level Play(Worlds world, int number)
    {
        GameState.SelectedWorld = world;
        GameState.SelectedLevelNumber = number;
        GameState.ComicsShown = true;
        Host.Start();
        Engine.Frame();
        Engine.LoadScene("Scene1");
        Engine.Frame();
        return GameState.Level;
    }

    protected static Transform Hero
    {
        get { return GameState.Level.Player.Character.transform; }
    }

    /// <summary>Puts the hero at x, y at rest.</summary>
    protected static void Place(float x, float y)
    {
        Hero.position = new Vector2(x, y);
        Hero.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
    }

    protected static Vector3 CameraPosition
    {
        get { return UnityEngine.Camera.main.transform.position; }
    }

    protected static GameObject[] Named(string name)
    {
        return Engine.Objects.Where(o => o.name == name).ToArray();
    }

    protected static bool Drew(string text)
    {
        return Engine.GuiLines.Any(line => line.Contains(text));
    }

    protected static string Line(string text)
    {
        return Engine.GuiLines.FirstOrDefault(line => line.Contains(text));
    }
}
