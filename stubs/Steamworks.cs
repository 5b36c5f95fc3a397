// Stand-in for Steamworks.NET (Steamworks.SteamUserStats). Not the Steam client or store: it keeps
// the achievements it was told, so the host can read them.
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamUserStats
    {
        public static readonly HashSet<string> Unlocked = new HashSet<string>();
        public static bool SetAchievement(string name) => Unlocked.Add(name) || true;
        public static bool GetAchievement(string name, out bool achieved) { achieved = Unlocked.Contains(name); return true; }
        public static bool StoreStats() => true;
    }
}
