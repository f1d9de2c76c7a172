// Stand-in for the Google Play Games plugin: the platform the game switches on at start.

namespace GooglePlayGames
{
	/// <summary>
	/// Activate has nothing to do here: UnityEngine.Social's own local user does the signing in,
	/// so nothing else needs replacing.
	/// </summary>
	public class PlayGamesPlatform
	{
		public static bool DebugLogEnabled = false;

		public static void Activate()
		{
		}
	}
}
