/*
 * Shows the world selection menu. On start it fixes the resolution, loads the world button
 * textures and applies the saved language; every GUI pass then draws the background and two world
 * buttons. Tapping a world stores it in GameState.SelectedWorld and loads the level selection
 * scene, and Escape returns to the main menu. The Crystals button acts only once at least 18
 * Jelesyaka levels are recorded as completed; until then it shows the disabled texture and ignores
 * taps.
 */
using PlatformerLib;
using Platformer;
using UnityEngine;
using DataSave;
using SmartLocalization;

namespace Platformer {
    class SelectWorldScreen : MonoBehaviour {
        private Texture2D crystalsButton;
        private Texture2D crystalsButtonDis;
        private Texture2D romeButtonBrg;
        private LanguageManager thisLanguageManager;

        void Start() {
            Screen.SetResolution(800, 480, true);
            // Texture paths are built from the enum name, so each world's resources must sit in a
            // folder named exactly like its Worlds value.
            crystalsButton = Resources.Load(@"Content/Levels/" + Worlds.Crystals.ToString() + "/WorldBgr") as Texture2D;
            crystalsButtonDis = Resources.Load(@"Content/Levels/" + Worlds.Crystals.ToString() + "/WorldBgrDisabled") as Texture2D;
            romeButtonBrg = Resources.Load(@"Content/Levels/" + Worlds.Jelesyaka.ToString() + "/WorldBgr") as Texture2D;

            thisLanguageManager = LanguageManager.Instance;
            var settings = DataSave.GameSettings.Load();
            thisLanguageManager.ChangeLanguage(settings.Language);
        }

        void OnGUI() {
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), Resources.Load(@"Content/Menu/background") as Texture);

            CreateButtons();
        }

        void Update() {
            if (Input.GetKeyDown(KeyCode.Escape)) {
                Application.LoadLevel("MainMenuScreen");
            }
        }

        public void CreateButtons() {
            GUIStyle ButtonStyle = new GUIStyle();
            ButtonStyle.normal.background = romeButtonBrg;
            ButtonStyle.normal.textColor = Color.gray;
            ButtonStyle.fontSize = 18;
            ButtonStyle.fontStyle = FontStyle.Bold;
            ButtonStyle.alignment = TextAnchor.MiddleCenter;

            // Progress is reloaded on every GUI pass, so newly saved completions take effect
            // without reopening the scene.
            var fullProgress = GameProgress.Load();

            if (GUI.Button(new Rect(20, 120, 250, 300), thisLanguageManager.GetTextValue("SelectWorld.Rome"), ButtonStyle)) {
                jelesyakaButton_Tapped();
            }
            // The key check comes first so that a world never played counts as locked. For
            // example, a stored count of 17 keeps Crystals disabled, while 18 unlocks it.
            if (fullProgress.LevelCompleted.ContainsKey(Worlds.Jelesyaka.ToString()) && fullProgress.LevelCompleted[Worlds.Jelesyaka.ToString()] >= 18) {
                ButtonStyle.normal.background = crystalsButton;
                if (GUI.Button(new Rect(520, 120, 250, 300), thisLanguageManager.GetTextValue("SelectWorld.Crystals"), ButtonStyle)) {
                    crystalsButton_Tapped();
                }
            } else {
                ButtonStyle.normal.background = crystalsButtonDis;
                if (GUI.Button(new Rect(520, 120, 250, 300), thisLanguageManager.GetTextValue("SelectWorld.Crystals"), ButtonStyle)) {
                }
            }
        }

        void crystalsButton_Tapped() {
            GameState.SelectedWorld = Worlds.Crystals;
            Application.LoadLevel("SelectLevelScreen");
        }

        void jelesyakaButton_Tapped() {

            GameState.SelectedWorld = Worlds.Jelesyaka;
            Application.LoadLevel("SelectLevelScreen");
        }
    }
}
