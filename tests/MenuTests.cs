/*
 * Menu flow tests start the program at a named scene with StartAt and, when a case needs it, seed
 * settings or progress first. They then tap screen points through Run and check the scene reached,
 * the GUI lines drawn and what was saved. SaveSettings writes a whole new settings record.
 * SaveProgress changes the stored progress: it sets the completed count, gives level 1 three stars
 * and gives level 2 one star.
 */
using System.Globalization;
using System.Linq;
using DataSave;
using PlatformerLib;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    private static void SaveSettings(int launches, bool rated = false, string language = "en")
    {
        GameSettings.Save(new GameSettingsData { GameStartedCount = launches, WasRated = rated, Language = language });
    }

    private static void SaveProgress(int jelesyakaDone)
    {
        var progress = GameProgress.Load();
        progress.LevelCompleted["Jelesyaka"] = jelesyakaDone;
        progress.SetAchievment("Jelesyaka", 1, 3);
        progress.SetAchievment("Jelesyaka", 2, 1);
        GameProgress.Save(progress);
    }

    [Fact]
    public void LogoAnimatesPlaysMusicAsksForTheBannerAndATapOpensWelcome()
    {
        StartAt("LogoScreen");
        // At 3 s the first logo frame shows, and 1.1 s later the second appears with the prompt.
        // Under the invariant culture set by GameTest, the saved language is en.
        Run("wait 3");

        Assert.Contains("Texture [0,0,800,480] Content/Menu/Logo/Logo-1", Engine.GuiLines);
        Run("wait 1.1");
        Assert.Contains("Texture [0,0,800,480] Content/Menu/Logo/Logo-2", Engine.GuiLines);
        Assert.True(Drew("\"Tap to continue\""));
        Assert.StartsWith("play Content/Music/Music", Engine.Played[0]);
        Assert.Equal("NeedShowBottomBanerAdvertise", Host.Ads[0]);
        Assert.Equal("en", GameSettings.Load().Language);

        Run("tap 400 240");
        Assert.Equal("WelcomeScreen", Engine.SceneName);
    }

    [Fact]
    public void FirstRunTakesASupportedSystemLanguageAndLaterRunsKeepTheSavedOne()
    {
        // The system culture chooses the language only while none is saved. After the restart, the
        // saved en is kept.
        CultureInfo.CurrentUICulture = new CultureInfo("ru-RU");
        StartAt("LogoScreen");
        Assert.Equal("ru", GameSettings.Load().Language);
        Assert.True(Drew("Нажмите"));

        Restart();
        SaveSettings(1, language: "en");
        StartAt("LogoScreen");
        Assert.Equal("en", GameSettings.Load().Language);
        Assert.True(Drew("Tap to continue"));
    }

    [Theory]
    [InlineData(0, false, 1, "MainMenuScreen")]
    [InlineData(3, false, 4, "RateUs")]
    [InlineData(8, false, 9, "RateUs")]
    [InlineData(8, true, 9, "MainMenuScreen")]
    [InlineData(10, false, 10, "MainMenuScreen")]
    public void WelcomeCountsLaunchesAndAsksForARatingOnLaunchFourOrNine(int launches, bool rated, int counted, string next)
    {
        // The welcome tap raises the stored count. It goes to RateUs on launches 4 and 9 unless
        // the app is already rated, and a stored 10 stays 10.
        SaveSettings(launches, rated);
        StartAt("WelcomeScreen");
        Run("tap 400 240");
        Assert.Equal(next, Engine.SceneName);

        // Restart comes before the read, so the count comes from the saved file.
        Restart();
        Assert.Equal(counted, GameSettings.Load().GameStartedCount);
    }

    [Fact]
    public void RateUsSavesTheRatingAndOpensTheStoreOrGoesToTheMenu()
    {
        SaveSettings(4);
        StartAt("RateUs");
        // The launch count chooses the message: 4 shows this one and 9 another. The left button
        // saves WasRated and opens one store URL, while the right one goes to the menu without
        // rating.
        Assert.True(Drew("We'd love you to rate our app 5 stars"));

        Run("tap 100 400");
        Assert.True(GameSettings.Load().WasRated);
        Assert.Contains("store", Engine.OpenedUrls.Single());

        Restart();
        SaveSettings(9);
        StartAt("RateUs");
        Assert.True(Drew("You look to be getting a lot of use out"));
        Run("tap 600 400");
        Assert.Equal("MainMenuScreen", Engine.SceneName);
        Assert.False(GameSettings.Load().WasRated);
    }

    [Fact]
    public void MainMenuPlayOpensTheWorldSelect()
    {
        StartAt("MainMenuScreen");
        Assert.True(Drew("\"Play\""));
        Run("tap 400 220");
        Assert.Equal("SelectWorldScreen", Engine.SceneName);
    }

    [Theory]
    [InlineData(17, "SelectWorldScreen", null)]
    [InlineData(18, "SelectLevelScreen", Worlds.Crystals)]
    public void WorldSelectOpensCrystalsAfterEighteenJelesyakaLevels(int done, string next, Worlds? world)
    {
        SaveProgress(done);
        StartAt("SelectWorldScreen");
        // With 17 levels completed the tap leaves both the scene and the selected world unchanged.
        // With 18 it opens Crystals.
        Run("tap 600 200");
        Assert.Equal(next, Engine.SceneName);
        Assert.Equal(world, GameState.SelectedWorld);
    }

    [Fact]
    public void WorldSelectOpensJelesyakaAndEscapeGoesBack()
    {
        StartAt("SelectWorldScreen");
        Run("tap 100 200");
        Assert.Equal("SelectLevelScreen", Engine.SceneName);
        Assert.Equal(Worlds.Jelesyaka, GameState.SelectedWorld);

        Engine.LoadScene("SelectWorldScreen");
        Run("key Escape");
        Assert.Equal("MainMenuScreen", Engine.SceneName);
    }

    [Fact]
    public void LevelSelectPagesShowsStarsGreysLockedLevelsAndEscapeGoesBack()
    {
        SaveProgress(2);
        GameState.SelectedWorld = Worlds.Jelesyaka;
        StartAt("SelectLevelScreen");
        Run("wait 0.1");

        // With 2 levels completed, levels 1 and 2 show their stars, 3 is open with none and 4 is
        // grey. The first page shows levels 1 to 10 and has no left arrow.
        Assert.True(Drew("\"1\" on Star_yes+Star_yes+Star_yes"));
        Assert.True(Drew("\"2\" on Star_yes+Star_no+Star_no"));
        Assert.True(Drew("\"3\" on Star_no+Star_no+Star_no"));
        Assert.EndsWith("(grey)", Line("\"4\""));
        Assert.Null(Line("ArrowLeft"));
        Assert.Null(Line("\"11\""));

        Run("tap 600 450");
        Assert.Equal("SelectLevelScreen", Engine.SceneName);

        // The right arrow shows the page with 19, which has neither 10 nor a right arrow. The left
        // arrow returns to 10.
        Run("tap 750 50", "wait 0.1");
        Assert.True(Drew("\"19\""));
        Assert.Null(Line("\"10\""));
        Assert.Null(Line("ArrowRight"));
        Run("tap 50 50", "wait 0.1");
        Assert.True(Drew("\"10\""));

        Run("key Escape");
        Assert.Equal("SelectWorldScreen", Engine.SceneName);
    }

    [Fact]
    public void LevelSelectShowsLoadingWhileTheLoadIsNotDone()
    {
        GameState.SelectedWorld = Worlds.Jelesyaka;
        StartAt("SelectLevelScreen");
        // While LoadNextLevel holds this load, the screen draws "Loading..." for one frame and
        // stops on the next.
        GameState.LoadNextLevel = Application.LoadLevelAsync("SelectLevelScreen");
        Run("wait 0");
        Assert.True(Drew("\"Loading...\""));
        Run("wait 0");
        Assert.False(Drew("\"Loading...\""));
    }

    [Theory]
    [InlineData("en", "Eng")]
    [InlineData("ru", "Rus")]
    public void ALevelWithAComicShowsItsPagesThenStarts(string language, string folder)
    {
        // The saved language chooses the comic folder, Eng or Rus. After the page tap the level
        // starts with no exceptions.
        SaveSettings(1, language: language);
        GameState.SelectedWorld = Worlds.Crystals;
        StartAt("SelectLevelScreen");
        Run("tap 100 180");
        Assert.Equal("ComicsScreen", Engine.SceneName);

        Run("wait 0");
        Assert.True(Drew("Content/Comics/CrystalsStart/" + folder + "/1"));
        Run("tap 400 240");
        Assert.Equal("Scene1", Engine.SceneName);
        Assert.Empty(Engine.Exceptions);
        Assert.Equal(0.7f, GameState.Level.PlayerStartPosition.x, 3);
    }
}
