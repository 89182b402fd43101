/*
 * A static facade that forwards music requests to the GameMusicScript component on the scene
 * object named GameMusicObject. The static constructor looks that component up once, on first use
 * of the class.
 */
using UnityEngine;
using Platformer;
using PlatformerLib;

namespace Assets.XNA.PlatformerLib
{
    public class MusicHelper
    {
        static GameMusicScript musicScript;

        static MusicHelper()
        {
            // If no such object exists, Find returns null and the next line throws, so the first
            // call into this class fails.
            GameObject backgroundObject = GameObject.Find("GameMusicObject");
            musicScript = (GameMusicScript)backgroundObject.GetComponent(typeof(GameMusicScript));

        }

        public static void PlayRandomMusic()
        {
            musicScript.PlayRandomMusic();
        }

        public static void PlayExitReached()
        {
            musicScript.PlayExitReached();
        }

        public static void PlayPlayerKilled()
        {
            musicScript.PlayPlayerKilled();
        }
    }
}
