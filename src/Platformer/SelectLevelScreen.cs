/*
 * Shows one page of up to ten level buttons for the selected world, each with a three-star strip,
 * and starts the level tapped. from and to hold the current page, 1–10 or 11–20 capped at
 * allLevels, and arrow buttons move it by ten. OnGUI rebuilds the whole page on each pass from the
 * loaded progress data, unless a level load is in progress. Levels beyond the one after the
 * highest completed level are grey and do nothing when tapped. Escape returns to
 * SelectWorldScreen.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using PlatformerLib;


namespace Platformer
{
    class SelectLevelScreen : MonoBehaviour
    {
        private Worlds world;

        private Texture2D arrowLeft;
        private Texture2D arrowRight;
        private Texture2D star_yes;
        private Texture2D star_no;
        private Texture2D allStarts;

        /// <summary>
        /// First and last level numbers of the page; to can exceed allLevels and is capped only
        /// when drawing.
        /// </summary>
        private int from = 1;
        private int to = 10;
        /// <summary>
        /// Number of levels in each world.
        /// </summary>
        private int allLevels = 19;

        private GUIStyle styleLoading;
        private DataSave.ProgressData progressData; 

        void Start()
        {
            Screen.SetResolution(800, 480, true);
            arrowLeft = Resources.Load("Content/Menu/ArrowLeft") as Texture2D;
            arrowRight = Resources.Load("Content/Menu/ArrowRight") as Texture2D;

            star_yes = Resources.Load("Content/Levels/Star_yes") as Texture2D;
            star_no = Resources.Load("Content/Levels/Star_no") as Texture2D;

            // Falls back to the default Worlds value when no world is selected.
            world = GameState.SelectedWorld.GetValueOrDefault();

            progressData = DataSave.GameProgress.Load();

            styleLoading = new GUIStyle();
            styleLoading.normal.background = allStarts;
            styleLoading.normal.textColor = Color.cyan;
            styleLoading.fontSize = 25;
            styleLoading.fontStyle = FontStyle.Bold;
            styleLoading.alignment = TextAnchor.MiddleCenter;
            styleLoading.fixedWidth = 200;
        }

        void SelectLevelScreen_OnRightDrug(object sender, EventArgs e)
        {
            if (from <= 1) return;
            from -= 10;
            to -= 10;
            CreateButtons(from, to);
        }

        void SelectLevelScreen_OnLeftDrug(object sender, EventArgs e)
        {
            if (to >= allLevels) return;
            from += 10;
            to += 10;
            CreateButtons(from, to);
        }

        void OnGUI()
        {
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), Resources.Load("Content/Menu/background") as Texture);

            // While a level is loading, no level buttons are drawn, so no second level can be
            // started.
            if (GameState.IsNextLevelLoading)
            {
                GUI.Label(new Rect(Screen.width / 2 - styleLoading.fixedWidth / 2, 100, styleLoading.fixedWidth, 300), "Loading...", styleLoading);
            }
            else
            {
                CreateButtons(from, to);
            }
        }

        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Application.LoadLevel("SelectWorldScreen");
            }
        }

        private void CreateButtons(int from, int to)
        {
            int achiviedLevel = 0;
            // Progress is keyed by the world's name; a world with no entry is added with 0 to the
            // in-memory progress data.
            if (progressData.LevelCompleted.Count > 0 && progressData.LevelCompleted.ContainsKey(world.ToString()))
            {
                achiviedLevel = progressData.LevelCompleted[world.ToString()];
            }
            else
            {
                progressData.LevelCompleted.Add(world.ToString(), 0);
            }

            // 0 means nothing is completed yet; treating it as 1 leaves levels 1 and 2 open.
            if (achiviedLevel == 0)
            {
                achiviedLevel = 1;
            }

            if (to > allLevels)
            {
                to = allLevels;
            }

            var xOffcet = 100;
            var yOffcet = 140;

            // The star strip is repacked on every OnGUI call into one texture, made once, from
            // the loaded stars themselves.
            if (allStarts == null)
            {
                allStarts = new Texture2D(0,0);
            }
            for (int i = from; i <= to; i++)
            {
                // Stars earned for level i fill the strip from the left; a count of 2 gives yes,
                // yes, no.
                var starsCount = progressData.GetAchievment(world.ToString(), i);
                var arrayStar = new Texture2D[3];
                for (int j = 1; j <= 3; j++)
                {
                    if (j <= starsCount)
                    {
                        arrayStar[j - 1] = star_yes;
                    }
                    else
                    {
                        arrayStar[j - 1] = star_no;
                    }

                }

                // The three stars are packed side by side into allStarts, which then serves as the
                // button background.
                allStarts.PackTextures(arrayStar, 0);

                GUIStyle textStyle1 = new GUIStyle();
                textStyle1.normal.background = allStarts;
                textStyle1.normal.textColor = Color.white;
                textStyle1.fontSize = 22;
                textStyle1.fontStyle = FontStyle.Bold;
                textStyle1.alignment = TextAnchor.MiddleCenter;

                // Level i is open only if it is at most one past the highest completed level; with
                // 5 completed, levels 1–6 can be tapped and 7 onwards are grey.
                if (i > achiviedLevel + 1)
                {
                    textStyle1.normal.textColor = Color.grey;
                    GUI.Button(new Rect(xOffcet - 50, yOffcet, 100, 100), i.ToString(), textStyle1);
                }
                else
                {
                    if (GUI.Button(new Rect(xOffcet - 50, yOffcet, 100, 100), i.ToString(), textStyle1))
                    {
                        Button_Tapped(i);
                    }
                }
                
                // Button centers step 150 px from x 100 and wrap to a new row when the next center
                // would come within 50 px of the right edge. At width 800 a row holds five
                // (centers 100 to 700), so ten levels fill rows at y 140 and 290.
                if ((xOffcet + 150) >= Screen.width - 50)
                {
                    yOffcet += 150;
                    xOffcet = 100;
                }
                else
                {
                    xOffcet += 150;
                }
            }

            // The arrows get the capped to, so on the page 11–20, drawn as 11–19, the right arrow
            // is hidden.
            CreateArrowsButtons(from, to);
        }

        private void CreateArrowsButtons(int from, int to)
        {
            var top = 25;
            var left = 10;
            if (from > 1)
            {
                if (GUI.Button(new Rect(left, top, 100, 100), arrowLeft))
                {
                    // The left arrow moves back a page through the method named OnRightDrug.
                    SelectLevelScreen_OnRightDrug();
                }
            }

            if (to < allLevels)
            {
                top = 25;
                left = Screen.width - 110;
                if (GUI.Button(new Rect(left, top, 100, 100), arrowRight))
                {
                    SelectLevelScreen_OnLeftDrug();
                }
            }
        }

        private void SelectLevelScreen_OnRightDrug()
        {

            // Going back stops at the first page; the new page is drawn at once.
            if (from <= 1) return;
            from -= 10;
            to -= 10;
            CreateButtons(from, to);
        }

        private void SelectLevelScreen_OnLeftDrug()
        {
            // Going forward stops once the page reaches the last level, so the page can only move
            // from 1–10 to 11–20.
            if (to >= allLevels) return;
            from += 10;
            to += 10;
            CreateButtons(from, to);
        }

        private void ShowTrialButton_Tapped(object sender, EventArgs e)
        {
        }

        private void Button_Tapped(int levelNumber)
        {
            // Stores the level number and starts loading Scene1 asynchronously, keeping the
            // operation in GameState.LoadNextLevel.
            GameState.SelectedLevelNumber = levelNumber;
            GameState.LoadNextLevel = Application.LoadLevelAsync("Scene1");
        }

        public static Texture2D CombineTextures(Texture2D aBaseTexture, Texture2D aToCopyTexture)
        {
            int width = aBaseTexture.width;
            int height = aBaseTexture.height;

            Texture2D lTexCopy = new Texture2D(width, height, TextureFormat.ARGB32, false);

            Color[] lBasePixels = aBaseTexture.GetPixels();
            Color[] lModPixels = aToCopyTexture.GetPixels();
            Color[] lFinalPixels = new Color[lBasePixels.Length];

            int length = lBasePixels.Length;
            for (int i = 0; i < length; i++)
            {
                lFinalPixels[i] = Color.Lerp(lBasePixels[i], lModPixels[i], lModPixels[i].a);
            }
            lTexCopy.SetPixels(lFinalPixels);
            lTexCopy.Apply(false);

            return lTexCopy;
        }
    }
}
