/*
 * Asks the player to rate the game, with a rate button that records the choice and opens the store
 * page, and a decline button that returns to the main menu. Start picks one of two fixed messages
 * from the saved launch count and loads the button texture. OnGUI lays out the background, the
 * message and both buttons on each pass.
 */
using System;
using UnityEngine;
using Assets.XNA.PlatformerLib;


namespace Platformer
{
    class RateUsScreen : MonoBehaviour
    {

        private Texture2D button;

        private DataSave.GameSettingsData settings;
        private string text;
        private string textTitle;

        void Start()
        {
            Screen.SetResolution(800, 480, true);
            EventsWrapper.GetInstance().RaiseNeedHideBottomBanerAdvertise();
            settings = DataSave.GameSettings.Load();
            // Fewer than five launches shows the first message; five or more shows the second.
            if (settings.GameStartedCount < 5)
            {
                SetFirstMessage(out textTitle, out text);
            }
            else
            {
                SetSecondMessage(out textTitle, out text);
            }

            // Both buttons take their size from this texture, so it must be loaded before OnGUI
            // reads button.width.
            button = Resources.Load("Content/Menu/button") as Texture2D;
        }
        void OnGUI()
        {
            // The background is loaded through Resources.Load again on every GUI pass.
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), Resources.Load("Content/Menu/RateMessage") as Texture);

            GUIStyle textStyle0 = new GUIStyle();
            textStyle0.normal.textColor = Color.white;
            textStyle0.fontSize = 25;


            GUIStyle textStyle1 = new GUIStyle();
            textStyle1.normal.textColor = Color.white;
            textStyle1.fontSize = 20;

            GUI.Label(new Rect(60, 50, Screen.width - 120, Screen.height - 200), textTitle, textStyle0);
            GUI.Label(new Rect(60, 150, Screen.width - 120, Screen.height - 200), text, textStyle1);

            GUIStyle textStyle = new GUIStyle();
            textStyle.normal.background = button;
            textStyle.normal.textColor = Color.white;
            textStyle.fontSize = 18;
            textStyle.fontStyle = FontStyle.Bold;
            textStyle.alignment = TextAnchor.MiddleCenter;

            // The rate button is at left 60 and the decline button 300 px from the right edge,
            // both 100 px above the bottom.
            if (GUI.Button(new Rect(60, Screen.height - 100, button.width, button.height), "rate 5 stars", textStyle))
            {
                rate_Tapped();
            }

            if (GUI.Button(new Rect(Screen.width - 300, Screen.height - 100, button.width, button.height), "no thanks", textStyle))
            {
                Application.LoadLevel("MainMenuScreen");
            }

        }

        private static void SetFirstMessage(out string textTitle, out string text)
        {
            textTitle = "We'd love you to rate our app 5 stars";
            text = "Showing us some love on the store helps" + Environment.NewLine + "us to continue to work on the app and" + Environment.NewLine + "make things even better!";
        }

        private void SetSecondMessage(out string textTitle, out string text)
        {
            textTitle = "You look to be getting a lot of use out" + Environment.NewLine + "of our application!";
            text = "Why not give us a 5 star rating" + Environment.NewLine + "to show your appreciation?";
        }

        private void rate_Tapped()
        {
            // WasRated is saved before the store page opens, so the choice is stored even if the
            // player leaves the app.
            settings.WasRated = true;
            DataSave.GameSettings.Save(settings);
            Application.OpenURL("http://play.google.com/store/apps/details?id=com.example.game");
        }
    }
}
