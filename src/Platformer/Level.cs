/*
 * Builds a level from text resources. LoadLevel reads a semicolon-separated options file, then a
 * character grid; LoadTile turns each character into a prefab instance on a grid of cells 0.7 wide
 * and 0.56 high, with rows growing downward. Most spawned objects get a reference back to this
 * Level, and some tiles write shared state here: gems add to MaxScore, the start tile creates
 * Player and takes MovementControl from Parent, and the super fireball's cell is kept for
 * respawning. After the tiles, the camera limits and side stop columns are set, then a background
 * is chosen by level type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.XNA.PlatformerLib;
using UnityEngine;

namespace Platformer
{
	public class Level : ScriptableObject
	{
		private const int EntityLayer = 2;
		private const int PointsPerSecond = 5;
		private Tile[,] tiles;
		private bool reachedExit;
		/// <summary>
		/// Set to two minutes by each LoadLevel and exposed read-only through TimeRemaining.
		/// </summary>
		private TimeSpan timeRemaining;
		private PlatformerLib.Worlds world;

		private int _maxScore;

		public GameObject Parent;
		private LevelOptions levelOptions;
		/// <summary>
		/// Holds the last super fireball gem spawned and its grid cell; a later 'W' tile replaces
		/// it.
		/// </summary>
		private CurrenSuperFireball currenSuperFireball;

		public int Score { get; set; }

		public bool ReadyForNextLevel { get; set; }

		public bool ReachedExit
		{
			get { return reachedExit; }
			set { reachedExit = value; }
		}

		public TimeSpan TimeRemaining
		{
			get { return timeRemaining; }
		}

		public List<GameObject> MovableTiles { get; set; }

		public MovementControl MovementControl { get; set; }

		public int MaxScore
		{
			get { return _maxScore; }
			set { _maxScore = value; }
		}

		public List<Transform> MovablePlatforms;

		public Vector2 CheckPointPosition { get; set; }

		public Vector2 PlayerStartPosition { get; set; }
		private GameObject Character;
		public Player Player { get; private set; }

		/// <summary>
		/// Plays the exit sound only on the first call after a load; later calls leave the flag
		/// true until LoadLevel clears it.
		/// </summary>
		public void OnExitReached()
		{
			if (!reachedExit)
			{
				MusicHelper.PlayExitReached();
			}
			reachedExit = true;
		}

	    public LevelType LevelType { get; set; }

	    public void LoadLevel(int levelIndex, PlatformerLib.Worlds world, GameObject parent)
		{
			// Turns off collisions between layer 15 and layers 17 and 19 in Physics2D for the
			// whole scene, not only for this level's objects.
			Physics2D.IgnoreLayerCollision(15, 17, true);
			Physics2D.IgnoreLayerCollision(15, 19, true);

			// These resets let the same Level be loaded again: gems add to MaxScore from zero, and
			// OnExitReached plays its sound afresh.
			MaxScore = 0;
			MovableTiles = new List<GameObject>();
			ReachedExit = false;

			Parent = parent;
			this.world = world;

			levelOptions = new LevelOptions();
			// Options must be read first, because the tile path below and the background choice
			// depend on levelOptions.Type.
			ReadLevelOptions(levelIndex);

			timeRemaining = TimeSpan.FromMinutes(2);

			// The world name is concatenated in and {0} is left for the index; for type Run and
			// index 3 this loads Content/Levels/<world>/LevelRun/3.
			string levelPath = @"Content/Levels/" + world + "/Level" + levelOptions.Type + "/{0}";
			var levelText = Resources.Load(string.Format(levelPath, levelIndex)) as TextAsset;
			LoadTiles(levelText);

			// Player and MovementControl are set while loading the '1' tile, so the grid needs a
			// start tile before these lines run.
			Player.LetsRun = levelOptions.Type == Platformer.LevelType.Run;
			MovementControl.HideMoveButtons = levelOptions.Type == Platformer.LevelType.Run;

		    LevelType = levelOptions.Type;

            switch (levelOptions.Type)
			{
				case LevelType.Standard:
					LoadBackgroundForStandard();
					break;
				case LevelType.Run:
					LoadBackgroundForRun();
					break;
				case LevelType.Climb:
					LoadBackgroundForClimb();
					break;
				case LevelType.Boss:
					LoadBackgroundForBoss();
					break;
			}
		}

		private void LoadBackgroundForBoss()
		{
			// A BackCamera instance is created and passed straight to Destroy, which removes it at
			// the end of the frame; boss and climb levels use a single background prefab instead.
			UnityEngine.Object.Destroy(UnityEngine.Object.Instantiate(Resources.Load("BackCamera", typeof(GameObject))));

			string path = @"Content/Levels/" + world + "/Backgrounds/Layer-Boss";
			var background = Instantiate(Resources.Load(path, typeof(GameObject))) as GameObject;

			var spriteRend = background.transform.gameObject.GetComponent<SpriteRenderer>();
			// Position comes from the sprite's world bounds: a 20 by 10 sprite lands at (9.65,
			// -4.75, 1), half a width right and half a height down, shifted 0.35 left and 0.25 up.
			background.transform.position = new Vector3(spriteRend.bounds.size.x/2 - 0.35f, -(spriteRend.bounds.size.y/2) + 0.25f, 1);
		}

		private void LoadBackgroundForClimb()
		{
			UnityEngine.Object.Destroy(UnityEngine.Object.Instantiate(Resources.Load("BackCamera", typeof(GameObject))));

			string path = @"Content/Levels/" + world + "/Backgrounds/Layer-ascensional-" + levelOptions.LayerNumber;
			var background = Instantiate(Resources.Load(path, typeof(GameObject))) as GameObject;

			var spriteRend = background.transform.gameObject.GetComponent<SpriteRenderer>();
			// Same placement as the boss background without the upward shift; a 20 by 10 sprite
			// lands at (9.65, -5, 1).
			background.transform.position = new Vector3(spriteRend.bounds.size.x/2 - 0.35f, -(spriteRend.bounds.size.y/2), 1);
		}

		private void LoadBackgroundForStandard()
		{
			var bg = Instantiate(Resources.Load("BackCamera", typeof(GameObject))) as GameObject;
			// Every BackgroundMove under the camera rig gets this Level before the textures are
			// swapped.
			var moves = bg.GetComponentsInChildren<BackgroundMove>();
			foreach (var move in moves)
			{
				move.Level = this;
			}

			for (int i = 0; i < 3; i++)
			{
			    // Textures Layer<N>_0 to _2 go to children Layer0 to Layer2; with LayerNumber 4,
			    // child Layer1 shows Layer4_1.
			    string path = @"Content/Levels/" + world + "/Backgrounds/Layer" + levelOptions.LayerNumber + "_" + i;
				var backgroundTexture = Resources.Load<Texture>(path);

				bg.transform.Find("Layer" + i).GetComponent<Renderer>().material.mainTexture = backgroundTexture;
			}
		}

		private void LoadBackgroundForRun()
		{
			var bg = Instantiate(Resources.Load("BackCamera", typeof(GameObject))) as GameObject;
			var moves = bg.GetComponentsInChildren<BackgroundMove>();
			foreach (var move in moves)
			{
				move.Level = this;
			}

			for (int i = 1; i < 4; i++)
			{
				// Run textures are numbered 1 to 3 and land on children Layer0 to Layer2 through
				// i-1; LayerNumber 2 puts Layer-run-2-1 on Layer0.
				string path = @"Content/Levels/" + world + "/Backgrounds/Layer-run-" + levelOptions.LayerNumber + "-" + i;
				var backgroundTexture = Resources.Load<Texture>(path);

				bg.transform.Find("Layer" + (i-1).ToString()).GetComponent<Renderer>().material.mainTexture = backgroundTexture;
			}
		}

		private void ReadLevelOptions(int levelIndex)
		{
			string levelPath = @"Content/Levels/" + world + "/LevelOptions/{0}";
			var levelText = Resources.Load(string.Format(levelPath, levelIndex)) as TextAsset;

			// Options look like "LevelType=Run;LayerNumber=2"; the empty piece after a final
			// semicolon matches no key and is skipped.
			string[] parameters = levelText.text.Split(';');

			foreach (string parameter in parameters)
			{
				// Keys are found with Contains and tested in this order, so a piece is taken by
				// the first key it mentions. Absent keys keep the struct's defaults, and a value
				// that does not parse throws from Enum.Parse or Int32.Parse.
				if (parameter.Contains("Weather"))
				{
					levelOptions.Weather = (LevelWeather)Enum.Parse(typeof(LevelWeather), parameter.Replace("Weather=", string.Empty).Replace(";", string.Empty).Trim(), true);
				}
				else if (parameter.Contains("LevelType"))
				{
					// Key names must match case exactly for Contains and Replace, but enum values
					// parse case-insensitively, so LevelType=run reads as LevelType.Run.
					levelOptions.Type = (LevelType)Enum.Parse(typeof(LevelType), parameter.Replace("LevelType=", string.Empty).Replace(";", string.Empty).Trim(), true);
				}
				else if (parameter.Contains("LayerNumber"))
				{
					levelOptions.LayerNumber = Int32.Parse(parameter.Replace("LayerNumber=", string.Empty).Replace(";", string.Empty).Trim());
				}
				else if (parameter.Contains("BlockNumber"))
				{
					levelOptions.BlockNumber = Int32.Parse(parameter.Replace("BlockNumber=", string.Empty).Replace(";", string.Empty).Trim());
				}
				else if (parameter.Contains("PlatformNumber"))
				{
					levelOptions.PlatformNumber = Int32.Parse(parameter.Replace("PlatformNumber=", string.Empty).Replace(";", string.Empty).Trim());
				}
			}
		}

		private void LoadTiles(TextAsset levelText)
		{
			int width = 0;
			List<string> lines = new List<string>();

			// Rows are split on '\n' only, so a Windows line ending leaves '\r' at the end of each
			// row, which LoadTile treats as empty space.
			string[] splittedText = levelText.text.Replace("\n", "@").Split('@');

			foreach (string line in splittedText)
			{
				// Reading stops at the first empty row, so a trailing newline ends the grid and
				// any text after a blank line is ignored.
				if (line.Length == 0)
					break;

				// width is taken from the first row, so a row of another length is rejected here.
				if (lines.Count == 0)
					width = line.Length;
				lines.Add(line);

				if (line.Length != width)
					throw new Exception(string.Format("The length of line {0} is different from all preceeding lines.", lines.Count));
			}

			// Every row is read up to the common width checked above.
			for (int y = 0; y < lines.Count; y++)
			{
				for (int x = 0; x < width; x++)
				{
					// Row index y becomes the downward world y in each loader; x is the column.
					char tileType = lines[y][x];
					LoadTile(tileType, x, y);
				}
			}

			// One tile is 0.7 wide and 0.56 high. A 40 by 15 grid gives camera limits of 28 by
			// 8.4. Heights count the grid's rows, not the empty ones after it.
			var cameraComponent = UnityEngine.Camera.main.GetComponent<Camera>();
			cameraComponent.Limits = new Rect(0, 0, splittedText[0].Length*0.7f, lines.Count*0.56f);

			// Stop columns span every grid row, one outside column 0 and one at the last column of
			// the first raw row.
			CreateStopTiles(splittedText[0].Length-1, lines.Count);
		}

		private void CreateStopTiles(int right, int top)
		{
			// Stop tiles reuse the level's plain Block prefab, e.g. Tiles/Block3 when BlockNumber
			// is 3.
			string tileStopRTiles = string.Format(@"Content/Levels/" + world + "/Tiles/{0}{1}", "Block", levelOptions.BlockNumber);
			for (int i = 0; i < top; i++)
			{
				var tileGameObject = Instantiate(Resources.Load(tileStopRTiles, typeof(GameObject))) as GameObject;
				// The left column sits one cell left of column 0; row 2 gives (-0.7, -1.12).
				tileGameObject.transform.position = new Vector2(-0.7f, i*-1*0.56f);
			}
			for (int i = 0; i < top; i++)
			{
				var tileGameObject = Instantiate(Resources.Load(tileStopRTiles, typeof(GameObject))) as GameObject;
				// The right column sits at index right; a 40-character first row gives right 39
				// and x = 27.3.
				tileGameObject.transform.position = new Vector2(right*0.7f, i*-1*0.56f);
			}
		}

		private void LoadTile(char tileType, int x, int y)
		{
			// Each grid character maps to one prefab; any other character throws, so a level file
			// can use only the characters listed here.
			switch (tileType)
			{
				case '.':
				case '\r':
				{
						break;
				}
				case 'X':
					LoadExitTile(x, y);
					break;
				case 'G':
					LoadGemTile(x, y);
					break;
				case '-':
					LoadPlatformTile("Platform", x, y);
					break;
				case 'A':
					LoadEnemyTile(x, y, "MonsterA");
					break;
				case 'B':
					LoadEnemyTile(x, y, "MonsterB");
					break;
				case 'C':
					LoadEnemyTile(x, y, "MonsterC");
					break;
				case 'D':
					LoadEnemyTile(x, y, "MonsterD");
					break;
				case 'E':
					LoadEnemyTile(x, y, "MonsterE");
					break;
				case 'H':
					LoadEnemyTile(x, y, "MonsterH");
					break;
				case 'Z':
					LoadBossTile(x, y);
					break;
				case 'L':
				{
					LoadMovableTileHorisontal(x, y, MoveDirection.Left);
						break;
				}
				case 'R':
				{
					LoadMovableTileHorisontal(x, y, MoveDirection.Right);
						break;
				}
				case 'U':
				{
					LoadMovableTileVertical(x, y, UpDirection.Up);
						break;
				}
				case 'N':
				{
					LoadMovableTileVertical(x, y, UpDirection.Down);
						break;
				}
				case 'S':
					LoadTile("SpikesTile", x, y);
					break;
				case 'W':
					LoadSuperFireballTile(x, y);
					break;
				case 'F':
					LoadFireEffect(x, y);
					break;
				case 'J':
					LoadWeaponTile(x, y);
					break;
				case '1':
					LoadStartTile(x, y);
					break;
				case '>':
					// Block variants take BlockNumber from the options, so BlockNumber 2 with '>'
					// loads Tiles/Block2-Right.
					LoadTile("Block" + levelOptions.BlockNumber + "-Right", x, y);
					break;
				case '<':
					LoadTile("Block" + levelOptions.BlockNumber + "-Left", x, y);
					break;
				case '#':
					LoadTile("Block" + levelOptions.BlockNumber, x, y);
					break;
				case '=':
					LoadTile("Block" + levelOptions.BlockNumber + "-top", x, y);
					break;
				case 'T':
					LoadSpikeTile("Block" + levelOptions.BlockNumber + "-broken", x, y);
					break;
				default:
					throw new NotSupportedException(string.Format("Unsupported tile type character '{0}' at position {1}, {2}.", tileType, x, y));
			}
		}

		struct CurrenSuperFireball
		{
			private GameObject instance;
			public int x, y;

			public bool IsAlive
			{
				// A destroyed GameObject compares equal to null through UnityEngine.Object's
				// equality, so IsAlive turns false once the instance is destroyed.
				get { return instance != null; }
			}

			public CurrenSuperFireball(GameObject instance, int x, int y)
			{
				this.instance = instance;
				this.x = x;
				this.y = y;
			}
		}

		/// <summary>
		/// Filled by ReadLevelOptions; fields absent from the options file keep their defaults, so
		/// LayerNumber and BlockNumber would be 0.
		/// </summary>
		struct LevelOptions
		{
			public LevelWeather Weather;
			public LevelType Type;
			public int LayerNumber;
			public int BlockNumber;
			public int PlatformNumber;
		}

		/// <summary>
		/// When the tracked gem has been destroyed, a new one is spawned at the same grid cell and
		/// becomes the tracked one.
		/// </summary>
		public void CheckIfSuperFireballStillExists()
		{
			if (!currenSuperFireball.IsAlive)
			{
				LoadSuperFireballTile(currenSuperFireball.x, currenSuperFireball.y);
			}
		}

		private void LoadSuperFireballTile(int x, int y)
		{
			string tileFilePath = @"Content/Sprites/SuperFireballGem";
			var tileGameObject = Instantiate(Resources.Load(tileFilePath, typeof(GameObject))) as GameObject;
			// Grid to world: column 3, row 2 gives (2.1, -1.12); the loaders below use the same
			// mapping.
			tileGameObject.transform.position = new Vector2(x*0.7f, y*-1*0.56f);
			var enemyComponent = tileGameObject.GetComponent<Gem>();
			enemyComponent.Level = this;

			currenSuperFireball = new CurrenSuperFireball(tileGameObject, x, y);
		}

		private void LoadBossTile(int x, int y)
		{
			string tileFilePath = @"Content/Levels/" + world + "/Sprites/Boss/Boss";
			var tileGameObject = Instantiate(Resources.Load(tileFilePath, typeof(GameObject))) as GameObject;
			// Taller sprites are raised by their height minus one cell; a 1.12-high boss in row 3
			// sits at y = -1.68 + 0.56 = -1.12.
			tileGameObject.transform.position = new Vector2(x * 0.7f, y * -1 * 0.56f + (tileGameObject.GetComponent<Renderer>().bounds.size.y - 0.56f));
			var enemyComponent = tileGameObject.GetComponent<Boss>();
			enemyComponent.Level = this;
		}

		private void LoadFireEffect(int x, int y)
		{
			string tileFilePath = string.Format(@"Content/Sprites/CheckPoint");
			var tileGameObject = Instantiate(Resources.Load(tileFilePath, typeof(GameObject))) as GameObject;
			// y is rounded to one decimal: row 3 gives -1.68, stored as -1.7.
			tileGameObject.transform.position = new Vector2(x*0.7f, Convert.ToSingle(Math.Round(y*-1*0.56f,1)));
            
			var checkpoint = tileGameObject.GetComponent<CheckpointTile>();
			checkpoint.Level = this;
		}

		private void LoadMovableTileHorisontal(int x, int y, MoveDirection moveDirection)
		{
			string tileFilePath = string.Format(@"Content/Levels/" + world + "/Tiles/{0}", "Platform");
			var tileGameObject = Instantiate(Resources.Load(tileFilePath, typeof(GameObject))) as GameObject;
			tileGameObject.transform.position = new Vector2(x*0.7f, y*-1*0.56f);
			// Horizontal platforms keep the prefab's MoveScript speed and start in the given
			// direction.
			var movableTileComponent = tileGameObject.GetComponent<MovableTileLeftRight>();
			movableTileComponent.moveType = MoveType.LeftRight;
			movableTileComponent.startHorisontalMoveDirection = moveDirection;
			movableTileComponent.Level = this;
			var platform = tileGameObject.GetComponent<Platform>();
			platform.Level = this;
		}

		private void LoadMovableTileVertical(int x, int y, UpDirection moveDirection)
		{
			string tileFilePath = string.Format(@"Content/Levels/" + world + "/Tiles/{0}", "Platform");
			var tileGameObject = Instantiate(Resources.Load(tileFilePath, typeof(GameObject))) as GameObject;
			tileGameObject.transform.position = new Vector2(x*0.7f, y*-1*0.56f);
			var movableTileComponent = tileGameObject.GetComponent<MovableTileLeftRight>();
			movableTileComponent.moveType = MoveType.UpDown;
			movableTileComponent.startVerticalMoveDirection = moveDirection;

				var moveComponent = tileGameObject.GetComponent<MoveScript>();
				// Vertical platforms get speed (0, 1), so the direction sign set by
				// MovableTileLeftRight alone makes the vertical velocity 1 or -1.
				moveComponent.speed = new Vector2(0, 1);

				var platform = tileGameObject.GetComponent<Platform>();
			platform.Level = this;
		}

		private void LoadEnemyTile(int x, int y, string enemy)
		{
			string tileFilePath = @"Content/Levels/" + world + "/Sprites/" + enemy + "/" + enemy;
			var tileGameObject = Instantiate(Resources.Load(tileFilePath, typeof(GameObject))) as GameObject;
			tileGameObject.transform.position = new Vector2(x*0.7f, y*-1*0.56f + (tileGameObject.GetComponent<Renderer>().bounds.size.y - 0.56f));
			var enemyComponent = tileGameObject.GetComponent<Enemy>();
			enemyComponent.Level = this;
		}

		private void LoadWeaponTile(int x, int y)
		{
			string tileFilePath = @"Content/Levels/" + world + "/Sprites/Weapon";
			var tileGameObject = Instantiate(Resources.Load(tileFilePath, typeof(GameObject))) as GameObject;
			tileGameObject.transform.position = new Vector2(x*0.7f, y*-1*0.56f);
			var enemyComponent = tileGameObject.GetComponent<Gem>();
			enemyComponent.Level = this;
		}

		private void LoadGemTile(int x, int y)
		{
			string tileFilePath = @"Content/Levels/" + world + "/Sprites/Gem";
			var tileGameObject = Instantiate(Resources.Load(tileFilePath, typeof(GameObject))) as GameObject;
			tileGameObject.transform.position = new Vector2(x*0.7f, y*-1*0.56f);
			var gemComponent = tileGameObject.GetComponent<Gem>();
			gemComponent.Level = this;
			// Each gem adds its point value, so MaxScore is the total of all gems; ten gems give
			// ten times Gem.PointValue.
			MaxScore += Gem.PointValue;
		}

		private void LoadStartTile(int x, int y)
		{
			var character = Instantiate(Resources.Load("Character", typeof(GameObject))) as GameObject;
			character.transform.position = new Vector2(x * 0.7f, y * -1 * 0.56f + (character.GetComponent<Renderer>().bounds.size.y - 0.56f));
			var camera = character.GetComponentInChildren<Camera>();
			camera.Level = this;
			var characterControllerScript = character.GetComponent<CharacterControllerScript>();
			// MovementControl comes from Parent, which LoadLevel sets before the tiles are read; a
			// second '1' would spawn another character and replace Player.
			MovementControl = Parent.GetComponent<MovementControl>();
			characterControllerScript.MovementControl = MovementControl;
			Player = new Player();

			characterControllerScript.Level = this;
			Player.Character = character;

			// Track this player as the player that exists in the level.
			PlayerStartPosition = character.transform.position;
		}

		private void LoadSpikeTile(string name, int x, int y)
		{
			name = string.Format(@"Content/Levels/" + world + "/Tiles/{0}", name);
			var tileGameObject = Instantiate(Resources.Load(name, typeof(GameObject))) as GameObject;
			tileGameObject.transform.position = new Vector2(x * 0.7f, y * -1 * 0.56f);
			var spikeTile = tileGameObject.GetComponent<SpikeTile>();
			// Broken-block spikes get the world, not a Level reference.
			spikeTile.World = world;
		}

		private void LoadTile(string name, int x, int y)
		{
			name = string.Format(@"Content/Levels/" + world + "/Tiles/{0}", name);
			var tileGameObject = Instantiate(Resources.Load(name, typeof(GameObject))) as GameObject;
			tileGameObject.transform.position = new Vector2(x*0.7f, y*-1*0.56f);
		}

		private void LoadPlatformTile(string name, int x, int y)
		{
			name = string.Format(@"Content/Levels/" + world + "/Tiles/{0}", name);
			var tileGameObject = Instantiate(Resources.Load(name, typeof(GameObject))) as GameObject;
			tileGameObject.transform.position = new Vector2(x*0.7f, y*-1*0.56f);
			var platform = tileGameObject.GetComponent<Platform>();
			platform.Level = this;

			var movableTileComponent = tileGameObject.GetComponent<MovableTileLeftRight>();
			// Static platforms use the same prefab as movable ones, so both movement scripts are
			// switched off; the movable loaders leave them as the prefab has them.
			movableTileComponent.enabled = false;

			var moveComponent = tileGameObject.GetComponent<MoveScript>();
			moveComponent.enabled = false;
		}

		private void LoadExitTile(int x, int y)
		{
			var tileGameObject =
				Instantiate(
						Resources.Load(string.Format(@"Content/Levels/" + world + "/Tiles/{0}", "Exit"), typeof(GameObject)))
					as GameObject;
			tileGameObject.transform.position = new Vector2(x*0.7f, y*-1*0.56f);
			var exitComponent = tileGameObject.GetComponent<Exit>();
			exitComponent.Level = this;
		}

		public void Update()
		{
		}
	}
}
