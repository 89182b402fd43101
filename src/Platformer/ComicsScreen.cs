/*
 * Shows a comic as a series of full-screen pages, one per tap, then either starts the next level
 * or opens the world selection scene. Start finds the comic for the selected world and level,
 * loads its page textures for the saved language, and builds a matching list of subtitle keys.
 * OnGUI reads both lists at index count, so they must stay the same length. While GameState
 * reports a level load in progress, only the current page and a loading label are drawn, and taps
 * are ignored.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using PlatformerLib;
using System.Xml.Serialization;


namespace Platformer
{
    class ComicsScreen : MonoBehaviour
    {
        /// <summary>
        /// Index of the page on screen; it starts at 0 and only grows, up to pages.Count - 1.
        /// </summary>
        private int count;
        private List<Texture2D> pages;
        private List<string> subtitles;
        private Worlds world;
        private int level;
        private SmartLocalization.LanguageManager thisLanguageManager;
        private GUIStyle styleLoading;

        void Start()
        {
            Screen.SetResolution(800, 480, true);
            EventsWrapper.GetInstance().RaiseNeedHideBottomBanerAdvertise();

            pages = new List<Texture2D>();
            subtitles = new List<string>();

            var currentComics = string.Empty;
            // The comic string is read as name_pageCount; for a value like A_3 the loop below
            // loads Content/Comics/A/<folder>/1 through 3.
            ComicsHelper.TryGetComics(GameState.SelectedWorld.Value, GameState.SelectedLevelNumber.Value, out currentComics);
            var split = currentComics.Split('_');

            var resFolder = string.Empty;

            var gameSettings = DataSave.GameSettings.Load();

            thisLanguageManager = SmartLocalization.LanguageManager.Instance;
            thisLanguageManager.ChangeLanguage(gameSettings.Language);

            // Only Russian has its own page art; every other language uses the English folder.
            if (gameSettings.Language == "ru")
            {
                resFolder = "Rus";
            }
            else
            {
                resFolder = "Eng";
            }
            for (int i = 1; i < (int.Parse(split[1]) + 1); i++)
            {
                pages.Add(Resources.Load(string.Format("Content/Comics/{0}/{1}/{2}", split[0], resFolder, i)) as Texture2D);

                // English and Russian get an empty subtitle, and any other language gets a
                // localization key of the form Comics.Sub.<name>.<page>.
                if (gameSettings.Language == "en" || gameSettings.Language == "ru")
                {
                    subtitles.Add(string.Empty);
                }
                else
                {
                    subtitles.Add(string.Format("Comics.Sub.{0}.{1}", split[0], i));
                }
            }

            styleLoading = new GUIStyle();
            styleLoading.normal.textColor = Color.cyan;
            styleLoading.fontSize = 25;
            styleLoading.fontStyle = FontStyle.Bold;
            styleLoading.alignment = TextAnchor.MiddleCenter;
            styleLoading.fixedWidth = 200;
        }
        void OnGUI()
        {
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), pages[count]);

            if (GameState.IsNextLevelLoading)
            {
                GUI.Label(new Rect(Screen.width / 2 - styleLoading.fixedWidth / 2, 100, styleLoading.fixedWidth, 300), "Loading...", styleLoading);
                return;
            }

            GUIStyle style = new GUIStyle();
            style.normal.textColor = Color.white;
            style.fontSize = 18;
            style.fontStyle = FontStyle.Bold;
            style.alignment = TextAnchor.LowerRight;


            // The whole screen is one borderless button captioned with the localized subtitle at
            // lower right, so a tap anywhere moves to the next page.
            if (GUI.Button(new Rect(0, 0, Screen.width, Screen.height), thisLanguageManager.GetTextValue(subtitles[count]), style))
            {
                if (count < pages.Count - 1)
                {
                    count++;
                }
                else
                {
                    // After the last page, the level field is compared with
                    // GameController.MaxLevelCount. Below it, ComicsShown is set and Scene1 starts
                    // loading asynchronously, with the operation kept in GameState.LoadNextLevel;
                    // otherwise SelectWordScreen loads at once.
                    if (level < GameController.MaxLevelCount)
                    {
                        GameState.ComicsShown = true;
                        GameState.LoadNextLevel = Application.LoadLevelAsync("Scene1");
                    }
                    else
                    {
                        Application.LoadLevel("SelectWordScreen");
                    }
                }
            }
        }
    }
}
