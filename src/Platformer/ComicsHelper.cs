/*
 * Maps a world and level number to the name of a comics entry to show. The lookup table is built
 * on the first call and kept in a static field for later calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Platformer
{
    public class ComicsHelper
    {
        /// <summary>
        /// Returns false with comics empty when the world has no table; when the world exists but
        /// the level has no entry, TryGetValue sets comics to null and false is returned.
        /// </summary>
        public static bool TryGetComics(PlatformerLib.Worlds world, int level, out string comics)
        {
            comics = String.Empty;
            // Only levels listed below have comics; for example, Crystals level 2 returns false,
            // and Trial uses level 5 where the other worlds use 19.
            if (worlds == null)
            {
                worlds = new Dictionary<PlatformerLib.Worlds, Dictionary<int, string>>();
                Dictionary<int, string> crystalsWorld = new Dictionary<int, string>();
                crystalsWorld.Add(19, "CrystalsBoss_4");
                crystalsWorld.Add(20, "Finish_5");
                crystalsWorld.Add(1, "CrystalsStart_1");

                Dictionary<int, string> jelesyakaWorld = new Dictionary<int, string>();
                jelesyakaWorld.Add(19, "JelesyakaBoss_4");
                jelesyakaWorld.Add(1, "Start_6");

                Dictionary<int, string> trial = new Dictionary<int, string>();
                trial.Add(5, "JelesyakaBoss_4");
                trial.Add(1, "Start_6");

                worlds.Add(PlatformerLib.Worlds.Crystals, crystalsWorld);
                worlds.Add(PlatformerLib.Worlds.Jelesyaka, jelesyakaWorld);
                
                worlds.Add(PlatformerLib.Worlds.Trial, trial);
            }
            Dictionary<int, string> levels = new Dictionary<int, string>();
            if (worlds.TryGetValue(world, out levels))
            {
                return levels.TryGetValue(level, out comics);
            } else
            {
                return false;
            }
        }

        private static Dictionary<PlatformerLib.Worlds, Dictionary<int,string>> worlds;
    }
}
