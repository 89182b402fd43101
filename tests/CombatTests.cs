/*
 * Combat, death and level-end tests drive the running game through GameTest. Each test starts a
 * level with Play, moves the hero with Place and feeds timed input through Run or held keys. It
 * then reads the result from GameState, object names, drawn GUI lines, played sounds, ad requests
 * and saved progress. Several tests call Play a second time because their first half changes the
 * level, for example by killing its monster, and the second half needs it fresh.
 */
using System;
using DataSave;
using Platformer;
using PlatformerLib;
using UnityEngine;
using Xunit;

public class CombatTests : GameTest
{
    private static Transform Monster(string name)
    {
        return GameObject.Find(name).transform;
    }

    [Fact]
    public void TheSwordKillsAnEnemyInReachAndTouchingOneKillsTheHero()
    {
        Play(Worlds.Jelesyaka, 2);
        Run("wait 0.5");
        Transform monster = Monster("MonsterA");
        // One unit left of the monster, at the hero's resting height of -1.96, is inside the
        // sword's reach but not touching.
        Place(monster.position.x - 1, -1.96f);
        Run("key RightControl 0.1");

        Assert.False(monster.GetComponent<Enemy>().IsAlive);
        Assert.Equal(19, monster.gameObject.layer);
        Assert.Single(Named("Blood"));
        Assert.True(GameState.Level.Player.IsAlive);

        // A fresh start is needed because MonsterA is dead. At 0.5 units the hero overlaps the
        // monster, and 0.1 s of contact kills him.
        Play(Worlds.Jelesyaka, 2);
        Run("wait 0.5");
        Place(Monster("MonsterA").position.x - 0.5f, -1.96f);
        Run("wait 0.1");
        Assert.False(GameState.Level.Player.IsAlive);
    }

    [Fact]
    public void AFireballSpendsOneAndKillsAnEnemy()
    {
        // The second time the sword is swung while the fireball flies.
        foreach (string whileFlying in new[] { "wait 1", "key RightControl 1" })
        {
            Play(Worlds.Jelesyaka, 2);
            // This is the same walk after which the HUD test sees "Force: 2", so one shot leaves
            // the count at 1.
            Run("wait 0.5", "key RightArrow 1.5");
            Transform monster = Monster("MonsterA");
            // From x 8.4 the fireball reaches MonsterA while whileFlying runs. The second pass
            // shows that a swing during the flight neither spends nor stops it.
            Place(8.4f, -1.96f);
            Run("key Z", whileFlying);

            Assert.Equal(1, GameState.Level.Player.FireBallsCount);
            Assert.False(monster.GetComponent<Enemy>().IsAlive);
            Assert.True(GameState.Level.Player.IsAlive);
        }
    }

    [Fact]
    public void EnemyShotsKillTheHeroUnlessTheSwordTurnsThemBack()
    {
        Play(Worlds.Jelesyaka, 6);
        Place(Monster("MonsterB").position.x - 3.5f, -1.96f);
        // The key is held on every frame so that the swing can meet a shot whenever one arrives.
        // The loop stops at the first EnemyShot moving in direction (1, 1), or after 180 frames.
        Engine.HeldKeys.Add(KeyCode.RightControl);
        bool turned = false;
        for (int frame = 0; frame < 180 && !turned; frame++)
        {
            Engine.Frame();
            turned = Array.Exists(Named("EnemyShot"), s => s.GetComponent<MoveScript>().direction == new Vector2(1, 1));
        }
        // Cleared here so that the second half starts with no key held and no swing.
        Engine.HeldKeys.Clear();
        Assert.True(turned);
        Assert.True(GameState.Level.Player.IsAlive);

        Play(Worlds.Jelesyaka, 6);
        Transform monster = Monster("MonsterB");
        Place(monster.position.x - 3.5f, -1.96f);
        Run("wait 3");
        Assert.False(GameState.Level.Player.IsAlive);
        // A gap of more than 1 unit means the monster never touched him, so the kill came from a
        // shot.
        Assert.True(monster.position.x - Hero.position.x > 1);
    }

    [Fact]
    public void TheBossTakesThreeHitsTurnsToItsAttackerAndItsDeathEndsTheLevel()
    {
        Level level = Play(Worlds.Jelesyaka, 19);
        Run("wait 4");
        Transform boss = GameObject.Find("Boss").transform;
        // Facing is read from the sign of localScale.x throughout this test.
        Assert.Equal(1, boss.localScale.x);

        // Standing at x 2.8 picks up the SuperFireballGem.
        Place(2.8f, -1.96f);
        Run("wait 0.1");
        Assert.True(level.Player.HasSuperFireball);
        Assert.Empty(Named("SuperFireballGem"));
        // The short LeftArrow press turns the hero toward the boss before the shot, and 0.7 s lets
        // the shot arrive. Hp goes from 3 to 2, the boss flips to -1 toward the shooter, and a new
        // gem appears.
        Place(boss.position.x + 2.5f, -1.96f);
        Run("key LeftArrow 0.05", "key Z", "wait 0.7");
        Assert.Equal(0, level.Player.FireBallsCount);
        Assert.Equal(2, boss.GetComponent<HealthScript>().hp);
        Assert.Equal(-1, boss.localScale.x);
        Assert.Single(Named("SuperFireballGem"));

        // Each round collects the gem again and shoots from the left side, so hp goes 2, 1, 0 and
        // the boss turns back to 1.
        foreach (int hp in new[] { 1, 0 })
        {
            Place(2.8f, -1.96f);
            Run("wait 0.1");
            Place(boss.position.x - 2.5f, -1.96f);
            Run("key RightArrow 0.05", "key Z", "wait 0.7");
            Assert.Equal(hp, boss.GetComponent<HealthScript>().hp);
            Assert.Equal(1, boss.localScale.x);
        }
        Assert.False(boss.GetComponent<Boss>().IsAlive);
        Run("wait 1.6");
        Assert.True(Drew("Content/Overlays/you_win"));
        Run("tap 400 240");
        Assert.Equal("SelectWorldScreen", Engine.SceneName);
    }

    [Fact]
    public void TheBossHealsWhileTheHeroIsDead()
    {
        // Damage(2) takes hp from 3 to 1. Placing the hero on the boss kills him by contact, and
        // within 0.1 s hp is back to 3.
        Play(Worlds.Crystals, 19);
        Run("wait 0.5");
        Transform boss = GameObject.Find("Boss").transform;
        boss.GetComponent<HealthScript>().Damage(2);
        Place(boss.position.x, -1.96f);
        Run("wait 0.1");
        Assert.False(GameState.Level.Player.IsAlive);
        Assert.Equal(3, boss.GetComponent<HealthScript>().hp);
    }

    [Fact]
    public void AfterDeathATapRevivesAtTheStartOrAboveTheLastCheckpoint()
    {
        Level level = Play(Worlds.Jelesyaka, 2);
        Place(9.8f, -2.2f);
        Run("wait 1.4");
        Assert.False(level.Player.IsAlive);
        // The death overlay is delayed: it is absent 1.4 s after the hero is placed and drawn 0.2
        // s later. The later wait of 1.6 s covers this delay.
        Assert.False(Drew("you_died"));
        Run("wait 0.2");
        Assert.True(Drew("Content/Overlays/you_died"));

        Run("tap 400 240");
        Assert.True(level.Player.IsAlive);
        Assert.Equal(level.PlayerStartPosition, (Vector2)Hero.position);

        // Standing at x 8.4 records a checkpoint at (8.4, -2.2). Revival puts the hero 1 unit
        // above it: -2.2 + 1 = -1.2.
        Place(8.4f, -1.96f);
        Run("wait 0.1");
        Assert.Equal(new Vector2(8.4f, -2.2f), level.CheckPointPosition);
        Place(9.8f, -2.2f);
        Run("wait 1.6", "tap 400 240");
        Assert.Equal(new Vector2(8.4f, -1.2f), (Vector2)Hero.position);
    }

    /// <summary>
    /// MonsterA is removed so that it cannot kill the hero. The walk collects the pickups, x 15
    /// reaches the exit, and 1.7 s lets the win screen draw.
    /// </summary>
    private static void FinishLevelTwoWithAllStars()
    {
        Play(Worlds.Jelesyaka, 2);
        UnityEngine.Object.Destroy(GameObject.Find("MonsterA"));
        Run("wait 0.5", "key RightArrow 1.5");
        Place(15, -1.96f);
        Run("wait 1.7");
    }

    [Fact]
    public void ReachingTheExitWinsSavesProgressShowsTheAdAndStartsTheNextLevel()
    {
        FinishLevelTwoWithAllStars();
        Assert.Contains("Content/Sounds/ExitReached", Engine.Played);
        Assert.True(Drew("Content/Overlays/you_win"));
        Assert.True(Drew("Star_yes+Star_yes+Star_yes"));
        Assert.Equal(2, GameProgress.Load().LevelCompleted["Jelesyaka"]);
        Assert.Equal(3, GameProgress.Load().GetAchievment("Jelesyaka", 2));

        // Cleared so the list holds only the requests made by the tap, in the order they were
        // made.
        Host.Ads.Clear();
        Run("tap 400 240", "wait 0.1");
        Assert.Equal(new[] { "NeedShowLevelAdvertise", "NeedHideBottomBanerAdvertise", "NeedPrepareLevelAdvertise" }, Host.Ads);
        Assert.Equal(3, GameState.SelectedLevelNumber);
        Assert.Equal(LevelType.Run, GameState.Level.LevelType);
    }

    [Theory]
    [InlineData(60, "Star_yes+Star_yes+Star_yes")]
    [InlineData(40, "Star_yes+Star_yes+Star_no")]
    [InlineData(30, "Star_yes+Star_no+Star_no")]
    [InlineData(20, "Star_no+Star_no+Star_no")]
    public void StarsCountTheScoreAgainstTheLevelsGemsAndProgressIsNeverLowered(int score, string stars)
    {
        // Preset to 9, above level 4, so finishing level 4 must leave it at 9.
        var progress = GameProgress.Load();
        progress.LevelCompleted["Jelesyaka"] = 9;
        GameProgress.Save(progress);

        Level level = Play(Worlds.Jelesyaka, 4);
        // Score is set directly. Against 60, a score of 60 gives three stars, 40 gives two, 30
        // gives one and 20 gives none.
        Assert.Equal(60, level.MaxScore);
        level.Score = score;
        Place(15.2f, -1.96f);
        Run("wait 1.7");
        Assert.True(Drew(stars));
        Assert.Equal(9, GameProgress.Load().LevelCompleted["Jelesyaka"]);
    }

    [Fact]
    public void PauseStopsTimeAndOffersRestartSoundAndExit()
    {
        Level level = Play(Worlds.Jelesyaka, 2);
        Run("wait 0.5");
        Host.Ads.Clear();
        // Escape pauses first, so the RightArrow press moves nothing and x stays at the 0.7 start.
        Run("key Escape", "key RightArrow 1");
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(0.7f, Hero.position.x, 3);
        Assert.Equal("NeedShowBottomBanerAdvertise", Host.Ads[0]);
        Assert.True(Drew("Window [10,10,780,460] \"Pause\""));

        // Played is cleared so the two sound taps can be read by index. The first tap turns sound
        // off and only stops the music.
        Engine.Played.Clear();
        Run("tap 400 230");
        Assert.True(GameSettings.Load().DisableSound);
        Assert.Equal(new[] { "stop" }, Engine.Played);
        // The second tap turns sound on again. "wait 0" runs a frame so the label is redrawn.
        Run("tap 400 230", "wait 0");
        Assert.True(Drew("\"Sound: on\""));
        Assert.StartsWith("play ", Engine.Played[1]);

        // This tap restarts the level: a new Level replaces the old one and time runs again.
        Run("tap 400 140", "wait 0.1");
        Assert.NotSame(level, GameState.Level);
        Assert.Equal(1, Time.timeScale);

        Run("key Escape", "tap 400 320");
        Assert.Equal("MainMenuScreen", Engine.SceneName);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void ANewRunShowsTheNextLevelOpenAndTheStarsEarned()
    {
        FinishLevelTwoWithAllStars();
        // Restart forgets memory, so the world must be chosen again and the stars must come from
        // saved progress.
        Restart();
        GameState.SelectedWorld = Worlds.Jelesyaka;
        StartAt("SelectLevelScreen");
        Assert.True(Drew("\"2\" on Star_yes+Star_yes+Star_yes"));
        Assert.DoesNotContain("grey", Line("\"3\""));
        Assert.EndsWith("(grey)", Line("\"4\""));
    }
}
