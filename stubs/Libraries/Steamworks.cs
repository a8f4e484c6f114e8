// Stand-in for the Steam client wrapper (Steamworks): keeps the unlocked achievements and the
// last URL opened in the overlay for the host to read.
using System.Collections.Generic;

public static class Steamworks
{
	public static readonly HashSet<string> Achievements = new HashSet<string>();
	public static string LastOverlayUrl;

	public static void UnlockAchievement(string id) { Achievements.Add(id); }

	public static void UnachieveAchievement(string id) { Achievements.Remove(id); }

	public static void OpenURLInOverlay(string url) { LastOverlayUrl = url; }
}
