/*
 * Shows the tap-to-continue welcome screen. On start it counts the launch in the saved settings
 * and applies the saved language. Tapping anywhere opens the rating scene on the fourth launch, or
 * on the ninth if the game was not rated, and otherwise opens the main menu.
 */
using UnityEngine;
using Platformer;
using DataSave;
using SmartLocalization;

namespace Platformer {
class WelcomeScreen : MonoBehaviour {
    private GameSettingsData settings;
    private LanguageManager thisLanguageManager;

	void Start () {
        Screen.SetResolution(800, 480, true);

        settings = DataSave.GameSettings.Load();
        // The count stops at 10, so the prompts at 4 and 9 each fire on exactly one launch.
        if (settings.GameStartedCount < 10)
            settings.GameStartedCount++;

        DataSave.GameSettings.Save(settings);

        thisLanguageManager = LanguageManager.Instance;

        thisLanguageManager.ChangeLanguage(settings.Language);
	}
	
	void OnGUI() {
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), Resources.Load(@"Content/Menu/WelcomeBgr") as Texture);

        GUIStyle ButtonStyle = new GUIStyle();
        ButtonStyle.normal.textColor = Color.white;
        ButtonStyle.fontSize = 25;
        ButtonStyle.alignment = TextAnchor.MiddleCenter;
        GUI.Label(
            new Rect(Screen.width / 4, 10, Screen.width / 2, 50),
            thisLanguageManager.GetTextValue("LogoScreen.TapToContinue"),
            ButtonStyle);

        if (GUI.Button(new Rect(0, 0, Screen.width, Screen.height), string.Empty, GUIStyle.none))
        {
            if (settings.GameStartedCount == 4)
                Application.LoadLevel("RateUs");
            else if (settings.GameStartedCount == 9 && !settings.WasRated)
                Application.LoadLevel("RateUs");
            else
                Application.LoadLevel("MainMenuScreen");
        }
    }
}
}
