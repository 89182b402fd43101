/*
 * Runs one level scene. On enable it checks that a world and level were chosen, may divert to a
 * comics scene, then builds a Platformer.Level and shares it through GameState. Update toggles
 * pause with Escape through Time.timeScale. OnGUI draws the score HUD, pause menu, death overlay
 * with its revive click, and the win screen. Finishing a level saves its highest completed number
 * and star count once, then a click loads the next level asynchronously or returns to world
 * selection, with adverts requested only through EventsWrapper events.
 */
using UnityEngine;
using Assets.XNA.PlatformerLib;
using System.Collections.Generic;

public class GameController : MonoBehaviour 
{

	Platformer.Level level;		
	Rect MainMenu = new Rect (10, 10, 780, 460);
	private SmartLocalization.LanguageManager thisLanguageManager;

	public GameObject Parent;
	public static int MaxLevelCount = 18;
	private int levelIndex;
	private float overlaydelay = 1.5f; 

	Texture YouDiedOverlay;
	Texture YouWinOverlay;
	Texture2D star_yes, star_no;
	Texture2D allStarts;
	Texture2D button;  
	bool isPause;

	bool needToShowAdvertisment;

	bool advertismentWasShown;

	bool progressSaved;

	/// <summary>
	/// Get or set level
	/// </summary>
	public Platformer.Level Level
	{
		get { return level; }
		set	{ level = value;}
	}

	void Awake () 
	{

	}

	void Start () 
	{
		Screen.SetResolution (800, 480, true);

		YouDiedOverlay = Resources.Load ("Content/Overlays/you_died") as Texture;
		YouWinOverlay = Resources.Load ("Content/Overlays/you_win") as Texture;
		star_yes = Resources.Load("Content/Levels/Star_yes") as Texture2D;
		star_no = Resources.Load ("Content/Levels/Star_no") as Texture2D;
		
		button = Resources.Load ("Content/Menu/button") as Texture2D;
		
		thisLanguageManager = SmartLocalization.LanguageManager.Instance;

		var settings = DataSave.GameSettings.Load();
		thisLanguageManager.ChangeLanguage(settings.Language);

		styleLoading = new GUIStyle();
		styleLoading.normal.textColor = Color.cyan;
		styleLoading.fontSize = 25;
		styleLoading.fontStyle = FontStyle.Bold;
		styleLoading.alignment = TextAnchor.MiddleCenter;
		styleLoading.fixedWidth = 200;
	}

	/// <summary>
	/// Undoes the pause state by restoring time scale to 1 and clearing the pause flag.
	/// </summary>
	private void UnityAdsHide()
	{
		advertismentWasShown = false;
		Time.timeScale = 1;
		isPause = false;
	}
	
	void OnMouseDown () 
	{
	}

	GUIStyle styleLoading;
	void OnEnable()
	{
		// Without a chosen world and level there is nothing to load, so the main menu opens and
		// level stays null, which Update and OnGUI check.
		if (!GameState.SelectedLevelNumber.HasValue || !GameState.SelectedWorld.HasValue)
		{
			Application.LoadLevel("MainMenuScreen");
			return;
		}

		EventsWrapper.GetInstance().RaiseNeedHideBottomBanerAdvertise();

		LoadNextLevel();
	}

	private void LoadNextLevel()
	{
		levelIndex = GameState.SelectedLevelNumber.Value;
		needToShowAdvertisment = GameState.SelectedLevelNumber.Value % 1 == 0;
		if (needToShowAdvertisment)
		{
			EventsWrapper.GetInstance().RaiseNeedPrepareLevelAdvertise();
		}

		string resultString;
		// When the level has comics not yet shown, the comics scene loads instead and no Level is
		// built; ComicsShown is reset afterwards so the next level checks again.
		if(Platformer.ComicsHelper.TryGetComics(GameState.SelectedWorld.Value, levelIndex, out resultString)
		   && !GameState.ComicsShown)
		{
			Application.LoadLevel("ComicsScreen");
			return;
		}

		GameState.ComicsShown = false;

		level = ScriptableObject.CreateInstance<Platformer.Level> ();
		level.ReadyForNextLevel = false;
		level.LoadLevel (levelIndex, GameState.SelectedWorld.Value, Parent);

		GameState.Level = this.level;
	}
	
	/// <summary>
	/// Update game state
	/// </summary>
	void Update () 
	{
		// OnEnable may have left for another scene without a level; that scene replaces this one.
		if (level == null)
		{
			return;
		}

		if(Input.GetKeyDown(KeyCode.Escape))
		{
			isPause = !isPause;

			if(isPause)
			{
				// Time.timeScale 0 stops physics steps and scaled waits, freezing the character
				// and its coroutines.
				Time.timeScale = 0;
				EventsWrapper.GetInstance().RaiseNeedShowBottomBanerAdvertise();
			}
			else
			{
				EventsWrapper.GetInstance().RaiseNeedHideBottomBanerAdvertise();
				Time.timeScale = 1;
			}
		}

		// Boss levels keep checking for a super fireball only until the player holds one.
		if(level.LevelType == Platformer.LevelType.Boss && !level.Player.HasSuperFireball)
		{
			level.CheckIfSuperFireballStillExists();
		}
	}

	/// <summary>
	/// Main menu creating
	/// </summary>
	void TheMainMenu()
	{
		CreateButtons ();
	}
	
	/// <summary>
	/// Create all buttons in menu
	/// </summary>
	void CreateButtons()
	{
		// Settings are reloaded on every GUI pass, so the sound label follows the saved value.
		var settings = DataSave.GameSettings.Load();
		GUIStyle buttons = new GUIStyle();
		buttons.normal.background = button;
		buttons.normal.textColor = Color.white;
		buttons.fontSize = 18;
		buttons.fontStyle = FontStyle.Bold;
		buttons.alignment = TextAnchor.MiddleCenter;

		// Buttons stack with 30-pixel gaps: Restart at y 100, Sound at 130 + h, Exit at 160 + 2h,
		// where h is the button texture height.
		if (GUI.Button(new Rect(300, 100, button.width, button.height), thisLanguageManager.GetTextValue("MainMenuButton.Restart"), buttons))
		{							
			// The async operation is kept in GameState.LoadNextLevel, and time scale is restored
			// because the pause left it at 0.
			GameState.LoadNextLevel = Application.LoadLevelAsync("Scene1");
			Time.timeScale = 1f;
			isPause = false;
		}

		string disableSoundString = 
			settings.DisableSound == false ? thisLanguageManager.GetTextValue("MainMenuButton.SoundEffects.On") : thisLanguageManager.GetTextValue("MainMenuButton.SoundEffects.Off");

		if (GUI.Button (new Rect (300, 100 + button.height + 30, button.width, button.height), thisLanguageManager.GetTextValue("MainMenuButton.SoundEffects") + disableSoundString, buttons)) 
		{
			settings.DisableSound = !settings.DisableSound;
			DataSave.GameSettings.Save(settings);

			disableSoundString = 
				settings.DisableSound == false ? thisLanguageManager.GetTextValue("MainMenuButton.SoundEffects.On") : thisLanguageManager.GetTextValue("MainMenuButton.SoundEffects.Off");

			Assets.XNA.PlatformerLib.MusicHelper.PlayRandomMusic();
		}

		if (GUI.Button(new Rect(300, button.height * 2 + 160, button.width, button.height),  thisLanguageManager.GetTextValue("MainMenuButton.Exit"), buttons))
		{
			// Time.timeScale is global and survives scene loads, so it is reset before leaving.
			Time.timeScale = 1f;
			Application.LoadLevel("MainMenuScreen");
		}
	}


	/// <summary>
	/// Draw GUI
	/// </summary>
	void OnGUI () 
	{
		if(GameState.IsNextLevelLoading)
		{
			GUI.Label (new Rect(Screen.width / 2 - styleLoading.fixedWidth / 2, 100, styleLoading.fixedWidth, 300), "Loading...", styleLoading);
			return;
		}

		if (level == null)
		{
			return;
		}

		GUIStyle myStyle = new GUIStyle ();
		myStyle.alignment = TextAnchor.UpperRight;
		if (isPause)
		{
			GUI.Window(0, MainMenu, id => 
			           {							
				TheMainMenu();
			},
			           new GUIContent(thisLanguageManager.GetTextValue("HUD.PauseMenu"), "Pause Menu"),
			           myStyle);
		}

		GUI.Label(new Rect( 10, 10, 100, 40), thisLanguageManager.GetTextValue("HUD.Score") + level.Score);
		GUI.Label(new Rect( 10, 30, 100, 40), thisLanguageManager.GetTextValue("HUD.Force") + level.Player.FireBallsCount);
		
		// The death overlay appears only after 1.5 s, counted once a frame on the repaint pass,
		// then any click revives at the checkpoint or start.
		if (!level.Player.IsAlive)
		{
			if (overlaydelay <= 0)
			{
				GUI.DrawTexture (new Rect (Screen.width / 2 - YouDiedOverlay.width / 2, Screen.height / 2 - YouDiedOverlay.height / 2, YouDiedOverlay.width, YouDiedOverlay.height), YouDiedOverlay);	
				if (GUI.Button (new Rect (0, 0, Screen.width, Screen.height), string.Empty, GUIStyle.none)) 
				{
					overlaydelay = 1.5f;
					level.Player.IsAlive = true;
					
					if (level.CheckPointPosition != Vector2.zero)
					{
						// A zero checkpoint means none was reached; otherwise the player respawns
						// one unit above it.
						level.Player.Character.transform.position = new Vector2 (level.CheckPointPosition.x, level.CheckPointPosition.y + 1);
					}
					else
					{
						level.Player.Character.transform.position = level.PlayerStartPosition;
					}
				}
			}
			else if (Event.current.type == EventType.Repaint)
			{
				overlaydelay -= Time.deltaTime;
			}
		}

		// Level Completed
		if (level.ReadyForNextLevel)
		{		
			var startsCount = CalculateAchivStarts();
					
			// progressSaved limits the save to once per level, though OnGUI runs many times a
			// frame.
			if(!progressSaved)
			{
				string worldType = GameState.SelectedWorld.ToString();
				
				var progress = DataSave.GameProgress.Load();
				if(!progress.LevelCompleted.ContainsKey(worldType))
				{
					progress.LevelCompleted[worldType] = -1;
				}
				// Stores the highest level number finished per world; with 4 stored, finishing
				// level 3 keeps 4 and finishing 5 raises it to 5.
				if(progress.LevelCompleted[worldType] < GameState.SelectedLevelNumber.GetValueOrDefault())
				{
					progress.LevelCompleted[worldType] = GameState.SelectedLevelNumber.GetValueOrDefault();
				}
				
				progress.SetAchievment(worldType, GameState.SelectedLevelNumber.GetValueOrDefault(), startsCount);
				DataSave.GameProgress.Save(progress);
				
				progressSaved = true;
			}

			// The stars are packed on every GUI call while the win screen shows, into one texture
			// made once.
			var starsTextures = new Texture2D[3];
			if (allStarts == null)
			{
				allStarts = new Texture2D (0,0);
			}
			for (int i = 1; i <= 3; i++)
			{
				if(i <= startsCount)
				{
					starsTextures[i -1] = star_yes;
				}
				else
				{
					starsTextures[i - 1] = star_no;
				}

			}
			// Packs the three star images, yes for earned stars and no for the rest, into one
			// atlas with 1 pixel padding and at most 128 pixels per side.
			allStarts.PackTextures(starsTextures, 1, 128);

			Rect star_you = new Rect(Screen.width / 2 - YouWinOverlay.width / 2, Screen.height / 2 - YouWinOverlay.height / 2, YouWinOverlay.width, YouWinOverlay.height);
			GUI.DrawTexture(star_you, YouWinOverlay);
			Rect dasd = new Rect(star_you.x + 10, star_you.y, allStarts.width, allStarts.height);
			GUI.DrawTexture(dasd, allStarts);
			
			if (GUI.Button (new Rect(0, 0, Screen.width, Screen.height), string.Empty, GUIStyle.none)) 
			{
				// The level advert is requested once, on the first click after completion.
				if (needToShowAdvertisment)
				{
					EventsWrapper.GetInstance().RaiseNeedShowLevelAdvertise();
					needToShowAdvertisment = false;
				}

				// With MaxLevelCount 18, finishing level 18 still advances to 19; only an index
				// above 18 returns to world selection.
				if (levelIndex > MaxLevelCount)
				{
					Application.LoadLevel("SelectWorldScreen");
					return;
				}			
				GameState.SelectedLevelNumber = GameState.SelectedLevelNumber + 1;
				GameState.LoadNextLevel = Application.LoadLevelAsync("Scene1");
			}
		}
	}

	/// <summary>
	/// Stars compare the score with all, a half and a third of MaxScore; with MaxScore 10, a score
	/// of 10 gives 3 stars, 6 gives 2 (over 5), 4 gives 1 (over 3), and 3 gives 0.
	/// </summary>
	private int CalculateAchivStarts()
	{
		int startsCount = 0;
		if (level.MaxScore == level.Score)
		{
			startsCount = 3;
		}
		else if (level.MaxScore / 2 < level.Score)
		{
			startsCount = 2;
		}
		else if (level.MaxScore / 3 < level.Score)
		{
			startsCount = 1;
		}

		return startsCount;
	}
}
