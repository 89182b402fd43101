/*
 * Level loading, movement, camera and hazard tests. Most start a real level through Play and check
 * positions, GUI lines and object names after timed input. The loader tests instead write small
 * Trial levels into the output folder and build them directly with LoadTrial, without loading a
 * scene. WriteTrialLevel must run before LoadTrial with the same number, because the loader reads
 * those files, and each case uses its own number.
 */
using System;
using System.IO;
using Platformer;
using PlatformerLib;
using UnityEngine;
using Xunit;

public class LevelTests : GameTest
{
    [Theory]
    [InlineData(2, LevelType.Standard, "BackCamera", "Content/Levels/Jelesyaka/Backgrounds/Layer1_0")]
    [InlineData(3, LevelType.Run, "BackCamera", "Content/Levels/Jelesyaka/Backgrounds/Layer-run-1-1")]
    [InlineData(5, LevelType.Climb, "Layer-ascensional-1", null)]
    [InlineData(19, LevelType.Boss, "Layer-Boss", null)]
    public void ALevelIsBuiltFromItsGridAndOptions(int number, LevelType type, string background, string layer0)
    {
        Level level = Play(Worlds.Jelesyaka, number);

        Assert.Empty(Engine.Exceptions);
        Assert.Equal(type, level.LevelType);
        Assert.Equal(0.7f, level.PlayerStartPosition.x, 3);
        // Limits follow the grid. Level 2 has 24 columns of 0.7 and 9 rows of 0.56, giving 16.8 by
        // 5.04. Level 5 has 16 columns and 17 rows, giving 11.2 by 9.52.
        Rect limits = UnityEngine.Camera.main.GetComponent<Platformer.Camera>().Limits.Value;
        int rows = number == 5 ? 17 : 9;
        Assert.Equal((number == 5 ? 16 : 24) * 0.7f, limits.width, 3);
        Assert.Equal(rows * 0.56f, limits.height, 3);
        // The column of Block1 at x -0.7 has one block per row, so its count equals the row count.
        Assert.Equal(rows, Array.FindAll(Named("Block1"), b => b.transform.position.x == -0.7f).Length);
        Assert.NotEmpty(Named("Exit"));
        Assert.Single(Named(background));
        // Only the Standard and Run rows name a Layer0 texture. The others are checked by their
        // background object alone.
        if (layer0 != null)
        {
            Assert.Equal(layer0, GameObject.Find("BackCamera").transform.Find("Layer0").GetComponent<Renderer>().material.mainTexture.name);
        }
    }

    /// <summary>
    /// Writes the same grid under both LevelStandard and LevelRun, so the file is found whichever
    /// type the options choose. It also gives the Trial world the Jelesyaka tiles.
    /// </summary>
    private static void WriteTrialLevel(int number, string options, string grid)
    {
        string root = Path.Combine(AppContext.BaseDirectory, "Resources/Content/Levels/Trial/");
        Directory.CreateDirectory(root + "LevelOptions");
        Directory.CreateDirectory(root + "LevelStandard");
        Directory.CreateDirectory(root + "LevelRun");
        File.WriteAllText(root + "LevelOptions/" + number + ".txt", options);
        File.WriteAllText(root + "LevelStandard/" + number + ".txt", grid);
        File.WriteAllText(root + "LevelRun/" + number + ".txt", grid);
        Directory.CreateDirectory(root + "Tiles");
        foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources/Content/Levels/Jelesyaka/Tiles")))
        {
            File.Copy(file, root + "Tiles/" + Path.GetFileName(file), true);
        }
    }

    /// <summary>
    /// Builds a level without any scene. The parent carrying MovementControl is what the run test
    /// later reads back through level.MovementControl.
    /// </summary>
    private static Level LoadTrial(int number)
    {
        Host.Start();
        var parent = new GameObject("MovementControl");
        parent.AddComponent<MovementControl>();
        Level level = ScriptableObject.CreateInstance<Level>();
        level.LoadLevel(number, Worlds.Trial, parent);
        return level;
    }

    [Fact]
    public void BadTilesOptionsAndRaggedGridsRaiseTheLoadersMessages()
    {
        WriteTrialLevel(101, "LevelType=Standard;BlockNumber=1", "..............\n.1..?.........\n##############\n");
        var tile = Assert.Throws<NotSupportedException>(() => LoadTrial(101));
        Assert.Equal("Unsupported tile type character '?' at position 4, 1.", tile.Message);

        WriteTrialLevel(102, "LevelType=Standard;BlockNumber=1", "..............\n.1............\n#############\n");
        var ragged = Assert.Throws<Exception>(() => LoadTrial(102));
        Assert.Equal("The length of line 3 is different from all preceeding lines.", ragged.Message);

        // An unknown level type fails with ArgumentException, and a LayerNumber that is not a
        // number fails with FormatException.
        WriteTrialLevel(103, "LevelType=Flat", ".1\n##\n");
        Assert.Throws<ArgumentException>(() => LoadTrial(103));
        WriteTrialLevel(104, "LayerNumber=two", ".1\n##\n");
        Assert.Throws<FormatException>(() => LoadTrial(104));
    }

    [Fact]
    public void OptionsDefaultToStandardAndMatchTypeNamesInAnyCase()
    {
        string grid = "..............\n.1..........X.\n##############\n";
        WriteTrialLevel(105, "BlockNumber=1", grid);
        Assert.Equal(LevelType.Standard, LoadTrial(105).LevelType);

        // Reset clears the first trial's objects before the second one is built.
        Engine.Reset();
        // Spaces around the pair and the mixed case still give Run. A Run level also sets LetsRun
        // and hides the move buttons.
        WriteTrialLevel(106, "BlockNumber=1; LevelType=rUN ", grid);
        Level run = LoadTrial(106);
        Assert.Equal(LevelType.Run, run.LevelType);
        Assert.True(run.Player.LetsRun);
        Assert.True(run.MovementControl.HideMoveButtons);
    }

    [Fact]
    public void TheHeroWalksStopsAtAWallJumpsSitsAndTheCameraFollows()
    {
        Play(Worlds.Jelesyaka, 2);
        Run("wait 0.5");
        Assert.Equal(-1.96f, Hero.position.y, 2);

        Run("key RightArrow 0.5");
        float walked = Hero.position.x;
        // Half a second of walking carries the hero past 1.5 from the 0.7 start, with the camera
        // already ahead of him.
        Assert.True(walked > 1.5f);
        Assert.True(CameraPosition.x > walked);

        Run("key RightArrow 2");
        // After 2 s more a wall stops him between 5.9 and 6.45, and the camera stays at most 1.1
        // ahead.
        Assert.InRange(Hero.position.x, 5.9f, 6.45f);
        Assert.InRange(CameraPosition.x, Hero.position.x, Hero.position.x + 1.1f);

        Run("key UpArrow", "wait 0.2");
        Assert.True(Hero.position.y > -1.2f);
        Assert.True(CameraPosition.y > -1.6f);

        // The wait lets the jump land first. Sitting then lowers the camera more than 0.2 below
        // the hero.
        Run("wait 1", "key DownArrow 0.5");
        Assert.True(GameState.Level.Player.IsSiting);
        Assert.True(CameraPosition.y < Hero.position.y - 0.2f);
    }

    [Fact]
    public void OnScreenButtonsAreReadFromTouchesAndTheMouse()
    {
        Play(Worlds.Jelesyaka, 2);
        Run("wait 0.5", "hold 180 440 0.5");
        Assert.True(Hero.position.x > 1.2f);

        var control = GameState.Level.MovementControl;
        // A Stationary touch counts as a held right button. The same touch with phase Ended does
        // not.
        Engine.Touches.Add(new Touch { position = new Vector2(180, 40), phase = TouchPhase.Stationary });
        Assert.True(control.WasGoRightTouched());
        Assert.False(control.WasGoLeftTouched());
        Engine.Touches[0] = new Touch { position = new Vector2(180, 40), phase = TouchPhase.Ended };
        Assert.False(control.WasGoRightTouched());
        Engine.Touches.Clear();
        // Mouse clicks are read as well: this one hits jump but not sword.
        Engine.Click(670, 440);
        Assert.True(control.WasJumpTouched());
        Assert.False(control.WasSwordTouched());
    }

    [Fact]
    public void RunLevelsRunByThemselvesAndHideTheMoveButtons()
    {
        Play(Worlds.Crystals, 3);
        Run("wait 1");
        // With no input the hero passes x 2 within 1 s, and only the move buttons are left off the
        // screen.
        Assert.True(Hero.position.x > 2);
        Assert.False(Drew("MoveLeft"));
        Assert.True(Drew("Control/Jump"));
    }

    [Fact]
    public void AJumpWaitsForItsCooldown()
    {
        Play(Worlds.Jelesyaka, 6);
        Run("wait 0.5", "key UpArrow");
        // The first jump starts the cooldown. Back at rest, 0.3 s of held jump leaves y at -1.96,
        // while a press 0.4 s later lifts him above -1.7.
        Place(0.7f, -1.96f);
        Run("key UpArrow 0.3");
        Assert.Equal(-1.96f, Hero.position.y, 2);
        Run("wait 0.4", "key UpArrow", "wait 0.1");
        Assert.True(Hero.position.y > -1.7f);
    }

    [Fact]
    public void TheCameraIsClampedToTheLevelAndLooksAheadOfTheHero()
    {
        Play(Worlds.Jelesyaka, 6);
        Run("wait 0.5");
        // The camera sits at 3.81 although the hero is at 0.7, because it is held inside the left
        // limit.
        Assert.Equal(3.81f, CameraPosition.x, 3);
        Assert.Equal(-1.96f, CameraPosition.y, 2);

        Place(13, -1.96f);
        Run("wait 0.2");
        // With the hero at 13 the camera stops 5.1 short of 16.8, at 11.7.
        Assert.Equal(16.8f - 5.1f, CameraPosition.x, 3);

        Place(5, 0);
        Run("wait 0.1");
        // With the hero at y 0 the camera rises only to -1.5.
        Assert.Equal(-1.5f, CameraPosition.y, 3);

        // MonsterB is removed so that it cannot kill the hero during the walks. Look-ahead then
        // puts the camera more than 0.5 past the hero in the direction he walks.
        UnityEngine.Object.Destroy(GameObject.Find("MonsterB"));
        Run("wait 0.1");
        Place(8, -1.96f);
        Run("wait 1", "key LeftArrow 0.5");
        Assert.True(CameraPosition.x < Hero.position.x - 0.5f);
        Run("key RightArrow 0.8");
        Assert.True(CameraPosition.x > Hero.position.x + 0.5f);
    }

    [Fact]
    public void GemsAndWeaponsAreCollectedIntoTheHud()
    {
        Play(Worlds.Jelesyaka, 2);
        Run("wait 0.5", "key RightArrow 1.5");
        Assert.True(Drew("\"Score: 30\""));
        Assert.True(Drew("\"Force: 2\""));
        Assert.Empty(Named("Gem"));
        Assert.Empty(Named("Weapon"));
    }

    [Fact]
    public void SpikesKill()
    {
        Play(Worlds.Jelesyaka, 2);
        Place(9.8f, -2.2f);
        Run("wait 0.3");
        Assert.False(GameState.Level.Player.IsAlive);
        Assert.Contains("Content/Sounds/PlayerKilled", Engine.Played);
    }

    private static GameObject[] GrownSpikes()
    {
        // Only SpikesTile objects in the column at x 12.6, the broken block's column, count.
        // Spikes elsewhere in the level are ignored.
        return Array.FindAll(Named("SpikesTile"), s => Math.Abs(s.transform.position.x - 12.6f) < 0.01f);
    }

    [Fact]
    public void ABrokenBlockGrowsSpikesAfterTwoSecondsUnderfootAndLosesThemWhenLeft()
    {
        Play(Worlds.Jelesyaka, 2);
        UnityEngine.Object.Destroy(GameObject.Find("MonsterA"));
        // On the broken block, no spikes have grown after 1.8 s, and by 2.2 s one has grown and
        // killed the hero. Stepping off to 11.2 removes it within 0.1 s.
        Place(12.7f, -1.9f);
        Run("wait 1.8");
        Assert.Empty(GrownSpikes());
        Assert.True(GameState.Level.Player.IsAlive);

        Run("wait 0.4");
        Assert.Single(GrownSpikes());
        Assert.False(GameState.Level.Player.IsAlive);

        Place(11.2f, -1.96f);
        Run("wait 0.1");
        Assert.Empty(GrownSpikes());
    }

    [Fact]
    public void TheHeroStandsOnStaticAndMovingPlatforms()
    {
        Play(Worlds.Jelesyaka, 2);
        // x 9.8 is above the spikes of SpikesKill, so landing at -0.84 alive shows that the
        // platform holds him.
        Place(9.8f, -0.5f);
        Run("wait 1");
        Assert.Equal(-0.84f, Hero.position.y, 2);
        Assert.True(GameState.Level.Player.IsAlive);

        Play(Worlds.Jelesyaka, 4);
        Transform platform = GameObject.Find("Platform").transform;
        Place(platform.position.x, -1.5f);
        Run("wait 0.5");
        // The offset to the moving platform is taken once he rests on it. It must still match to
        // one decimal a second later.
        float offset = Hero.position.x - platform.position.x;
        Run("wait 1");
        Assert.Equal(-1.96f, Hero.position.y, 2);
        Assert.Equal(offset, Hero.position.x - platform.position.x, 1);
        Assert.True(platform.position.x < 4.5f);

        Place(0.7f, -1.96f);
        Run("wait 0.5");
        // A Fireball spawned on the platform must leave the hero, resting at the start, at x 0.7.
        var shot = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Content/Sprites/Shots/Fireball"));
        shot.transform.position = platform.position;
        Run("wait 0.1");
        Assert.Equal(0.7f, Hero.position.x, 3);

        Play(Worlds.Jelesyaka, 5);
        Place(7, -4.5f);
        Run("wait 0.3");
        float riding = Hero.position.y;
        Run("wait 0.5");
        // In level 5 the platform lifts the hero more than 0.3 in half a second.
        Assert.True(Hero.position.y > riding + 0.3f);
    }

    [Fact]
    public void AOneWayPlatformLetsTheHeroJumpUpThroughIt()
    {
        Play(Worlds.Jelesyaka, 5);
        Place(7.7f, -7);
        Run("wait 0.5");
        // The platform is picked by its position, (7.7, -6.72), because several share the name.
        // Its layer goes from 17 to 18 once the hero has jumped up through it and rests on top at
        // -5.88.
        GameObject platform = Array.Find(Named("Platform"), p => Math.Abs(p.transform.position.x - 7.7f) < 0.01f && Math.Abs(p.transform.position.y + 6.72f) < 0.01f);
        Assert.Equal(17, platform.layer);

        Run("key UpArrow", "wait 1.5");
        Assert.Equal(-5.88f, Hero.position.y, 2);
        Assert.Equal(18, platform.layer);
    }
}
