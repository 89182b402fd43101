// The console host: does the engine player's part for the game's scripts on the engine stand-in.
// It holds the scene table (what the engine's scene files would hold), feeds typed input, steps
// frames and reports what the GUI drew, the ad events the game raised (the ad layer is the host's),
// the addresses it opened and the sounds it played.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

public static class Host
{
    public static readonly List<string> Ads = new List<string>();
    private static bool subscribed;

    /// <summary>Builds the named scene's objects.</summary>
    public static void BuildScene(string name)
    {
        switch (name)
        {
            case "LogoScreen":
                var music = new GameObject("GameMusicObject");
                music.AddComponent<AudioSource>();
                music.AddComponent<GameMusicScript>();
                new GameObject(name).AddComponent("Platformer.LogoScreen");
                break;
            case "RateUs":
                new GameObject(name).AddComponent("Platformer.RateUsScreen");
                break;
            case "Scene1":
                var controls = new GameObject("MovementControl");
                controls.AddComponent("Platformer.MovementControl");
                var game = new GameObject("GameController");
                game.SetActive(false);
                game.AddComponent<GameController>().Parent = controls;
                game.SetActive(true);
                break;
            default:
                new GameObject(name).AddComponent("Platformer." + name);
                break;
        }
    }

    /// <summary>Sets the scene table, listens to the ad events and loads the first scene.</summary>
    public static void Start()
    {
        Engine.SceneBuilder = BuildScene;
        if (!subscribed)
        {
            subscribed = true;
            EventsWrapper events = EventsWrapper.GetInstance();
            events.NeedShowBottomBanerAdvertise += (s, e) => Ads.Add("NeedShowBottomBanerAdvertise");
            events.NeedHideBottomBanerAdvertise += (s, e) => Ads.Add("NeedHideBottomBanerAdvertise");
            events.NeedPrepareLevelAdvertise += (s, e) => Ads.Add("NeedPrepareLevelAdvertise");
            events.NeedShowLevelAdvertise += (s, e) => Ads.Add("NeedShowLevelAdvertise");
        }
        Engine.LoadScene("LogoScreen");
    }

    /// <summary>
    /// Runs one command: tap X Y, hold X Y SECONDS, key NAME [SECONDS] or wait SECONDS. When it
    /// changes the scene, one more frame lets the new scene draw.
    /// </summary>
    public static void Execute(string command)
    {
        string scene = Engine.SceneName;
        string[] words = command.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        switch (words[0])
        {
            case "tap":
                Engine.Click(Number(words[1]), Number(words[2]));
                Engine.Frame();
                break;
            case "hold":
                Engine.Touches.Add(new Touch { position = new Vector2(Number(words[1]), Screen.height - Number(words[2])) });
                Frames(words[3], () => Engine.Touches[0] = new Touch { position = Engine.Touches[0].position, phase = TouchPhase.Stationary });
                Engine.Touches.Clear();
                break;
            case "key":
                var key = (KeyCode)Enum.Parse(typeof(KeyCode), words[1], true);
                Engine.HeldKeys.Add(key);
                Frames(words.Length > 2 ? words[2] : "0", null);
                Engine.HeldKeys.Remove(key);
                break;
            case "wait":
                Frames(words[1], null);
                break;
            default:
                throw new ArgumentException("unknown command: " + words[0]);
        }
        if (Engine.SceneName != scene)
        {
            Engine.Frame();
        }
    }

    /// <summary>The scene, the main camera, the last frame's GUI and what happened since the last report.</summary>
    public static string Report()
    {
        var report = new StringBuilder("scene: " + Engine.SceneName + "\n");
        if (UnityEngine.Camera.main != null)
        {
            report.Append("camera: " + UnityEngine.Camera.main.transform.position + "\n");
        }
        Engine.GuiLines.ForEach(line => report.Append("  " + line + "\n"));
        Ads.ForEach(ad => report.Append("ad: " + ad + "\n"));
        Engine.OpenedUrls.ForEach(url => report.Append("url: " + url + "\n"));
        Engine.Played.ForEach(sound => report.Append("sound: " + sound + "\n"));
        Ads.Clear();
        Engine.OpenedUrls.Clear();
        Engine.Played.Clear();
        return report.ToString();
    }

    private static float Number(string word)
    {
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    private static void Frames(string seconds, Action afterFirst)
    {
        int count = Math.Max(1, (int)Math.Round(Number(seconds) * 60));
        for (int i = 0; i < count; i++)
        {
            Engine.Frame();
            if (i == 0 && afterFirst != null)
            {
                afterFirst();
            }
        }
    }
}
