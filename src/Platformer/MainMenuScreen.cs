using UnityEngine;
using SmartLocalization;

namespace Platformer {
    /// <summary>
    /// The main menu: one Play button that opens the world select.
    /// </summary>
    class MainMenuScreen : MonoBehaviour {
        private Texture2D button;
        private LanguageManager thisLanguageManager;

        void Start() {
            Screen.SetResolution(800, 480, true);
            button = Resources.Load("Content/Menu/button") as Texture2D;

            thisLanguageManager = LanguageManager.Instance;
            thisLanguageManager.ChangeLanguage(DataSave.GameSettings.Load().Language);
        }

        void OnGUI() {
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), Resources.Load(@"Content/Menu/background") as Texture);

            GUIStyle ButtonStyle = new GUIStyle();
            ButtonStyle.normal.background = button;
            ButtonStyle.normal.textColor = Color.white;
            ButtonStyle.fontSize = 18;
            ButtonStyle.fontStyle = FontStyle.Bold;
            ButtonStyle.alignment = TextAnchor.MiddleCenter;

            if (GUI.Button(new Rect(Screen.width / 2 - button.width / 2, 200, button.width, button.height), thisLanguageManager.GetTextValue("MainMenuButton.Play"), ButtonStyle)) {
                Application.LoadLevel("SelectWorldScreen");
            }
        }
    }
}
