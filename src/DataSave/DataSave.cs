/*
 * Persists game progress and settings in Unity PlayerPrefs. GameProgress and GameSettings build a
 * fresh data object from fixed keys and write it back, and each Save ends with PlayerPrefs.Save to
 * flush to storage. Star results live in one string of "world, level, stars" entries joined by
 * ';', which ProgressData edits and queries by world name and level number.
 */
using System.Collections.Generic;
using PlatformerLib;

namespace DataSave
{
	using System;
	using System.Linq;
	using UnityEngine;

	public class ProgressData
	{
		public int Score { get; set; }
		public Dictionary<string, int> LevelCompleted { get; set; }

		public string AdditionalData { get; set; }
		public string Achievments { get; set; }

		/// <summary>
		/// Removes every entry whose world and level match, then appends the new one; e.g. "W, 2,
		/// 1;W, 3, 2" with (W, 2, 3) becomes ";W, 3, 2", then "W, 3, 2;W, 2, 3" after the append
		/// and leading-';' strip. The earlier count is replaced even when the new one is lower.
		/// </summary>
		public void SetAchievment(string world, int level, int stars)
		{
			if (!string.IsNullOrEmpty(Achievments))
			{
				var achivsList = Achievments.Split(';').ToList();
				var achivParts = new string[3];

				foreach (var str in achivsList)
				{
					achivParts = str.Split(',');
					// Trim is needed because entries are written with a space after each comma.
					if (achivParts[0].Trim() == world && achivParts[1].Trim() == level.ToString())
					{
						Achievments = Achievments.Replace(str, string.Empty);
					}
				}
			}

			if (string.IsNullOrEmpty(Achievments))
			{
				Achievments += string.Format("{0}, {1}, {2}", world, level, stars);
			}
			else
			{
				Achievments += string.Format(";{0}, {1}, {2}", world, level, stars);
			}

			if (Achievments.Substring(0, 1) == ";")
			{
				Achievments = Achievments.Remove(0, 1);
			}

			Achievments = Achievments.Replace(";;", ";");
		}

		/// <summary>
		/// Returns the stars of the first matching entry, or 0 when none matches or nothing is
		/// stored.
		/// </summary>
		public int GetAchievment(string world, int level)
		{
			if (!string.IsNullOrEmpty(Achievments))
			{
				var achivsList = Achievments.Split(';').ToList();
				var achivParts = new string[3];

				foreach (var str in achivsList)
				{
					achivParts = str.Split(',');
					if (achivParts[0].Trim() == world && achivParts[1].Trim() == level.ToString())
					{
						return int.Parse(achivParts[2].Trim());
					}
				}
			}

			return 0;
		}
	}

	public class GameProgress
	{
		public static ProgressData Load()
		{
			var loadedData = new ProgressData();

			loadedData.Achievments = PlayerPrefs.GetString("Achievments", string.Empty);
			loadedData.AdditionalData = PlayerPrefs.GetString("AdditionalData", string.Empty);

			loadedData.LevelCompleted = new Dictionary<string, int>();
			// Every Worlds value gets an entry, which is 0 when nothing was saved for it.
			foreach (var worldValue in Enum.GetValues(typeof(Worlds)))
			{
				loadedData.LevelCompleted.Add((worldValue as Enum).ToString(), PlayerPrefs.GetInt("LevelCompleted_" + (worldValue as Enum).ToString()));
			}

			loadedData.Score = PlayerPrefs.GetInt("Score");

			return loadedData;
		}

		public static void Save(ProgressData progressData)
		{
			PlayerPrefs.SetString("Achievments", progressData.Achievments);
			PlayerPrefs.SetString("AdditionalData", progressData.AdditionalData);
			PlayerPrefs.SetInt("Score", progressData.Score);

			foreach (var pair in progressData.LevelCompleted)
			{
				PlayerPrefs.SetInt("LevelCompleted_" + pair.Key, pair.Value);
			}

			PlayerPrefs.Save();
		}
	}

	public class GameSettingsData
	{
		public string Language { get; set; }
		public bool DisableSound { get; set; }
		public int GameStartedCount { get; set; }
		public string AdditionalData { get; set; }
		public bool WasRated { get; set; }
		public int ControlType { get; set; }
	}

	public class GameSettings
	{
		public static GameSettingsData Load()
		{
			// Bools are stored as 1 or 0; any positive stored value loads as true.
			var loadedData = new GameSettingsData() {
				DisableSound = PlayerPrefs.GetInt("DisableSound", 0) > 0,
				AdditionalData = PlayerPrefs.GetString("SettingsAdditionalData", string.Empty),
				Language = PlayerPrefs.GetString("Language", string.Empty),
				GameStartedCount = PlayerPrefs.GetInt("GameStartedCount", 0),
				WasRated = PlayerPrefs.GetInt("WasRated", 0) > 0,
				ControlType = PlayerPrefs.GetInt("ControlType", 0),
			};

			return loadedData;
		}

		public static void Save(GameSettingsData gameSettingsData)
		{
			PlayerPrefs.SetInt("DisableSound", gameSettingsData.DisableSound ? 1 : 0);
			PlayerPrefs.SetString("SettingsAdditionalData", gameSettingsData.AdditionalData);
			PlayerPrefs.SetString("Language", gameSettingsData.Language);
			PlayerPrefs.SetInt("GameStartedCount", gameSettingsData.GameStartedCount);
			PlayerPrefs.SetInt("WasRated", gameSettingsData.WasRated ? 1 : 0);
			PlayerPrefs.SetInt("ControlType", gameSettingsData.ControlType);

			PlayerPrefs.Save();
		}
	}
}
