/*
 * Holds static values shared across scenes: score, chosen world and level, whether the comics were
 * shown, the current Level, and a pending asynchronous level load.
 */
using PlatformerLib;
using Assets.XNA.PlatformerLib;
using UnityEngine;
using Platformer;

public class GameState
{
    static public int Score = 0;

    static public Worlds? SelectedWorld = null;
    static public int? SelectedLevelNumber = null;
    static public bool ComicsShown = false;
    static public Level Level;

    static public AsyncOperation LoadNextLevel { get; set; }

    /// <summary>
    /// Reading this property also clears LoadNextLevel once its load finishes, so it is true only
    /// while a load is running.
    /// </summary>
    static public bool IsNextLevelLoading
    {
        get
        {
            if (LoadNextLevel != null)
            {
                if (LoadNextLevel.isDone)
                {
                    LoadNextLevel = null;
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else
            {
                return false;
            }
        }
    }
}
