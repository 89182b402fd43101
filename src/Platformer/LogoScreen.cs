/*
 * Plays a 20-frame logo slideshow with a tap-to-continue prompt and goes to WelcomeScreen on any
 * tap. Start also sets the interface language. On the first launch it uses the system language if
 * it is supported, else English, and saves that choice; later launches reuse the saved language.
 * FixedUpdate advances the frame and OnGUI draws it.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Assets.XNA.PlatformerLib;


namespace Platformer
{
    class LogoScreen : MonoBehaviour
    {
        private List<Texture> backgrounds = new List<Texture>();
        private SmartLocalization.LanguageManager thisLanguageManager;

        /// <summary>
        /// Seconds each frame stays on screen.
        /// </summary>
        float frameTime = 4;
        float time;
        int frameIndex = 0;

        void Start()
        {
            Screen.SetResolution(800, 480, true);
            MusicHelper.PlayRandomMusic();
            LoadTextures();

            EventsWrapper.GetInstance().RaiseNeedShowBottomBanerAdvertise();


            thisLanguageManager = SmartLocalization.LanguageManager.Instance;
            var gameSettings = DataSave.GameSettings.Load();

            if (gameSettings.GameStartedCount == 0)
            {
                var currentLang = thisLanguageManager.GetSupportedSystemLanguageCode();

                if (!thisLanguageManager.IsLanguageSupported(currentLang))
                {
                    currentLang = "en";
                }
                thisLanguageManager.ChangeLanguage(currentLang);
                gameSettings.Language = thisLanguageManager.LoadedLanguage;
                DataSave.GameSettings.Save(gameSettings);
            }
            else
            {
                thisLanguageManager.ChangeLanguage(gameSettings.Language);
            }
        }
        private void LoadTextures()
        {
            // Frames Logo-1 through Logo-20 are stored at indices 0 to 19.
            for (int i = 1; i <= 20; i++)
            {
                backgrounds.Add(Resources.Load("Content/Menu/Logo/Logo-" + i) as Texture);
            }
        }

		private void FixedUpdate()
		{
			time += Time.fixedDeltaTime;

	        // The loop lets one long step advance several frames, and frameIndex stops at 19, so
	        // the last frame stays up. For example, time 4.02 becomes 0.02 and frameIndex goes
	        // from 0 to 1.
	        while (time > frameTime)
            {
				time = time - frameTime;
	            frameIndex = Math.Min(frameIndex + 1, 19);
            }
		}

		void OnGUI()
		{
		    GUI.backgroundColor = Color.black;
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), backgrounds[frameIndex]);
            
            GUIStyle textStyle0 = new GUIStyle();
			textStyle0.normal.textColor = Color.white;
			textStyle0.fontSize = 25;
			textStyle0.alignment = TextAnchor.MiddleCenter;

            GUI.Label(new Rect(Screen.width / 4, 10, Screen.width / 2, 50), thisLanguageManager.GetTextValue("LogoScreen.TapToContinue"), textStyle0);

		    // This invisible full-screen button is drawn last, on top of the image and the label.
		    if (GUI.Button(new Rect(0, 0, Screen.width, Screen.height), string.Empty, GUIStyle.none))
		    {
                Application.LoadLevel("WelcomeScreen");
            }
		}
    }
}
