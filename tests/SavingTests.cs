/*
 * Tests of saving and small helpers. A full save of progress and settings is read back after
 * Restart, and the star records of ProgressData are checked in memory. The comics lookup,
 * EnumHelper, the level screen's texture blending and the trial license flag are called directly,
 * without starting a scene.
 */
using System;
using System.ComponentModel;
using DataSave;
using Platformer;
using PlatformerLib;
using UnityEngine;
using Xunit;

public class SavingTests : GameTest
{
    [Fact]
    public void ProgressAndSettingsAreReadBackByANewRun()
    {
        var progress = GameProgress.Load();
        progress.LevelCompleted["Jelesyaka"] = 7;
        progress.SetAchievment("Jelesyaka", 7, 2);
        progress.AdditionalData = "progress";
        GameProgress.Save(progress);
        var settings = GameSettings.Load();
        settings.AdditionalData = "settings";
        settings.Language = "ru";
        settings.DisableSound = true;
        settings.GameStartedCount = 3;
        GameSettings.Save(settings);

        Restart();

        progress = GameProgress.Load();
        settings = GameSettings.Load();
        Assert.Equal(7, progress.LevelCompleted["Jelesyaka"]);
        // Crystals was never written, yet it reads as 0.
        Assert.Equal(0, progress.LevelCompleted["Crystals"]);
        Assert.Equal(2, progress.GetAchievment("Jelesyaka", 7));
        Assert.Equal("progress", progress.AdditionalData);
        Assert.Equal("settings", settings.AdditionalData);
        Assert.Equal("ru", settings.Language);
        Assert.True(settings.DisableSound);
        Assert.Equal(3, settings.GameStartedCount);
    }

    [Fact]
    public void AchievementsAreSetReplacedAndReadWithZeroForAMissingOne()
    {
        var progress = new ProgressData();
        progress.SetAchievment("Jelesyaka", 1, 3);
        progress.SetAchievment("Jelesyaka", 2, 1);
        progress.SetAchievment("Crystals", 1, 2);
        // Setting Jelesyaka 1 again replaces its 3 with 2 and moves that entry to the end of
        // Achievments, as the expected string shows.
        progress.SetAchievment("Jelesyaka", 1, 2);

        Assert.Equal(2, progress.GetAchievment("Jelesyaka", 1));
        Assert.Equal(1, progress.GetAchievment("Jelesyaka", 2));
        Assert.Equal(2, progress.GetAchievment("Crystals", 1));
        Assert.Equal(0, progress.GetAchievment("Crystals", 2));
        Assert.Equal("Jelesyaka, 2, 1;Crystals, 1, 2;Jelesyaka, 1, 2", progress.Achievments);
    }

    [Fact]
    public void ComicsAreFoundOnlyForLevelsThatHaveOne()
    {
        string comics;
        // Crystals level 19 has the CrystalsBoss_4 comic. Jelesyaka level 2 has none, so
        // TryGetComics returns false.
        Assert.True(ComicsHelper.TryGetComics(Worlds.Crystals, 19, out comics));
        Assert.Equal("CrystalsBoss_4", comics);
        Assert.False(ComicsHelper.TryGetComics(Worlds.Jelesyaka, 2, out comics));
    }

    enum Sample
    {
        [Description("First one")] First,
        Second
    }

    [Fact]
    public void EnumHelperListsValuesAndDescriptionsAndRefusesOtherTypes()
    {
        // Values come back in declaration order, and a value without a Description attribute gives
        // its name. Both overloads refuse non-enum types with ArgumentException.
        Assert.Equal(new[] { Sample.First, Sample.Second }, EnumHelper.GetValues<Sample>());
        Assert.Equal(new object[] { Worlds.Jelesyaka, Worlds.Crystals, Worlds.Trial }, EnumHelper.GetValues(typeof(Worlds)));
        Assert.Equal("First one", EnumHelper.GetDescription(Sample.First));
        Assert.Equal("Second", EnumHelper.GetDescription(Sample.Second));
        var error = Assert.Throws<ArgumentException>(() => EnumHelper.GetValues<int>());
        Assert.Equal("Type 'Int32' is not an enum", error.Message);
        Assert.Throws<ArgumentException>(() => EnumHelper.GetValues(typeof(string)));
    }

    [Fact]
    public void CombineTexturesBlendsByTheOverlaysAlphaAndTheGameIsATrial()
    {
        var baseTexture = new Texture2D(3, 1);
        baseTexture.SetPixels(new[] { Color.white, Color.white, Color.white });
        var overlay = new Texture2D(3, 1);
        overlay.SetPixels(new[] { new Color(0, 0, 0, 0), new Color(0, 0, 0, 0.5f), Color.black });
        // Fetched by reflection and invoked with a null target, so CombineTextures is a public
        // static method.
        var combine = typeof(Level).Assembly.GetType("Platformer.SelectLevelScreen").GetMethod("CombineTextures");

        var combined = (Texture2D)combine.Invoke(null, new object[] { baseTexture, overlay });

        // The reds match a blend by the overlay's alpha over white: 1 at alpha 0, 1 × 0.5 + 0 ×
        // 0.5 = 0.5 at alpha 0.5, and 0 at alpha 1.
        Assert.Equal(new[] { 1f, 0.5f, 0f }, Array.ConvertAll(combined.GetPixels(), c => c.r));
        Assert.True(License.ApplicationLicense.IsInTrialMode);
    }
}
