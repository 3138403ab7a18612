// Stand-in for the Steamworks client API (not the real package): achievements are recorded and logged, Steam is never called.
using System;
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamUserStats
    {
        /// <summary>Names of the achievements set so far, in order.</summary>
        public static readonly List<string> Achievements = new List<string>();

        public static bool SetAchievement(string pchName)
        {
            Achievements.Add(pchName);
            Console.Error.WriteLine("[Steamworks] achievement set: " + pchName);
            return true;
        }
    }
}
